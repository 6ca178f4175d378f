// Stand-in for the Shopware 6 Admin API under /shopware/api: POST oauth/token (client_credentials; Basic or form
// client_id/client_secret), POST search/order (range filter on orderDate, page/limit, total) and
// GET _action/document/{id}/{deepLinkCode} (PDF of an order document); Bearer <access token>.
// Seed "shopware": {clients:[{client, secret}], orders:[{id, orderNumber, orderDate, documents:[{id, deepLinkCode, documentNumber}], …}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Shopware
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        // Issued tokens are kept until the stub stops, so the 600 in expires_in is never enforced.
        // Shopware would refuse the token once it expires.
        var tokens = new HashSet<string>();
        bool Erlaubt(HttpRequest r) { lock (tokens) return Bearer(r) is string t && tokens.Contains(t); }
        IResult Unberechtigt() => Json(new JsonObject { ["errors"] = new JsonArray(new JsonObject { ["status"] = "401", ["code"] = "FRAMEWORK__UNAUTHORIZED" }) }, 401);
        app.MapPost("/shopware/api/oauth/token", async (HttpRequest r) =>
        {
            var form = r.HasFormContentType ? await r.ReadFormAsync() : null;
            var k = Basic(r) ?? (form?["client_id"].ToString() ?? "", form?["client_secret"].ToString() ?? "");
            if (!Objekte(seed, "clients").Any(c => c["client"]?.ToString() == k.Item1 && c["secret"]?.ToString() == k.Item2)) return Fehler(401, "invalid_client");
            string token = "sw" + Guid.NewGuid().ToString("N");
            lock (tokens) tokens.Add(token);
            return Json(new JsonObject { ["token_type"] = "Bearer", ["expires_in"] = 600, ["access_token"] = token });
        });
        app.MapPost("/shopware/api/search/order", async (HttpRequest r) =>
        {
            if (!Erlaubt(r)) return Unberechtigt();
            var k = JsonNode.Parse(await new StreamReader(r.Body).ReadToEndAsync()) as JsonObject ?? new JsonObject();
            IEnumerable<JsonObject> treffer = Objekte(seed, "orders");
            foreach (var f in (k["filter"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                if (f["type"]?.ToString() != "range") return Fehler(400, "filter type not supported by stub: " + f["type"]);
                string feld = f["field"]!.ToString();
                DateTimeOffset? von = Zeit(f["parameters"]?["gte"]?.ToString()), bis = Zeit(f["parameters"]?["lte"]?.ToString());
                treffer = treffer.Where(o => Zwischen(o[feld], von, bis));
            }
            var liste = treffer.ToList();
            int limit = Math.Max(1, (int?)k["limit"] ?? 25), seite = Math.Max(1, (int?)k["page"] ?? 1);
            return Json(new JsonObject { ["total"] = liste.Count, ["data"] = Kopie(liste.Skip((seite - 1) * limit).Take(limit)), ["aggregations"] = new JsonArray() });
        });
        app.MapGet("/shopware/api/_action/document/{id}/{code}", (string id, string code, HttpRequest r) =>
            !Erlaubt(r) ? Unberechtigt()
            : Objekte(seed, "orders").SelectMany(o => Liste(o, "documents").OfType<JsonObject>()).FirstOrDefault(d => d["id"]?.ToString() == id && d["deepLinkCode"]?.ToString() == code) is JsonObject d
                ? Pdf("Dokument " + d["documentNumber"]) : Fehler(404, "DOCUMENT__NOT_FOUND"));
    }
}
