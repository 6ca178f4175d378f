// Stand-in for Scalapay reporting: GET v1/reporting/payouts (processingTime.lt on transactionDate; offset/pageSize or page/size)
// and v1/reporting/payouts/{merchantPayoutToken}/orders (offset/pageSize); answers {items, total}; Bearer <token>.
// Seed "scalapay": {tokens:[…], payouts:[{merchantPayoutToken, status, totalAmount, transactionDate, orders:[{merchantReference, …}]}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Scalapay
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        IResult Seite(HttpRequest r, List<JsonObject> alle, params string[] ohne)
        {
            int groesse = Math.Clamp(Zahl(r, "pageSize", Zahl(r, "size", 20)), 1, 200), offset = Zahl(r, "offset", Zahl(r, "page", 0) * groesse);
            var items = alle.Skip(offset).Take(groesse).Select(x => { var k = (JsonObject)x.DeepClone(); foreach (var o in ohne) k.Remove(o); return (JsonNode)k; });
            return Json(new JsonObject { ["items"] = new JsonArray(items.ToArray()), ["total"] = alle.Count, ["hasMore"] = offset + groesse < alle.Count });
        }
        IResult Unberechtigt() => Json(new JsonObject { ["errorCode"] = "unauthorized", ["message"] = "invalid token" }, 401);
        app.MapGet("/scalapay/v1/reporting/payouts", (HttpRequest r) =>
        {
            if (!Enthaelt(seed, "tokens", Bearer(r))) return Unberechtigt();
            DateTimeOffset? lt = Zeit(r.Query["processingTime.lt"]);
            return Seite(r, Objekte(seed, "payouts").Where(p => lt is null || Zeit(p["transactionDate"]?.ToString()) < lt).ToList(), "orders");
        });
        app.MapGet("/scalapay/v1/reporting/payouts/{token}/orders", (string token, HttpRequest r) =>
            !Enthaelt(seed, "tokens", Bearer(r)) ? Unberechtigt()
            : Objekte(seed, "payouts").FirstOrDefault(p => p["merchantPayoutToken"]?.ToString() == token) is JsonObject p ? Seite(r, Liste(p, "orders").OfType<JsonObject>().ToList())
            : Fehler(404, "payout not found"));
    }
}
