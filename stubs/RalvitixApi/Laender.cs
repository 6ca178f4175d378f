// Stand-in for the Ralvitix API server: controller "Laender" (countries with EU flag and VAT rates).
namespace RalvitixApi.Stub;

public static class Laender
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Laender");
        // -> json List<Land> {Id, LaenderName, IsoCode2, EuLand, LaenderSteuersaetze[{DatumVon, DatumBis, Voll, Halb1}]}; auth: none
        g.MapGet("/GetAlleLaender", (HttpRequest r) => Crud.Liste(store, r, false, "Laender"));
        g.MapGet("/GetLand/{id:long}", (long id, HttpRequest r) => Crud.Eins(store, r, false, "Laender", Crud.F("Id", id)));
        g.MapGet("/GetLandMitIso/{iso}", (string iso, HttpRequest r) => Crud.Eins(store, r, false, "Laender", Crud.F("IsoCode2", iso)));

        // ---- controller "LaenderSteuern": rates live in Laender[].LaenderSteuersaetze ----
        g.MapPut("/UpdateLand", (HttpRequest r) => Crud.Aendern(store, r, true, "Laender"));
        // -> json List<KeyValuePair<long,string>> {Key: Id, Value: LaenderName}
        g.MapGet("/GetAlleLaenderKurz/{nurEu:bool}", (bool nurEu) => Store.Json(store.Read(_ => new System.Text.Json.Nodes.JsonArray(Crud.Alle(store, "Laender")
            .Where(l => !nurEu || Store.Str(l, "EuLand") == "true")
            .Select(l => (System.Text.Json.Nodes.JsonNode)new System.Text.Json.Nodes.JsonObject { ["Key"] = Store.Long(l, "Id"), ["Value"] = Store.Str(l, "LaenderName") }).ToArray()))));
        app.MapDelete("/LaenderSteuern/DeleteSteuernFuerLand/{landId:long}", (long landId, HttpRequest r) => Crud.Auth(store, r, true) ?? store.Change(_ =>
        {
            if (Crud.Alle(store, "Laender").FirstOrDefault(l => Store.Long(l, "Id") == landId) is not System.Text.Json.Nodes.JsonObject land) return Results.Text($"Land {landId} nicht gefunden", statusCode: 404);
            land["LaenderSteuersaetze"] = new System.Text.Json.Nodes.JsonArray();
            return Results.Ok();
        }));
        // json LandSteuer {Id?, LaenderId, DatumVon, DatumBis, Voll, Halb1} -> json long Id (changes the rate with that Id, else adds it)
        app.MapPost("/LaenderSteuern/SetSteuerFuerLand", async (HttpRequest r) =>
        {
            if (Crud.Auth(store, r, true) is IResult a) return a;
            if (await Store.ReadBody(r) is not System.Text.Json.Nodes.JsonObject st) return Results.Text("LandSteuer erwartet", statusCode: 400);
            return store.Change(_ =>
            {
                if (Crud.Alle(store, "Laender").FirstOrDefault(l => Store.Long(l, "Id") == Store.Long(st, "LaenderId")) is not System.Text.Json.Nodes.JsonObject land)
                    return Results.Text($"Land {Store.Long(st, "LaenderId")} nicht gefunden", statusCode: 404);
                var saetze = land["LaenderSteuersaetze"] as System.Text.Json.Nodes.JsonArray ?? (System.Text.Json.Nodes.JsonArray)(land["LaenderSteuersaetze"] = new System.Text.Json.Nodes.JsonArray())!;
                long id = Store.Long(st, "Id");
                if (saetze.OfType<System.Text.Json.Nodes.JsonObject>().FirstOrDefault(x => id > 0 && Store.Long(x, "Id") == id) is System.Text.Json.Nodes.JsonObject alt) Crud.Mischen(alt, st);
                else
                {
                    st["Id"] = id = Crud.Alle(store, "Laender").SelectMany(l => (l["LaenderSteuersaetze"] as System.Text.Json.Nodes.JsonArray ?? new()).OfType<System.Text.Json.Nodes.JsonObject>())
                        .Select(x => Store.Long(x, "Id")).DefaultIfEmpty(0).Max() + 1;
                    saetze.Add(st);
                }
                return Crud.Zahl(id);
            });
        });
    }
}
