// Stand-in for the Ralvitix API server: controller "Adressarten" (document types = AdressArten: Id, Name, Kuerzel, KuerzelRechnung).
namespace RalvitixApi.Stub;

public static class Adressarten
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/Adressarten/GetAlleAdressArten/", (HttpRequest r) => Crud.Liste(store, r, true, "AdressArten"));
    }
}
