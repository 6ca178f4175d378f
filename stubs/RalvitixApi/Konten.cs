// Stand-in for the Ralvitix API server: controller "Konten" (chart of accounts: KontenEigenschaften, Konten per Kontenrahmen, KontenZuweisungen of a client).
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

public static class Konten
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Konten");

        // -> json List<KontenEigenschaft> {Id, Name, KontoArtId, KontoArt{Id, Bezeichnung}}; auth: Bearer
        g.MapGet("/GetAlleKontenEigenschaften", (HttpRequest r) =>
        {
            if (Crud.Auth(store, r, true) is IResult fehler) return fehler;
            return Store.Json(store.Read(_ => new JsonArray(Crud.Alle(store, "KontenEigenschaften").Select(e =>
            {
                var o = (JsonObject)e.DeepClone();
                o["KontoArt"] = Crud.Alle(store, "KontoArten").FirstOrDefault(a => Store.Long(a, "Id") == Store.Long(e, "KontoArtId"))?.DeepClone();
                return (JsonNode)o;
            }).ToArray())));
        });

        // -> json List<KontoDatenbank> of the Kontenrahmen; auth: Bearer
        g.MapGet("/GetKontenZuKontenrahmenFlach/{kontenrahmenId:long}", (long kontenrahmenId, HttpRequest r)
            => Crud.Liste(store, r, true, "Konten", Crud.F("KontenrahmenId", kontenrahmenId)));

        // ?firmenId&firmenKundenId -> json List<KontenZuweisung> of the client (the firm's own when firmenId is given); auth: Bearer
        g.MapGet("/GetKontoZuweisungen", (HttpRequest r)
            => Crud.Liste(store, r, true, "KontenZuweisungen", Crud.F("FirmenId", r.Query["firmenId"].ToString()), Crud.F("FirmenKundenId", r.Query["firmenKundenId"].ToString())));

        // ---- the other Konten endpoints ----
        g.MapGet("/GetAlleKontenrahmen", (HttpRequest r) => Crud.Liste(store, r, true, "Kontenrahmen"));
        g.MapGet("/GetAlleKonten", (HttpRequest r) => Crud.Liste(store, r, true, "Konten"));
        g.MapGet("/GetAlleKontenArten/", (HttpRequest r) => Crud.Liste(store, r, true, "KontoArten"));
        g.MapGet("/GetKontenZuKontenrahmen/{id:long}", (long id, HttpRequest r) => Crud.Liste(store, r, true, "Konten", Crud.F("KontenrahmenId", id)));
        g.MapGet("/GetAlleKontenFilter/", (HttpRequest r) => Crud.Liste(store, r, true, "KontenFilter"));
        // 0 = any
        g.MapGet("/GetKontenListeMitFilter/{skrId:long}/{artId:long}/{filterId:long}", (long skrId, long artId, long filterId, HttpRequest r) => Crud.Liste(store, r, true, "Konten",
            Crud.F("KontenrahmenId", skrId), Crud.F("KontoArtId", artId == 0 ? null : artId), Crud.F("KontoFilterId", filterId == 0 ? null : filterId)));
        g.MapPost("/SetKontenFuerFirma/", async (HttpRequest r) =>
        {
            if (store.Bearer(r) is null) return Store.Unauthorized();
            if (await Store.ReadBody(r) is not JsonArray liste) return Results.Text("Liste erwartet", statusCode: 400);
            return store.Change(_ => { foreach (var k in liste.OfType<JsonObject>()) Crud.Upsert(store, "Konten", (JsonObject)k.DeepClone()); return Results.Ok(); });
        });
        g.MapPost("/SetNeuesKonto/", (HttpRequest r) => Crud.Anlegen(store, r, true, "Konten", Antwort.Id));
        g.MapGet("/GetKontoById/{id:long}", (long id, HttpRequest r) => Crud.Eins(store, r, true, "Konten", Crud.F("Id", id)));
        g.MapPost("/UpdateKonto", (HttpRequest r) => Crud.Aendern(store, r, true, "Konten"));
        // ?kontoId&auchUnterkonten: with True also the accounts whose UnterkontoId points to it
        g.MapDelete("/RemoveKonto", (HttpRequest r) =>
        {
            var id = r.Query["kontoId"].ToString();
            if (Crud.Auth(store, r, true) is IResult a) return a;
            if (bool.TryParse(r.Query["auchUnterkonten"], out var mit) && mit)
                store.Change(_ => { foreach (var u in Crud.Alle(store, "Konten").Where(k => Store.SameNumber(Store.Str(k, "UnterkontoId"), id)).ToList()) store.Arr("Konten").Remove(u); return 0; });
            return Crud.Loeschen(store, r, true, "Konten", Crud.F("Id", id is { Length: > 0 } ? id : "-"));
        });
        g.MapPost("/AddKontoZuweisung", (HttpRequest r) => Crud.Anlegen(store, r, true, "KontenZuweisungen"));
        g.MapPost("/UpdateKontoZuweisung", (HttpRequest r) => Crud.Aendern(store, r, true, "KontenZuweisungen"));
        g.MapDelete("/DeleteKontoZuweisung", (HttpRequest r) => Crud.Loeschen(store, r, true, "KontenZuweisungen", Crud.F("Id", r.Query["zuweisungsId"].ToString() is { Length: > 0 } z ? z : "-")));
        g.MapPost("/CreateKontenEigenschaft", (HttpRequest r) => Crud.Anlegen(store, r, true, "KontenEigenschaften", Antwort.Id));
        g.MapGet("/GetKontenEigenschaftById", (HttpRequest r) => Crud.Eins(store, r, true, "KontenEigenschaften", Crud.F("Id", r.Query["eigenschaftId"].ToString() is { Length: > 0 } e ? e : "-")));
        g.MapPost("/UpdateKontenEigenschaft", (HttpRequest r) => Crud.Aendern(store, r, true, "KontenEigenschaften"));
        g.MapDelete("/DeleteKontenEigenschaft", (HttpRequest r) => Crud.Loeschen(store, r, true, "KontenEigenschaften", Crud.F("Id", r.Query["eigenschaftId"].ToString() is { Length: > 0 } e ? e : "-")));
    }
}
