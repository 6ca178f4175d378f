// Stand-in for the Ralvitix API server: controller "Dateiarten" (file kinds and endings).
namespace RalvitixApi.Stub;

public static class Dateiarten
{
    public static void Map(WebApplication app, Store store)
        => app.MapGet("/Dateiarten/GetAlleDateiEndungen", (HttpRequest r) => Crud.Liste(store, r, true, "DateiArten"));
}
