// Stand-in for the easybill REST API v1 under /easybill/rest/v1: Bearer <API key>; logins (check), documents (type list,
// document_date=from,to, is_draft; page/limit/pages), document-payments (payment_at=from,to) and documents/{id}/pdf.
// Seed "easybill": {keys:[…], documents:[{id, number, type, document_date, is_draft, amount, amount_net, …}], payments:[{id, document_id, payment_at, amount, …}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class EasyBill
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        bool Erlaubt(HttpRequest r) => Enthaelt(seed, "keys", Bearer(r));
        IResult Unberechtigt() => Json(new JsonObject { ["code"] = 401, ["message"] = "Unauthorized" }, 401);
        bool ImBereich(JsonNode? wert, string? bereich) => bereich is not { Length: > 0 } || (bereich.Split(',') is [var a, var b] && Zwischen(wert, Zeit(a), Zeit(b + "T23:59:59")));
        IResult Seite(HttpRequest r, List<JsonObject> alle)
        {
            int limit = Math.Clamp(Zahl(r, "limit", 100), 1, Math.Min(1000, (int?)seed["limit_max"] ?? 1000)), seite = Math.Max(1, Zahl(r, "page", 1));
            return Json(new JsonObject { ["page"] = seite, ["pages"] = Math.Max(1, (alle.Count + limit - 1) / limit), ["limit"] = limit, ["total"] = alle.Count, ["items"] = Kopie(alle.Skip((seite - 1) * limit).Take(limit)) });
        }
        app.MapGet("/easybill/rest/v1/logins", (HttpRequest r) => Erlaubt(r) ? Seite(r, new List<JsonObject> { new() { ["id"] = 1, ["first_name"] = "Stub", ["login_type"] = "ADMIN" } }) : Unberechtigt());
        app.MapGet("/easybill/rest/v1/documents", (HttpRequest r) =>
        {
            if (!Erlaubt(r)) return Unberechtigt();
            string[] typen = r.Query["type"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries);
            string? entwurf = r.Query["is_draft"];
            return Seite(r, Objekte(seed, "documents").Where(d => (typen.Length == 0 || typen.Contains(d["type"]?.ToString()))
                && ImBereich(d["document_date"], r.Query["document_date"]) && (entwurf is null || ((bool?)d["is_draft"] ?? false) == (entwurf == "1"))).ToList());
        });
        app.MapGet("/easybill/rest/v1/document-payments", (HttpRequest r) =>
            Erlaubt(r) ? Seite(r, Objekte(seed, "payments").Where(p => ImBereich(p["payment_at"], r.Query["payment_at"])).ToList()) : Unberechtigt());
        app.MapGet("/easybill/rest/v1/documents/{id:long}/pdf", (long id, HttpRequest r) =>
            !Erlaubt(r) ? Unberechtigt() : Objekte(seed, "documents").FirstOrDefault(d => Lang(d["id"]) == id) is JsonObject d ? Pdf("easybill " + d["number"]) : Json(new JsonObject { ["code"] = 404, ["message"] = "Not found" }, 404));
    }
}
