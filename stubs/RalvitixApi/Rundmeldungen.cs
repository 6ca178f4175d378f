// Stand-in for the Ralvitix API server: controllers "Rundmeldungen" (current circular of a firm), "Support" (tickets), "Textbausteine".
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Rundmeldungen
{
    public static void Map(WebApplication app, Store store)
    {
        // -> json string: the newest circular for the firm or for all (FirmenId 0), "" if none; auth: none
        app.MapGet("/Rundmeldungen/GetRundmeldung/{firmaId:long}", (long firmaId) => Store.Json(JsonValue.Create(store.Read(_ =>
            Store.Str(Alle(store, "Rundmeldungen").Where(m => Store.Long(m, "FirmenId") is 0 || Store.Long(m, "FirmenId") == firmaId).OrderByDescending(m => Store.Long(m, "Id")).FirstOrDefault(), "Text")) ?? "")));

        app.MapGet("/Support/GetSupportTicketsThemen", (HttpRequest r) => Liste(store, r, true, "SupportTicketsThemen"));
        app.MapPost("/Support/SetSupportTicket", (HttpRequest r) => Anlegen(store, r, true, "SupportTickets", setze: o =>
        {
            if (!Alle(store, "SupportTicketsThemen").Any(t => Store.Long(t, "Id") == Store.Long(o, "SupportTicketsThemaId"))) return "Support-Thema unbekannt";
            o["FirmenId"] = store.Bearer(r); o["Datum"] = Store.Now(); o["Erledigt"] = false;
            return null;
        }));

        var t = app.MapGroup("/Textbausteine");
        t.MapGet("/GetTextbausteineFirma/{firmenId:long}", (long firmenId, HttpRequest r) => Liste(store, r, false, "Textbausteine", F("FirmenId", firmenId)));
        t.MapGet("/GetTextbausteineFirmaAnwender/{firmenId:long}/{anwenderId:long}", (long firmenId, long anwenderId, HttpRequest r) => Liste(store, r, false, "Textbausteine", F("FirmenId", firmenId), F("FirmenAnwenderId", anwenderId)));
        t.MapPost("/SetTextbausteinFirma", (HttpRequest r) => Speichern(store, r, true, "Textbausteine"));
        t.MapPost("/SetTextbausteinFirmaAnwender", (HttpRequest r) => Speichern(store, r, true, "Textbausteine"));
    }
}
