// Stand-in for Klarna: settlements/v1/payouts (offset/limit, next_page), settlements/v1/transactions (payment_reference; captures
// with their orders and fees; offset/limit, next_page) and ordermanagement/v1/orders/{id}; all Basic <client:secret>.
// Seed "klarna": {clients:[{client, secret}], payouts:[{scheduled_date, payment_reference}], captures:[{payment_reference, capture_id, fees_tax_amount, orders:[{created_at, order_reference}]}], orders:[{order_id, …}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Klarna
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        bool Erlaubt(HttpRequest r) => Basic(r) is { } k && Objekte(seed, "clients").Any(c => c["client"]?.ToString() == k.Item1 && c["secret"]?.ToString() == k.Item2);
        IResult Seite(HttpRequest r, string feld, List<JsonObject> alle)
        {
            int offset = Zahl(r, "offset", 0), limit = Math.Min(Zahl(r, "size", Zahl(r, "limit", 20)), (int?)seed["limit_max"] ?? 500);
            var antwort = new JsonObject { [feld] = Kopie(alle.Skip(offset).Take(limit)), ["pagination"] = new JsonObject { ["count"] = Math.Min(limit, Math.Max(0, alle.Count - offset)), ["total"] = alle.Count, ["offset"] = offset } };
            if (limit > 0 && offset + limit < alle.Count)
            {
                var q = r.Query.ToDictionary(x => x.Key, x => x.Value.ToString());
                q["offset"] = (offset + limit).ToString();
                antwort["next_page"] = $"{r.Scheme}://{r.Host}{r.Path}?" + string.Join("&", q.Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value)));
            }
            return Json(antwort);
        }
        app.MapGet("/klarna/settlements/v1/payouts", (HttpRequest r) => !Erlaubt(r) ? Fehler(401, "UNAUTHORIZED") : Seite(r, "payouts", Objekte(seed, "payouts").ToList()));
        app.MapGet("/klarna/settlements/v1/transactions", (HttpRequest r) =>
        {
            if (!Erlaubt(r)) return Fehler(401, "UNAUTHORIZED");
            string? referenz = r.Query["payment_reference"];
            if (string.IsNullOrEmpty(referenz)) return Fehler(400, "payment_reference missing");
            return Seite(r, "captures", Objekte(seed, "captures").Where(c => c["payment_reference"]?.ToString() == referenz).ToList());
        });
        app.MapGet("/klarna/ordermanagement/v1/orders/{id}", (string id, HttpRequest r) =>
            !Erlaubt(r) ? Fehler(401, "UNAUTHORIZED")
            : Objekte(seed, "orders").FirstOrDefault(o => o["order_id"]?.ToString() == id) is JsonObject o ? Json(o.DeepClone()) : Fehler(404, "NOT_FOUND"));
    }
}
