// Stand-in for the sevDesk API v1 under /sevdesk: Authorization = the raw API token; Invoice and CheckAccountTransaction
// (startDate/endDate unix on invoiceDate/valueDate; limit/offset; {objects}) and Invoice/{id}/getPdf ({objects:{content: base64}}).
// Seed "sevdesk": {tokens:[…], invoices:[{id, invoiceNumber, invoiceDate, status, …, contact{…}}], transactions:[{id, valueDate, amount, …}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class SevDesk
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        bool Erlaubt(HttpRequest r) => Enthaelt(seed, "tokens", r.Headers.Authorization.ToString());
        IResult Unberechtigt() => Json(new JsonObject { ["objects"] = null, ["error"] = new JsonObject { ["message"] = "Authentication required", ["code"] = null } }, 401);
        foreach (var (pfad, liste, datum) in new[] { ("Invoice", "invoices", "invoiceDate"), ("CheckAccountTransaction", "transactions", "valueDate") })
            app.MapGet("/sevdesk/" + pfad, (HttpRequest r) =>
            {
                if (!Erlaubt(r)) return Unberechtigt();
                var treffer = Objekte(seed, liste).Where(o => Zwischen(o[datum], Zeit(r.Query["startDate"]), Zeit(r.Query["endDate"]))).ToList();
                bool kontakt = r.Query["embed"].ToString().Split(',').Contains("contact");
                var seite = treffer.Skip(Zahl(r, "offset", 0)).Take(Math.Clamp(Zahl(r, "limit", 100), 1, Math.Min(1000, (int?)seed["limit_max"] ?? 1000)))
                    .Select(o => { var k = (JsonObject)o.DeepClone(); if (!kontakt && k["contact"] is JsonObject c) k["contact"] = new JsonObject { ["id"] = c["id"]?.DeepClone(), ["objectName"] = "Contact" }; return (JsonNode)k; });
                return Json(new JsonObject { ["objects"] = new JsonArray(seite.ToArray()) });
            });
        app.MapGet("/sevdesk/Invoice/{id}/getPdf", (string id, HttpRequest r) =>
            !Erlaubt(r) ? Unberechtigt()
            : Objekte(seed, "invoices").FirstOrDefault(i => i["id"]?.ToString() == id) is JsonObject i
                ? Json(new JsonObject { ["objects"] = new JsonObject { ["filename"] = $"{i["invoiceNumber"]}.pdf", ["mimeType"] = "application/pdf", ["base64encoded"] = true,
                    ["content"] = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes($"%PDF-1.4\n% sevDesk {i["invoiceNumber"]}\n%%EOF\n")) } })
                : Json(new JsonObject { ["objects"] = null, ["error"] = new JsonObject { ["message"] = "Invoice not found" } }, 404));
    }
}
