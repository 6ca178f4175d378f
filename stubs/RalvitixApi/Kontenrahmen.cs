// Stand-in for the Ralvitix API server: controller "Kontenrahmen" (charts of accounts SKR03/SKR04: Id, Name).
namespace RalvitixApi.Stub;

public static class Kontenrahmen
{
    public static void Map(WebApplication app, Store store)
    {
        // -> json List<Kontenrahmen>; auth: none
        app.MapGet("/Kontenrahmen/GetAlleKontenrahmen/", (HttpRequest r) => Crud.Liste(store, r, false, "Kontenrahmen"));

        app.MapPost("/Kontenrahmen/SetKontenrahmen/", (HttpRequest r) => Crud.Anlegen(store, r, true, "Kontenrahmen", Antwort.Id));
        app.MapDelete("/Kontenrahmen/RemoveKontenrahmen/{id:long}", (long id, HttpRequest r) => Crud.Loeschen(store, r, true, "Kontenrahmen", Crud.F("Id", id)));
        // also the accounts of the chart
        app.MapDelete("/Kontenrahmen/RemoveKontenrahmenKomplett/{id:long}", (long id, HttpRequest r) =>
        {
            if (Crud.Auth(store, r, true) is IResult a) return a;
            store.Change(_ => { foreach (var k in Crud.Alle(store, "Konten").Where(k => Store.Long(k, "KontenrahmenId") == id).ToList()) store.Arr("Konten").Remove(k); return 0; });
            return Crud.Loeschen(store, r, true, "Kontenrahmen", Crud.F("Id", id));
        });
        app.MapPost("/Kontenrahmen/UpdateKontenrahmen/", (HttpRequest r) => Crud.Aendern(store, r, true, "Kontenrahmen"));
    }
}
