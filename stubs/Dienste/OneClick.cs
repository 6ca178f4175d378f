// Stand-in for the ADDISON OneClick portal: login page (/oneclick/portal), its JSON API (/oneclick/api/...) and the SDN REST domain queries (/sdn/rest/...), bearer JWTs signed here.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Dienste.Stub;

public static class OneClick
{
    private static readonly byte[] Schluessel = RandomNumberGenerator.GetBytes(32);

    public static void Map(WebApplication app, JsonObject seed)
    {
        var benutzer = seed["users"]!.AsArray().Select(u => u!.AsObject()).ToList();
        var orgs = seed["organizations"]!.AsObject();
        var sdn = seed["sdn"]!.AsObject();
        var fehlversuche = new ConcurrentDictionary<string, int>();
        var gesperrtBis = new ConcurrentDictionary<string, DateTime>(
            benutzer.Where(u => u["lockedMinutes"] != null).ToDictionary(u => (string)u["username"]!, u => DateTime.UtcNow.AddMinutes((int)u["lockedMinutes"]!)));

        app.MapGet("/oneclick/portal", (HttpContext ctx) => Results.Content(Anmeldeseite($"{ctx.Request.Scheme}://{ctx.Request.Host}/oneclick/"), "text/html; charset=utf-8"));

        app.MapPost("/oneclick/portal/anmelden", async (HttpContext ctx) =>
        {
            var daten = JsonNode.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync())!;
            string name = (string?)daten["username"] ?? "";
            if (gesperrtBis.TryGetValue(name, out var bis) && bis > DateTime.UtcNow)
                return Results.Json(new JsonObject { ["meldung"] = $"Zu viele Fehlversuche. Bitte versuchen Sie es in {Math.Ceiling((bis - DateTime.UtcNow).TotalMinutes)} Minuten erneut." }, statusCode: 423);
            var nutzer = benutzer.FirstOrDefault(u => (string?)u["username"] == name);
            if (nutzer == null || (string?)nutzer["password"] != (string?)daten["password"])
            {
                // the third failed attempt in a row locks the account for 5 minutes
                if (fehlversuche.AddOrUpdate(name, 1, (_, n) => n + 1) >= 3) gesperrtBis[name] = DateTime.UtcNow.AddMinutes(5);
                return Results.Json(new JsonObject { ["meldung"] = "Benutzername oder Passwort ist falsch." }, statusCode: 401);
            }
            fehlversuche.TryRemove(name, out _);
            long exp = DateTimeOffset.UtcNow.AddHours(10).ToUnixTimeSeconds();
            var nutzlast = new JsonObject { ["sub"] = name, ["name"] = (string?)nutzer["email"], ["orgs"] = nutzer["orgs"]!.DeepClone(), ["iat"] = exp - 36000, ["exp"] = exp };
            return Results.Json(new JsonObject { ["token"] = Jwt(nutzlast), ["org"] = nutzer["orgs"]![0]!.DeepClone() });
        });

        // --- JSON API: every call needs a valid bearer that names the organisation ---
        IResult? Pruefen(HttpContext ctx, string org)
        {
            var nutzlast = Pruefe(ctx.Request.Headers.Authorization.ToString());
            if (nutzlast == null) return Results.Json(new JsonObject { ["Message"] = "Authorization has been denied for this request." }, statusCode: 401);
            if (nutzlast["orgs"]!.AsArray().All(o => !string.Equals((string?)o, org, StringComparison.OrdinalIgnoreCase))) return Results.StatusCode(403);
            return orgs[org.ToLowerInvariant()] == null ? Results.NotFound() : null;
        }
        IResult Feld(HttpContext ctx, string org, string feld, Func<JsonNode, JsonNode>? auswahl = null)
        {
            if (Pruefen(ctx, org) is { } fehler) return fehler;
            var wert = orgs[org.ToLowerInvariant()]![feld];
            return wert == null ? Results.NotFound() : Results.Json(auswahl == null ? wert.DeepClone() : auswahl(wert));
        }
        app.MapGet("/oneclick/api/network/organizations/{org}/members", (HttpContext ctx, string org) => Feld(ctx, org, "members"));
        app.MapGet("/oneclick/api/configuration/organizations/{org}/culture/{kultur}/workflows", (HttpContext ctx, string org, string kultur) => Feld(ctx, org, "workflows"));
        app.MapGet("/oneclick/api/documenttransfer/content/organizations/{org}/traydocuments", (HttpContext ctx, string org) => Feld(ctx, org, "traydocuments"));
        app.MapGet("/oneclick/api/content/organizations/{org}/members/{mitglied}/conversations", (HttpContext ctx, string org, string mitglied, int skip, int take) =>
            Feld(ctx, org, "conversations", w => new JsonArray((w[mitglied.ToLowerInvariant()]?.AsArray() ?? []).Skip(skip).Take(take).Select(c => c!.DeepClone()).ToArray())));
        app.MapGet("/oneclick/api/content/organizations/{org}/members/{mitglied}/receipts", (HttpContext ctx, string org, string mitglied, int? deleted) =>
            Feld(ctx, org, "receipts", w => new JsonArray((w[mitglied.ToLowerInvariant()]?.AsArray() ?? [])
                .Where(r => deleted == null || ((bool?)r!["Deleted"] ?? false) == (deleted == 1)).Select(r => r!.DeepClone()).ToArray())));

