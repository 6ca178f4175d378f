// Stand-in for the Ralvitix API server: controllers "FirmenAnwender" (users of a firm) and "FirmenPersonal" (first data of employees).
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class FirmenAnwender
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/FirmenAnwender");
        // json FirmaAnwender {Mail or KurzName, Passwort} -> the stored user (401 if wrong); auth: none
        g.MapPost("/AnwenderLogin", async (HttpRequest r) =>
        {
            var a = await Store.ReadBody(r);
            string? pw = Store.Str(a, "Passwort"), mail = Store.Str(a, "Mail"), kurz = Store.Str(a, "KurzName");
            var u = store.Read(_ => Alle(store, "FirmenAnwender").FirstOrDefault(x => !string.IsNullOrEmpty(pw) && Store.Str(x, "Passwort") == pw
                && ((!string.IsNullOrEmpty(mail) && string.Equals(Store.Str(x, "Mail"), mail, StringComparison.OrdinalIgnoreCase)) || (!string.IsNullOrEmpty(kurz) && Store.Str(x, "KurzName") == kurz)))?.DeepClone());
            return u is null ? Store.Unauthorized("Anwender oder Passwort falsch") : Store.Json(u);
        });
        g.MapPost("/RegisterNewAnwender", (HttpRequest r) => Anlegen(store, r, false, "FirmenAnwender", setze: o => Doppelt(store, o)));
        g.MapGet("/GetFirmenAnwenderMitFirmenId/{firmenId:long}", (long firmenId, HttpRequest r) => Liste(store, r, true, "FirmenAnwender", F("FirmenId", firmenId)));
        g.MapPost("/UpdateAnwenderDaten", (HttpRequest r) => Aendern(store, r, true, "FirmenAnwender"));
        g.MapPost("/SetFirmenAnwender", (HttpRequest r) => Anlegen(store, r, true, "FirmenAnwender", setze: o => Doppelt(store, o)));
        // ADDISON staff member: one entry per (FirmenId, AddisonMitarbeiterNr)
        g.MapPost("/SetKanzleiMitarbeiter", (HttpRequest r) => Speichern(store, r, true, "FirmenAnwender", Antwort.Ok, "FirmenId", "AddisonMitarbeiterNr"));
        g.MapGet("/GetAnwenderId/{firmenId:long}/{anwenderName}", (long firmenId, string anwenderName, HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            var u = store.Read(_ => Alle(store, "FirmenAnwender").FirstOrDefault(x => Store.Long(x, "FirmenId") == firmenId
                && (Store.Str(x, "KurzName") == anwenderName || $"{Store.Str(x, "Vorname")} {Store.Str(x, "Nachname")}" == anwenderName)));
            return u is null ? Results.Text($"Anwender '{anwenderName}' nicht gefunden", statusCode: 404) : Zahl(Store.Long(u, "Id"));
        });

        app.MapPost("/FirmenPersonal/SetInitMitarbeiter", (HttpRequest r) => Anlegen(store, r, false, "FirmenPersonal"));
    }

    private static string? Doppelt(Store store, JsonObject o)
        => Store.Str(o, "Mail") is { Length: > 0 } m && Alle(store, "FirmenAnwender").Any(x => string.Equals(Store.Str(x, "Mail"), m, StringComparison.OrdinalIgnoreCase))
            ? $"Anwender mit Mail {m} gibt es schon" : null;
}
