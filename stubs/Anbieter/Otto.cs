// Stand-in for the OTTO Market API under /otto: v1/token (client_credentials with client_id/client_secret in the form;
// scope "developer" gives a developer token), v1/apps/{app}/installations/{id}/accessToken (Bearer developer token),
// v3/receipts (createdDateFrom/To on creationDate, limit + page, links rel=next relative to the API base as at OTTO) and v3/receipts/{nr}.pdf; Bearer.
// Seed "otto": {clients:[{client, secret}], installations:[{appId, installationId}], limit_max?, receipts:[{receiptNumber, creationDate, …}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Otto
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        // Tokens stay valid for the whole run. The 1800 in expires_in is only reported, so unlike
        // OTTO this stub never refuses an expired token.
        var tokens = new Dictionary<string, string>(); // token -> scope
        string? Scope(HttpRequest r) { lock (tokens) return Bearer(r) is string t && tokens.TryGetValue(t, out var s) ? s : null; }
        IResult Neu(string scope) { string t = "otto" + Guid.NewGuid().ToString("N"); lock (tokens) tokens[t] = scope; return Json(new JsonObject { ["access_token"] = t, ["expires_in"] = 1800, ["token_type"] = "Bearer", ["scope"] = scope }); }
        app.MapPost("/otto/v1/token", async (HttpRequest r) =>
        {
            var f = await r.ReadFormAsync();
            if (f["grant_type"] != "client_credentials") return Fehler(400, "unsupported_grant_type");
            if (!Objekte(seed, "clients").Any(c => c["client"]?.ToString() == f["client_id"] && c["secret"]?.ToString() == f["client_secret"])) return Fehler(401, "invalid_client");
            return Neu(f["scope"].ToString());
        });
        app.MapPost("/otto/v1/apps/{appId}/installations/{id}/accessToken", async (string appId, string id, HttpRequest r) =>
        {
            if (Scope(r) != "developer") return Fehler(401, "developer token required");
            if (!Objekte(seed, "installations").Any(i => i["appId"]?.ToString() == appId && i["installationId"]?.ToString() == id)) return Fehler(404, "installation not found");
            return Neu((await r.ReadFormAsync())["scope"].ToString());
        });
        app.MapGet("/otto/v3/receipts", (HttpRequest r) =>
        {
            if (Scope(r) is null or "developer") return Fehler(401, "invalid token");
            var treffer = Objekte(seed, "receipts").Where(b => Zwischen(b["creationDate"], Zeit(r.Query["createdDateFrom"]), Zeit(r.Query["createdDateTo"]))).ToList();
            int limit = Math.Clamp(Zahl(r, "limit", 128), 1, Math.Min(128, (int?)seed["limit_max"] ?? 128)), seite = Zahl(r, "page", 0);
            var links = new JsonArray();
            if ((seite + 1) * limit < treffer.Count)
                links.Add(new JsonObject { ["rel"] = "next", ["href"] = $"/v3/receipts?createdDateFrom={Uri.EscapeDataString(r.Query["createdDateFrom"].ToString())}&createdDateTo={Uri.EscapeDataString(r.Query["createdDateTo"].ToString())}&limit={limit}&page={seite + 1}" });
            return Json(new JsonObject { ["resources"] = Kopie(treffer.Skip(seite * limit).Take(limit)), ["links"] = links });
        });
        app.MapGet("/otto/v3/receipts/{nr}.pdf", (string nr, HttpRequest r) =>
            Scope(r) is null or "developer" ? Fehler(401, "invalid token")
            : Objekte(seed, "receipts").Any(b => b["receiptNumber"]?.ToString() == nr) ? Pdf("OTTO-Beleg " + nr) : Fehler(404, "receipt not found"));
    }
}