        // --- SDN domain queries (same bearer) ---
        app.MapPost("/sdn/rest/domainsvc/query/sdn.intl.domain.cpm/PracticeManagementDomain/{entitaet}/{projekt}", (HttpContext ctx, string entitaet, string projekt, string? orga) =>
        {
            if (Pruefe(ctx.Request.Headers.Authorization.ToString()) == null) return Results.StatusCode(401);
            var daten = sdn[projekt];
            if (daten == null || (string?)daten["orga"] != orga) return Results.NotFound();
            return daten[entitaet] is JsonArray liste ? Results.Json(liste.DeepClone()) : Results.StatusCode(405);
        });
    }

    private static string B64(byte[] b) => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static string Jwt(JsonObject nutzlast)
    {
        string kopf = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + B64(Encoding.UTF8.GetBytes(nutzlast.ToJsonString()));
        return kopf + "." + B64(HMACSHA256.HashData(Schluessel, Encoding.ASCII.GetBytes(kopf)));
    }

    private static JsonObject? Pruefe(string kopf)
    {
        var teile = kopf.StartsWith("Bearer ") ? kopf[7..].Split('.') : [];
        if (teile.Length != 3 || B64(HMACSHA256.HashData(Schluessel, Encoding.ASCII.GetBytes(teile[0] + "." + teile[1]))) != teile[2]) return null;
        string p = teile[1].Replace('-', '+').Replace('_', '/');
        var nutzlast = JsonNode.Parse(Convert.FromBase64String(p.PadRight(p.Length + (4 - p.Length % 4) % 4, '=')))!.AsObject();
        return (long)nutzlast["exp"]! > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? nutzlast : null;
    }

    private static string Anmeldeseite(string api) => $$"""
        <!DOCTYPE html>
        <html lang="de"><head><meta charset="utf-8"><title>OneClick – Anmeldung</title></head>
        <body>
        <h1>ADDISON OneClick</h1>
        <form id="anmeldung">
          <label>Benutzername <input type="text" name="Username" id="Username" autocomplete="username"></label>
          <label>Passwort <input type="password" name="Password" id="Password" autocomplete="current-password"></label>
          <button type="submit">Anmelden</button>
        </form>
        <p id="meldung" role="alert"></p>
        <script>
        const api = {{System.Text.Json.JsonSerializer.Serialize(api)}};
        document.getElementById('anmeldung').addEventListener('submit', async e => {
          e.preventDefault();
          const f = e.target;
          const r = await fetch('/oneclick/portal/anmelden', { method: 'POST', headers: { 'Content-Type': 'application/json' },
            body: JSON.stringify({ username: f.Username.value, password: f.Password.value }) });
          const d = await r.json();
          if (!r.ok) { document.getElementById('meldung').textContent = d.meldung; return; }
          // the portal's start page loads the organisation's members with the new bearer
          const m = await fetch(api + 'api/network/organizations/' + d.org + '/members', { headers: { Authorization: 'Bearer ' + d.token } });
          document.getElementById('meldung').textContent = m.ok ? 'Angemeldet' : 'Fehler ' + m.status;
        });
        </script>
        </body></html>
        """;
}
