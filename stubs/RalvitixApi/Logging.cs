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

        g.MapGet("/GetLoggingThemen", (HttpRequest r) => Crud.Liste(store, r, true, "LoggingsThemen"));
        g.MapGet("/GetAnwendungen", (HttpRequest r) => Crud.Auth(store, r, true) ?? Store.Json(store.Read(_ => new JsonArray(Crud.Alle(store, "Loggings")
            .Select(l => Store.Str(l, "Anwendung")).Where(a => !string.IsNullOrEmpty(a)).Distinct().Order().Select(a => (JsonNode)JsonValue.Create(a)!).ToArray()))));
        // ?startTime&endTime (invariant)&firmenId&themaId&appName&pageSize&pageNumber -> PagedResult {Items, TotalItemCount, PageNumber, PageSize}, newest first
        g.MapGet("/GetLoggingsGefiltert", (HttpRequest r) =>
        {
            if (Crud.Auth(store, r, true) is IResult a) return a;
            var q = r.Query;
            DateTime von = Store.TryDate(q["startTime"], out var v) ? v : DateTime.MinValue, bis = Store.TryDate(q["endTime"], out var b) ? b : DateTime.MaxValue;
            int groesse = int.TryParse(q["pageSize"], out var ps) && ps > 0 ? ps : 50, seite = int.TryParse(q["pageNumber"], out var pn) && pn > 0 ? pn : 1;
            var filter = new[] { Crud.F("FirmenId", q["firmenId"].ToString()), Crud.F("LoggingsThemenId", q["themaId"].ToString()), Crud.F("Anwendung", q["appName"].ToString()) };
            return store.Read(_ =>
            {
                var treffer = Crud.Alle(store, "Loggings").Where(l => Crud.Passt(l, filter) && Store.TryDate(Store.Str(l, "Datum"), out var d) && d >= von && d <= bis)
                    .OrderByDescending(l => Store.Str(l, "Datum")).ThenByDescending(l => Store.Long(l, "Id")).ToList();
                return Store.Json(new JsonObject
                {
                    ["Items"] = new JsonArray(treffer.Skip((seite - 1) * groesse).Take(groesse).Select(l => l.DeepClone()).ToArray()),
                    ["TotalItemCount"] = treffer.Count, ["PageNumber"] = seite, ["PageSize"] = groesse,
                });
            });
        });
        g.MapDelete("/DeleteAlles", (HttpRequest r) => Crud.Auth(store, r, true) ?? store.Change(_ => { store.Arr("Loggings").Clear(); return Results.Ok(); }));
        g.MapDelete("/DeleteLoggingEintrag/{id:long}", (long id, HttpRequest r) => Crud.Loeschen(store, r, true, "Loggings", Crud.F("Id", id)));
    }
}
