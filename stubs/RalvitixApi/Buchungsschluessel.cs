// Stand-in for the Ralvitix API server: controller "Buchungsschluessel" (booking keys of the token's firm).
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

public static class Buchungsschluessel
{
    public static void Map(WebApplication app, Store store)
    {
        // auth: Bearer (the client sends LoginDaten.ApiToken)
        app.MapGet("/Buchungsschluessel/GetBuchungsschluesselFuerFirma/", (HttpRequest r)
            => store.Bearer(r) is long id ? Crud.Liste(store, r, true, "Buchungsschluessel", Crud.F("FirmenId", id)) : Store.Unauthorized());
        // json List<Buchungsschluessel> -> status; replaces the firm's list
        app.MapPost("/Buchungsschluessel/SetBuchungsschluesselFuerFirma/", async (HttpRequest r) =>
        {
            if (store.Bearer(r) is not long firmenId) return Store.Unauthorized();
            if (await Store.ReadBody(r) is not JsonArray neu) return Results.Text("Liste erwartet", statusCode: 400);
            return store.Change(_ =>
            {
                var liste = store.Arr("Buchungsschluessel");
                foreach (var alt in Crud.Alle(store, "Buchungsschluessel").Where(b => Store.Long(b, "FirmenId") == firmenId).ToList()) liste.Remove(alt);
                foreach (var b in neu.OfType<JsonObject>().Select(b => (JsonObject)b.DeepClone()))
                {
                    b["Id"] = Store.NextId(liste);
                    b["FirmenId"] = firmenId;
                    liste.Add(b);
                }
                return Results.Ok();
            });
        });
    }
}
