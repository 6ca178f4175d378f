// Stand-in for Kanboard's JSON-RPC API (POST /kanboard/jsonrpc.php, Basic auth): projects, columns, users, tasks in memory.
using System.Text;
using System.Text.Json.Nodes;

namespace Dienste.Stub;

public static class Kanboard
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        var benutzer = seed["users"]!.AsArray().Select(u => u!.AsObject()).ToList();
        var projekte = seed["projects"]!.AsArray().Select(p => p!.AsObject()).ToList();
        var spalten = seed["columns"]!.AsArray().Select(c => c!.AsObject()).ToList();
        var aufgaben = new List<JsonObject>();
        var sperre = new object();

        app.MapPost("/kanboard/jsonrpc.php", async (HttpContext ctx) =>
        {
            // Only seeded username and password pairs pass here; Kanboard also accepts the
            // application API token under the user jsonrpc and personal access tokens.
            var angemeldet = Anmelden(ctx.Request.Headers.Authorization.ToString(), benutzer);
            if (angemeldet == null) return Results.StatusCode(401);
            JsonObject anfrage;
            // A batch request, which is a JSON array, fails AsObject inside the try and is
            // answered as a parse error, whereas Kanboard's JSON-RPC server handles batches.
            try { anfrage = JsonNode.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync())!.AsObject(); }
            catch (Exception) { return Results.Json(new JsonObject { ["jsonrpc"] = "2.0", ["id"] = null, ["error"] = Fehler(-32700, "Parse error") }); }
            if ((string?)anfrage["jsonrpc"] != "2.0" || anfrage["method"] == null)
                return Results.Json(new JsonObject { ["jsonrpc"] = "2.0", ["id"] = anfrage["id"]?.DeepClone(), ["error"] = Fehler(-32600, "Invalid Request") });
            var par = anfrage["params"];
            JsonNode? P(string name, int index) => par is JsonArray a ? (index < a.Count ? a[index] : null) : par?[name];

            JsonNode? ergebnis;
            lock (sperre)
            {
                switch ((string?)anfrage["method"])
                {
                    case "getAllProjects": ergebnis = new JsonArray(projekte.Select(p => Ohne(p, "members")).ToArray()); break;
                    case "getProjectByName":
                        ergebnis = projekte.FirstOrDefault(p => (string?)p["name"] == P("name", 0)?.ToString()) is { } gefunden ? Ohne(gefunden, "members") : null; break;
                    case "getMyProjectsList":
                        var liste = new JsonObject();
                        foreach (var p in projekte.Where(p => p["members"]!.AsArray().Any(m => (string?)m == (string?)angemeldet["username"])))
                            liste[p["id"]!.ToString()] = p["name"]!.ToString();
                        ergebnis = liste; break;
                    case "getColumns":
                        int? pid = Zahl(P("project_id", 0));
                        ergebnis = new JsonArray(spalten.Where(c => Zahl(c["project_id"]) == pid).OrderBy(c => Zahl(c["position"])).Select(c => c.DeepClone()).ToArray()); break;
                    case "getAllUsers": ergebnis = new JsonArray(benutzer.Select(u => Ohne(u, "password")).ToArray()); break;
                    // Only title, project, colour, column and description are read; Kanboard's
                    // other createTask arguments, such as owner_id, date_due or swimlane_id, are
                    // ignored here.
                    case "createTask": ergebnis = NeueAufgabe(P("title", 0), Zahl(P("project_id", 1)), P("color_id", 2), Zahl(P("column_id", 3)), P("description", 7), angemeldet); break;
                    case "getAllTasks":
                        int? projekt = Zahl(P("project_id", 0)), status = Zahl(P("status_id", 1)) ?? 1;
                        ergebnis = new JsonArray(aufgaben.Where(t => Zahl(t["project_id"]) == projekt && Zahl(t["is_active"]) == status).Select(t => t.DeepClone()).ToArray()); break;
                    default:
                        return Results.Json(new JsonObject { ["jsonrpc"] = "2.0", ["id"] = anfrage["id"]?.DeepClone(), ["error"] = Fehler(-32601, "Method not found") });
                }
            }
            return Results.Json(new JsonObject { ["jsonrpc"] = "2.0", ["id"] = anfrage["id"]?.DeepClone(), ["result"] = ergebnis ?? JsonValue.Create(false) });
        });

        // Kanboard answers false when the title is empty, the project is unknown or the column is not one of the project's
        JsonNode? NeueAufgabe(JsonNode? titel, int? projektId, JsonNode? farbe, int? spaltenId, JsonNode? beschreibung, JsonObject ersteller)
        {
            if (string.IsNullOrWhiteSpace(titel?.ToString()) || projekte.All(p => p["id"]!.ToString() != projektId?.ToString())) return null;
            var projektSpalten = spalten.Where(c => c["project_id"]!.ToString() == projektId.ToString()).OrderBy(c => Zahl(c["position"])).ToList();
            var spalte = spaltenId == null ? projektSpalten.FirstOrDefault() : projektSpalten.FirstOrDefault(c => c["id"]!.ToString() == spaltenId.ToString());
            if (spalte == null) return null;
            int id = aufgaben.Count + 1;
            aufgaben.Add(new JsonObject
            {
                ["id"] = id.ToString(), ["title"] = titel!.ToString(), ["description"] = beschreibung?.ToString() ?? "",
                ["project_id"] = projektId.ToString(), ["column_id"] = spalte["id"]!.ToString(), ["color_id"] = farbe?.ToString() ?? "yellow",
                ["creator_id"] = ersteller["id"]!.ToString(), ["is_active"] = "1", ["date_creation"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            });
            return id;
        }
    }

    private static JsonObject? Anmelden(string kopf, List<JsonObject> benutzer)
    {
        if (!kopf.StartsWith("Basic ")) return null;
        string[] teile;
        try { teile = Encoding.UTF8.GetString(Convert.FromBase64String(kopf[6..])).Split(':', 2); }
        catch (FormatException) { return null; }
        return teile.Length == 2 ? benutzer.FirstOrDefault(u => (string?)u["username"] == teile[0] && (string?)u["password"] == teile[1]) : null;
    }

    private static int? Zahl(JsonNode? n) => n == null ? null : int.TryParse(n.ToString(), out int z) ? z : null;

    private static JsonObject Fehler(int code, string text) => new() { ["code"] = code, ["message"] = text };

    private static JsonObject Ohne(JsonObject quelle, string feld)
    {
        var kopie = quelle.DeepClone().AsObject();
        kopie.Remove(feld);
        return kopie;
    }
}
