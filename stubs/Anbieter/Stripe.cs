// Stand-in for Stripe: GET /stripe/v1/account (check), GET /stripe/v1/balance_transactions (created[gte]/[lte], limit,
// starting_after cursor, has_more), GET /stripe/v1/charges/{id}, GET /stripe/v1/payment_intents/{id}; all Bearer <secret key>.
// Seed "stripe": {keys:[secret], balance_transactions:[…, newest first], charges:[…], payment_intents:[…]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Stripe
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        bool Erlaubt(HttpRequest r) => Bearer(r) is string k && Liste(seed, "keys").Any(x => (string?)x == k);
        IResult Unberechtigt() => Json(new JsonObject { ["error"] = new JsonObject { ["type"] = "invalid_request_error", ["message"] = "Invalid API Key provided" } }, 401);
        // Every valid key gets the same fixed account id "acct_stub" here, unlike Stripe, which
        // returns the key's own account.
        app.MapGet("/stripe/v1/account", (HttpRequest r) => Erlaubt(r) ? Json(new JsonObject { ["id"] = "acct_stub", ["object"] = "account" }) : Unberechtigt());
        app.MapGet("/stripe/v1/balance_transactions", (HttpRequest r) =>
        {
            if (!Erlaubt(r)) return Unberechtigt();
            long gte = long.TryParse(r.Query["created[gte]"], out long a) ? a : long.MinValue, lte = long.TryParse(r.Query["created[lte]"], out long b) ? b : long.MaxValue;
            int limit = Math.Clamp(int.TryParse(r.Query["limit"], out int l) ? l : 10, 1, Math.Min(100, (int?)seed["limit_max"] ?? 100));
            var treffer = Liste(seed, "balance_transactions").OfType<JsonObject>().Where(t => (long?)t["created"] >= gte && (long?)t["created"] <= lte).ToList();
            string? nach = r.Query["starting_after"];
            // An unknown starting_after id gives index -1 plus 1, so the page restarts at the
            // first match here, while Stripe answers with an error.
            int start = nach is null ? 0 : treffer.FindIndex(t => (string?)t["id"] == nach) + 1;
            var seite = treffer.Skip(start).Take(limit).ToList();
            return Json(new JsonObject { ["object"] = "list", ["data"] = new JsonArray(seite.Select(t => t.DeepClone()).ToArray()), ["has_more"] = start + seite.Count < treffer.Count });
        });
        foreach (var (pfad, liste) in new[] { ("charges", "charges"), ("payment_intents", "payment_intents") })
            app.MapGet($"/stripe/v1/{pfad}/{{id}}", (string id, HttpRequest r) =>
                !Erlaubt(r) ? Unberechtigt()
                : Liste(seed, liste).OfType<JsonObject>().FirstOrDefault(c => (string?)c["id"] == id) is JsonObject c ? Json(c.DeepClone()) : Fehler(404, "No such " + pfad));
    }
}
