// Stand-in for the Ralvitix API server: controller "Logging" (log entries).
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

public static class Logging
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Logging");

        // body Logging {Anwender, Anwendung, Datum, FirmenId, LoggingsThemenId, Text} -> status; stored raw + Id; auth: none
        g.MapPost("/SetLogging", async (HttpRequest req) =>
        {
            if (await Store.ReadBody(req) is not JsonObject eintrag) return Results.Text("Logging-Eintrag (JSON) erwartet", statusCode: 400);
            store.Change(_ =>
            {
                var liste = store.Arr("Loggings");
                eintrag["Id"] = Store.NextId(liste);
                if (eintrag["Datum"] is null) eintrag["Datum"] = Store.Now();
                liste.Add(eintrag);
                return 0;
            });
            return Results.Ok();
        });

        // read-back (client Logging.GetLoggings) -> json list of the stored entries; auth: Bearer
        g.MapGet("/GetLoggings", (HttpRequest req) =>
            store.Bearer(req) is null ? Store.Unauthorized() : Store.Json(store.Read(_ => store.Arr("Loggings").DeepClone())));
    }
}
