// Stand-in for eBay under /ebay: identity/v1/oauth2/token (Basic client:secret; client_credentials or refresh_token),
// developer/key_management/v1/signing_key and sell/finances/v1/transaction|payout (filter transactionDate|payoutDate:[a..b],
// limit/offset, total); the finance calls need the Bearer and an issued x-ebay-signature-key (jwe).
// Seed "ebay": {clients:[{client, secret, refresh_token}], limit_max?, transactions:[{transactionId, transactionDate, …}], payouts:[{payoutId, payoutDate, …}]}.
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Ebay
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        var tokens = new HashSet<string>();
        bool Erlaubt(HttpRequest r) { lock (tokens) return Bearer(r) is string t && tokens.Contains(t); }
        // Issued tokens stay in the set for the life of the process and are never expired,
        // although the answer gives expires_in 7200. A real eBay access token stops working two
        // hours after it is issued.
        IResult Neu(string praefix) { string t = praefix + Guid.NewGuid().ToString("N"); lock (tokens) tokens.Add(t); return Json(new JsonObject { ["access_token"] = t, ["expires_in"] = 7200, ["token_type"] = "User Access Token" }); }
        app.MapPost("/ebay/identity/v1/oauth2/token", async (HttpRequest r) =>
        {
            var form = await r.ReadFormAsync();
            var client = Objekte(seed, "clients").FirstOrDefault(c => Basic(r) is { } k && c["client"]?.ToString() == k.Item1 && c["secret"]?.ToString() == k.Item2);
            if (client is null) return Json(new JsonObject { ["error"] = "invalid_client", ["error_description"] = "client authentication failed" }, 401);
            return form["grant_type"].ToString() switch
            {
                "client_credentials" => Neu("v^1.1#app#"),
                "refresh_token" when form["refresh_token"] == client["refresh_token"]?.ToString() => Neu("v^1.1#user#"),
                "refresh_token" => Json(new JsonObject { ["error"] = "invalid_grant", ["error_description"] = "the provided authorization refresh token is invalid" }, 400),
                _ => Fehler(400, "unsupported_grant_type")
            };
        });
        app.MapPost("/ebay/developer/key_management/v1/signing_key", (HttpRequest r) =>
        {
            if (!Erlaubt(r)) return Fehler(401, "Invalid access token");
            string id = Guid.NewGuid().ToString("N"), jwe = "eyJ" + Guid.NewGuid().ToString("N");
            lock (tokens) tokens.Add("jwe:" + jwe);
            return Json(new JsonObject { ["signingKeyId"] = id, ["signingKeyCipher"] = "ED25519", ["privateKey"] = "MC4CAQAwBQYDK2VwBCIEI" + id, ["jwe"] = jwe, ["creationTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
        });
        foreach (var (pfad, liste, feld) in new[] { ("transaction", "transactions", "transactionDate"), ("payout", "payouts", "payoutDate") })
            app.MapGet("/ebay/sell/finances/v1/" + pfad, (HttpRequest r) =>
            {
                if (!Erlaubt(r)) return Fehler(401, "Invalid access token");
                // Only the x-ebay-signature-key header is matched against the issued jwe values.
                // The Signature and Signature-Input headers that eBay checks on signed calls are
                // never looked at, so an unsigned or wrongly signed request still passes here.
                lock (tokens) if (!tokens.Contains("jwe:" + r.Headers["x-ebay-signature-key"])) return Json(new JsonObject { ["errors"] = new JsonArray(new JsonObject { ["errorId"] = 215120, ["message"] = "Signature validation failed" }) }, 400);
                var m = Regex.Match(r.Query["filter"].ToString(), feld + @":\[(.*?)\.\.(.*?)\]");
                var treffer = Objekte(seed, liste).Where(t => m.Success && Zwischen(t[feld], Zeit(m.Groups[1].Value), Zeit(m.Groups[2].Value))).ToList();
                int limit = Math.Clamp(Zahl(r, "limit", 20), 1, Math.Min(1000, (int?)seed["limit_max"] ?? 1000)), offset = Zahl(r, "offset", 0);
                return Json(new JsonObject { ["href"] = r.Path + r.QueryString.ToString(), ["limit"] = limit, ["offset"] = offset, ["total"] = treffer.Count, [liste] = Kopie(treffer.Skip(offset).Take(limit)) });
            });
    }
}
