// Stand-in for the Ralvitix API server: controller "Betriebssysteme" (operating systems list).
namespace RalvitixApi.Stub;

public static class Betriebssysteme
{
    public static void Map(WebApplication app, Store store)
        => app.MapGet("/Betriebssysteme/GetAlleBetriebssysteme", (HttpRequest r) => Crud.Liste(store, r, false, "Betriebssysteme"));
}
