// Stand-in for the Ralvitix API server: controller "Branchen" (trades).
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Branchen
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/Branchen/GetAlleBranchen", (HttpRequest r) => Liste(store, r, false, "Branchen"));
        app.MapPost("/Branchen/SetNeueBranche", (HttpRequest r) => Anlegen(store, r, true, "Branchen"));
    }
}
