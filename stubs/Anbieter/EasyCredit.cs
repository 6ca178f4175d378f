// Stand-in for easyCredit merchant API v3: GET merchant/v3/transaction (check) and api/merchant/v3/transaction
// (dateFrom/dateTo on orderDetails.orderDate, page from 0 / pageSize, PagingDetails{page,pageSize,count}); Basic <client:secret>.
// Seed "easycredit": {clients:[{client, secret}], transactions:[{transactionId, status, orderDetails{orderId, orderDate, …}, customer{…}, …}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class EasyCredit
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        bool Erlaubt(HttpRequest r) => Basic(r) is { } k && Objekte(seed, "clients").Any(c => c["client"]?.ToString() == k.Item1 && c["secret"]?.ToString() == k.Item2);
        IResult Transaktionen(HttpRequest r)
        {
            if (!Erlaubt(r)) return Json(new JsonObject { ["title"] = "Unauthorized" }, 401);
            DateTimeOffset? von = Zeit(r.Query["dateFrom"]), bis = Zeit(r.Query["dateTo"]);
            var treffer = Objekte(seed, "transactions").Where(t => Zwischen(t["orderDetails"]?["orderDate"], von, bis)).ToList();
            int seite = Zahl(r, "page", 0), groesse = Math.Clamp(Zahl(r, "pageSize", 100), 1, 100);
            return Json(new JsonObject
            {
                ["TransactionList"] = Kopie(treffer.Skip(seite * groesse).Take(groesse)),
                ["PagingDetails"] = new JsonObject { ["page"] = seite, ["pageSize"] = groesse, ["count"] = treffer.Count }
            });
        }
        app.MapGet("/easycredit/merchant/v3/transaction", Transaktionen);
        app.MapGet("/easycredit/api/merchant/v3/transaction", Transaktionen);
    }
}
