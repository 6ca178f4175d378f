// Stand-in for the Ralvitix API server: controllers "Lohn" (payroll types, per client and in lists), "Personal" (persons), "Personalbogen".
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Lohn
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Lohn");
        // payroll types of a client (by customer number of the token's firm)
        g.MapGet("/GetLohnartenFuerFirmaKunden/{kundenNummer}", (string kundenNummer, HttpRequest r) => Kunde(store, r, kundenNummer, k =>
            Store.Json(new JsonArray(Alle(store, "FirmenKundenLohnarten").Where(x => Store.Long(x, "FirmenKundenId") == Store.Long(k, "Id")).Select(x => x["Lohnart"]!.DeepClone()).ToArray()))));
        g.MapPost("/SetLohnartenFuerFirma/{kundenNummer}", async (string kundenNummer, HttpRequest r) =>
        {
            var liste = await Store.ReadBody(r) as JsonArray;
            if (liste is null) return Results.Text("Liste erwartet", statusCode: 400);
            return Kunde(store, r, kundenNummer, k => store.Change(_ =>
            {
                var arr = store.Arr("FirmenKundenLohnarten");
                foreach (var alt in Alle(store, "FirmenKundenLohnarten").Where(x => Store.Long(x, "FirmenKundenId") == Store.Long(k, "Id")).ToList()) arr.Remove(alt);
                foreach (var la in liste) arr.Add(new JsonObject { ["FirmenKundenId"] = Store.Long(k, "Id"), ["Lohnart"] = la?.DeepClone() });
                return Results.Ok();
            }));
        });
        g.MapGet("/GetAlleLohnarten/", (HttpRequest r) => Liste(store, r, true, "Lohnarten"));
        g.MapGet("/GetAlleLohnartenKurz/", (HttpRequest r) => Auth(store, r, true) ?? Store.Json(store.Read(_ =>
        {
            var d = new JsonObject();
            foreach (var la in Alle(store, "Lohnarten")) d[Store.Long(la, "Id").ToString()] = Store.Str(la, "Bezeichnung");
            return d;
        })));
        g.MapGet("/GetAlleLohnlistenFuerKunden/{kundenNummer}", (string kundenNummer, HttpRequest r) => Kunde(store, r, kundenNummer, k => Liste(store, r, true, "FirmenKundenLohnlisten", F("FirmenKundenId", Store.Long(k, "Id")))));
        g.MapGet("/GetListenInhalt/{listenId:long}", (long listenId, HttpRequest r) => Auth(store, r, true) ?? Store.Json(store.Read(_ => new JsonArray(
            Alle(store, "LohnlistenLohnarten").Where(x => Store.Long(x, "LohnlistenId") == listenId)
                .Select(x => Alle(store, "Lohnarten").FirstOrDefault(la => Store.Long(la, "Id") == Store.Long(x, "LohnartId"))?.DeepClone() ?? new JsonObject { ["Id"] = Store.Long(x, "LohnartId") }).ToArray()))));
        g.MapDelete("/DeleteFirmenKundenLohnliste/{id:long}", (long id, HttpRequest r) => Loeschen(store, r, true, "FirmenKundenLohnlisten", F("Id", id)));
        g.MapDelete("/DeleteListenInhalt/{id:long}", (long id, HttpRequest r) => Loeschen(store, r, true, "LohnlistenLohnarten", F("LohnlistenId", id)));
        // status: 200 if the client has a list of that name, 404 if not
        g.MapGet("/CheckLohnlisteVorhanden/{firmenKundenId:long}/{listenName}", (long firmenKundenId, string listenName, HttpRequest r) => Eins(store, r, true, "FirmenKundenLohnlisten", F("FirmenKundenId", firmenKundenId), F("Name", listenName)));
        g.MapPost("/CreateLohnliste", (HttpRequest r) => Anlegen(store, r, true, "FirmenKundenLohnlisten", Antwort.Id));
        g.MapPost("/AddLohnartToFirmenKundenListe", (HttpRequest r) => Anlegen(store, r, true, "LohnlistenLohnarten"));

        app.MapPost("/Personal/SetPerson", (HttpRequest r) => Speichern(store, r, true, "Personen", Antwort.Ok, "KundenNummer", "Nummer"));
        app.MapPost("/Personalbogen/SetNeuenParameter", (HttpRequest r) => Anlegen(store, r, true, "Personalbogen"));
        app.MapGet("/Personalbogen/GetAllePersonalbogenParameter", (HttpRequest r) => Liste(store, r, true, "Personalbogen"));
        app.MapPut("/Personalbogen/UpdateParameter", (HttpRequest r) => Aendern(store, r, true, "Personalbogen"));
    }

    private static IResult Kunde(Store store, HttpRequest r, string kundenNummer, Func<JsonObject, IResult> weiter)
    {
        if (store.Bearer(r) is not long firmenId) return Store.Unauthorized();
        var k = store.Read(_ => FirmenKunden.Find(store, firmenId, kundenNummer));
        return k is null ? Results.Text($"Kunde {kundenNummer} nicht gefunden", statusCode: 404) : store.Read(_ => weiter(k));
    }
}
