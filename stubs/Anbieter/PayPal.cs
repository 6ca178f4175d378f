// Stand-in for PayPal: POST /paypal/v1/oauth2/token (Basic client:secret, client_credentials) and
// GET /paypal/v1/reporting/transactions (Bearer; start_date/end_date filter on transaction_initiation_date; page/page_size paging).
// Seed "paypal": {clients:[{client, secret, scope}], page_size_max?, transactions:[PayPal transaction_details]}.
using System.Globalization;
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class PayPal
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        // Tokens are never removed, so the expires_in of 32400 is only reported. PayPal refuses an
        // expired token with 401, but this stub never does.
        var tokens = new Dictionary<string, string>(); // access token -> scope
        app.MapPost("/paypal/v1/oauth2/token", async (HttpRequest r) =>
        {
            var form = await r.ReadFormAsync();
            if (form["grant_type"] != "client_credentials") return Fehler(400, "unsupported_grant_type");
            var cred = Basic(r);
            var client = Liste(seed, "clients").OfType<JsonObject>().FirstOrDefault(c => cred is { } k && (string?)c["client"] == k.Item1 && (string?)c["secret"] == k.Item2);
            if (client is null) return Fehler(401, "invalid_client");
            string token = "A21AA" + Guid.NewGuid().ToString("N");
            string scope = (string?)client["scope"] ?? "";
            lock (tokens) tokens[token] = scope;
            return Json(new JsonObject { ["scope"] = scope, ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = 32400 });
        });
        app.MapGet("/paypal/v1/reporting/transactions", (HttpRequest r) =>
        {
            string? token = Bearer(r);
            string? scope;
            lock (tokens) if (token is null || !tokens.TryGetValue(token, out scope)) return Fehler(401, "invalid_token");
            if (!scope!.Contains("reporting/search/read")) return Fehler(403, "NOT_AUTHORIZED");
            // Any span between the two dates is accepted here. PayPal's transaction search refuses
            // a range longer than 31 days.
            if (!DateTimeOffset.TryParse(r.Query["start_date"], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var von)
                || !DateTimeOffset.TryParse(r.Query["end_date"], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var bis))
                return Fehler(400, "INVALID_REQUEST: start_date/end_date");
            int size = Math.Min(int.TryParse(r.Query["page_size"], out int ps) ? ps : 100, (int?)seed["page_size_max"] ?? 500);
            int page = int.TryParse(r.Query["page"], out int p) && p > 0 ? p : 1;
            var treffer = Liste(seed, "transactions").OfType<JsonObject>().Where(t =>
                DateTimeOffset.TryParse((string?)t["transaction_info"]?["transaction_initiation_date"], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var d) && d >= von && d <= bis).ToList();
            int seiten = Math.Max(1, (treffer.Count + size - 1) / size);
            if (page > seiten) return Fehler(400, "INVALID_REQUEST: page out of range");
            return Json(new JsonObject
            {
                ["transaction_details"] = new JsonArray(treffer.Skip((page - 1) * size).Take(size).Select(t => t.DeepClone()).ToArray()),
                ["account_number"] = "STUBACCOUNT",
                ["start_date"] = r.Query["start_date"].ToString(), ["end_date"] = r.Query["end_date"].ToString(),
                ["page"] = page, ["total_items"] = treffer.Count, ["total_pages"] = seiten
            });
        });
    }
}
