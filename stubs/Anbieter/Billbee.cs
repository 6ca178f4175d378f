// Stand-in for the Billbee API v1 under /billbee: every call needs Basic <user:password> and X-Billbee-Api-Key;
// enums/paymenttypes (check), orders/invoices (minInvoiceDate/maxInvoiceDate on InvoiceDate, or billBeeOrderId; page/pageSize),
// orders (minOrderDate/maxOrderDate on CreatedAt; page/pageSize), orders/{id}, and the invoice PDFs (PDFDownloadUrl →
// /billbee/pdf/{InvoiceNumber}.pdf). "rate_limit": n answers the first n requests with 429 + Retry-After: 1.
// Seed "billbee": {users:[{user, password, key}], invoices:[{BillbeeId, InvoiceNumber, InvoiceDate, TotalNet, TotalGross, CustomerVatId, PDFDownloadUrl}], orders:[{BillBeeOrderId, CreatedAt, …}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Billbee
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        int gedrosselt = 0;
        IResult? Pruefen(HttpRequest r)
        {
            if (!(Basic(r) is { } k && Objekte(seed, "users").Any(u => u["user"]?.ToString() == k.Item1 && u["password"]?.ToString() == k.Item2 && u["key"]?.ToString() == r.Headers["X-Billbee-Api-Key"])))
                return Json(new JsonObject { ["Message"] = "Authorization has been denied for this request." }, 401);
            if (Interlocked.Increment(ref gedrosselt) > ((int?)seed["rate_limit"] ?? 0)) return null;
            r.HttpContext.Response.Headers.RetryAfter = "1";
            return Results.StatusCode(429);
        }
        IResult Seite(HttpRequest r, List<JsonObject> alle)
        {
            int groesse = Math.Clamp(Zahl(r, "pageSize", 50), 1, Math.Min(250, (int?)seed["page_size_max"] ?? 250)), seite = Math.Max(1, Zahl(r, "page", 1));
            return Json(new JsonObject
            {
                ["Paging"] = new JsonObject { ["Page"] = seite, ["TotalRows"] = alle.Count, ["TotalPages"] = (alle.Count + groesse - 1) / groesse, ["PageSize"] = groesse },
                ["ErrorMessage"] = null, ["ErrorCode"] = 0, ["Data"] = Kopie(alle.Skip((seite - 1) * groesse).Take(groesse))
            });
        }
        app.MapGet("/billbee/enums/paymenttypes", (HttpRequest r) => Pruefen(r) ?? Json(new JsonArray(new JsonObject { ["Id"] = 1, ["Name"] = "Banküberweisung" }, new JsonObject { ["Id"] = 3, ["Name"] = "PayPal" })));
        app.MapGet("/billbee/orders/invoices", (HttpRequest r) => Pruefen(r) ?? Seite(r, Objekte(seed, "invoices").Where(i =>
            r.Query["billBeeOrderId"].ToString() is { Length: > 0 } id ? i["BillbeeId"]?.ToString() == id
            : Zwischen(i["InvoiceDate"], Zeit(r.Query["minInvoiceDate"]), Zeit(r.Query["maxInvoiceDate"]))).ToList()));
        app.MapGet("/billbee/orders", (HttpRequest r) => Pruefen(r) ?? Seite(r, Objekte(seed, "orders").Where(o => Zwischen(o["CreatedAt"], Zeit(r.Query["minOrderDate"]), Zeit(r.Query["maxOrderDate"]))).ToList()));
        app.MapGet("/billbee/orders/{id:long}", (long id, HttpRequest r) => Pruefen(r)
            ?? (Objekte(seed, "orders").FirstOrDefault(o => Lang(o["BillBeeOrderId"]) == id) is JsonObject o ? Json(new JsonObject { ["Data"] = o.DeepClone() }) : Json(new JsonObject { ["ErrorMessage"] = "Order not found" }, 404)));
        app.MapGet("/billbee/pdf/{nr}.pdf", (string nr, HttpRequest r) => Pruefen(r)
            ?? (Objekte(seed, "invoices").Any(i => i["InvoiceNumber"]?.ToString() == nr) ? Pdf("Billbee-Rechnung " + nr) : Results.NotFound()));
    }
}
