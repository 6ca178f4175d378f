// Stand-in for the Etsy Open API v3 under /etsy: v3/public/oauth/token (refresh_token grant with client_id; rotating refresh
// tokens), v3/application/shops/{shop}/payment-account/ledger-entries (min/max_created on create_date) and .../receipts
// (min/max_created on create_timestamp); limit/offset, {count, results}; x-api-key = keystring + Bearer.
// Seed "etsy": {apps:[{keystring, refresh_token}], shops:[{shop_id, ledger_entries:[…], receipts:[…]}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Etsy
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        var tokens = new Dictionary<string, string>(); // access token -> keystring
        app.MapPost("/etsy/v3/public/oauth/token", async (HttpRequest r) =>
        {
            var f = await r.ReadFormAsync();
            if (f["grant_type"] != "refresh_token") return Fehler(400, "unsupported_grant_type");
            var a = Objekte(seed, "apps").FirstOrDefault(x => x["keystring"]?.ToString() == f["client_id"]);
            if (a is null) return Json(new JsonObject { ["error"] = "invalid_client" }, 401);
            if (a["refresh_token"]?.ToString() != f["refresh_token"]) return Json(new JsonObject { ["error"] = "invalid_grant", ["error_description"] = "Invalid refresh token" }, 400);
            string zugriff = "etsy" + Guid.NewGuid().ToString("N"), neu = "rt" + Guid.NewGuid().ToString("N");
            a["refresh_token"] = neu; // rotation: the old refresh token is spent
            // The access token is kept until the process ends, although the answer gives
            // expires_in 3600. A real Etsy access token is refused once that hour has passed.
            lock (tokens) tokens[zugriff] = a["keystring"]!.ToString();
            return Json(new JsonObject { ["access_token"] = zugriff, ["token_type"] = "Bearer", ["expires_in"] = 3600, ["refresh_token"] = neu });
        });
        foreach (var (pfad, liste, datum) in new[] { ("payment-account/ledger-entries", "ledger_entries", "create_date"), ("receipts", "receipts", "create_timestamp") })
            app.MapGet("/etsy/v3/application/shops/{shop}/" + pfad, (string shop, HttpRequest r) =>
            {
                string? key;
                lock (tokens) key = Bearer(r) is string t && tokens.TryGetValue(t, out var k) ? k : null;
                if (key is null || key != r.Headers["x-api-key"]) return Json(new JsonObject { ["error"] = "Invalid API key or access token" }, 401);
                if (Objekte(seed, "shops").FirstOrDefault(s => s["shop_id"]?.ToString() == shop) is not JsonObject s) return Json(new JsonObject { ["error"] = "Shop not found" }, 404);
                var treffer = Liste(s, liste).OfType<JsonObject>().Where(e => Zwischen(e[datum], Zeit(r.Query["min_created"]), Zeit(r.Query["max_created"]))).ToList();
                int limit = Math.Clamp(Zahl(r, "limit", 25), 1, Math.Min(100, (int?)seed["limit_max"] ?? 100)), offset = Zahl(r, "offset", 0);
                return Json(new JsonObject { ["count"] = treffer.Count, ["results"] = Kopie(treffer.Skip(offset).Take(limit)) });
            });
    }
}
