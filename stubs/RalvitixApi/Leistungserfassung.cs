// Stand-in for the Ralvitix API server: controllers "LeistungserfassungObjekte" (objects and their bank accounts)
// and "LeistungserfassungLeistungsArten" (kinds of service, booked services, totals).
using System.Globalization;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Leistungserfassung
{
    public static void Map(WebApplication app, Store store)
    {
        var o = app.MapGroup("/LeistungserfassungObjekte");
        o.MapGet("/GetAlleObjekte/{firmenId:long}", (long firmenId, HttpRequest r) => Liste(store, r, true, "LeistungserfassungObjekte", F("FirmenId", firmenId)));
        o.MapPost("/UpdateObjekt", (HttpRequest r) => Aendern(store, r, true, "LeistungserfassungObjekte"));
        o.MapPost("/SetNewObjekt", (HttpRequest r) => Anlegen(store, r, true, "LeistungserfassungObjekte"));
        o.MapPost("/DeleteObjekt", (HttpRequest r) => LoeschenBody(store, r, true, "LeistungserfassungObjekte"));
        o.MapGet("/GetObjektBanken/{objektId:long}", (long objektId, HttpRequest r) => Liste(store, r, true, "LeistungserfassungObjekteKontoangaben", F("LeistungserfassungObjekteId", objektId)));
        o.MapPost("/SetNewBank", (HttpRequest r) => Anlegen(store, r, true, "LeistungserfassungObjekteKontoangaben"));
        o.MapPost("/UpdateBank", (HttpRequest r) => Aendern(store, r, true, "LeistungserfassungObjekteKontoangaben"));

        var l = app.MapGroup("/LeistungserfassungLeistungsArten");
        l.MapGet("/GetAlleLeistungsArten/{firmenId:long}", (long firmenId, HttpRequest r) => Liste(store, r, true, "LeistungserfassungLeistungsArten", F("FirmenId", firmenId)));
        l.MapGet("/GetGebuchteLeistungenZuObjekt/{firmenId:long}/{objektId:long}", (long firmenId, long objektId, HttpRequest r) => Liste(store, r, true, "Leistungserfassung", F("FirmenId", firmenId), F("ObjektId", objektId)));
        l.MapGet("/GetAlleGebuchtenLeistungenZuFirma/{firmenId:long}", (long firmenId, HttpRequest r) => Liste(store, r, true, "Leistungserfassung", F("FirmenId", firmenId)));
        l.MapPost("/UpdateLeistung", (HttpRequest r) => Aendern(store, r, true, "LeistungserfassungLeistungsArten"));
        l.MapPost("/SetNeueLeistungsArt", (HttpRequest r) => Anlegen(store, r, true, "LeistungserfassungLeistungsArten"));
        // sum of Wert of the booked services -> json decimal
        l.MapGet("/GetGesamtWert/{firmenId:long}/{objektId:long}/{artId:long}", (long firmenId, long objektId, long artId, HttpRequest r) => Auth(store, r, true) ?? Zahl(store.Read(_ =>
            Alle(store, "Leistungserfassung").Where(x => Passt(x, new[] { F("FirmenId", firmenId), F("ObjektId", objektId), F("LeistungsArtId", artId) }))
                .Sum(x => decimal.TryParse(Store.Str(x, "Wert"), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0))));
        l.MapPost("/SetLeistung", (HttpRequest r) => Anlegen(store, r, true, "Leistungserfassung"));
    }
}
