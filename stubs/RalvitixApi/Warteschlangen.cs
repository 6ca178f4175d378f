// Stand-in for the Ralvitix API server: controller "Warteschlangen" (queue entries of fetched import files and their receipts).
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Warteschlangen
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Warteschlangen");
        // body WarteschlangenEintrag {FirmenId, KundenId, ParserId, DateiName, HashWert, …} -> new Id; a file with the same hash for the same client is refused (409)
        g.MapPost("/AddApiWarteschlange", async (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            if (await Store.ReadBody(r) is not JsonObject e) return Results.Text("JSON-Objekt erwartet", statusCode: 400);
            return store.Change(_ =>
            {
                if (Alle(store, "Warteschlange").Any(x => Store.Str(x, "HashWert") == Store.Str(e, "HashWert") && Store.Long(x, "KundenId") == Store.Long(e, "KundenId")))
                    return Results.Text("Datei bereits registriert", statusCode: 409);
                var id = Store.NextId(store.Arr("Warteschlange"));
                e["Id"] = id; e["EingangDatum"] = Store.Now(); e["Eingang"] = true;
                store.Arr("Warteschlange").Add(e);
                return Zahl(id);
            });
        });
        // body WarteschlangenBelege {WarteschlangenId, DateiName, DateiNameOriginal, HashWert, BelegNummer}; 404 for an unknown queue entry
        g.MapPost("/RegisterBeleg", async (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            if (await Store.ReadBody(r) is not JsonObject b) return Results.Text("JSON-Objekt erwartet", statusCode: 400);
            return store.Change(_ =>
            {
                if (!Alle(store, "Warteschlange").Any(x => Store.Long(x, "Id") == Store.Long(b, "WarteschlangenId")))
                    return Results.Text("Warteschlangen-Eintrag unbekannt", statusCode: 404);
                store.Arr("WarteschlangeBelege").Add(b);
                return Results.Ok();
            });
        });
        // read-back: entries of a client with their receipts
        g.MapGet("/GetWarteschlangen/{kundenId:long}", (long kundenId, HttpRequest r) => Auth(store, r, true) ?? Store.Json(store.Read(_ =>
            new JsonArray(Alle(store, "Warteschlange").Where(x => Store.Long(x, "KundenId") == kundenId).Select(x =>
            {
                var c = (JsonObject)x.DeepClone();
                c["Belege"] = new JsonArray(Alle(store, "WarteschlangeBelege").Where(b => Store.Long(b, "WarteschlangenId") == Store.Long(x, "Id")).Select(b => (JsonNode)b.DeepClone()).ToArray());
                return (JsonNode)c;
            }).ToArray()))));
        // OAuth refresh on the server side ("mollie", "shopify"): without a stored refresh token there is nothing to renew
        app.MapPost("/Parser/OAuthTokenErneuern/{anbieter}/{kundenId:long}", (string anbieter, long kundenId, HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            var konfig = store.Read(_ => Alle(store, "Parser_Firmen").FirstOrDefault(z => Store.Long(z, "FirmenKundenId") == kundenId && (Store.Str(z, "Wert") ?? "").Contains(anbieter, StringComparison.OrdinalIgnoreCase)));
            if (konfig is null) return Results.Text("keine Anbindung", statusCode: 404);
            bool hatRefresh = (JsonNode.Parse(Store.Str(konfig, "Wert") ?? "{}") as JsonObject)?["refreshToken"] is not null;
            return Store.Json(new JsonObject { ["erneuert"] = false, ["status"] = hatRefresh ? "refresh-fehlgeschlagen" : "kein-refresh-token" });
        });
    }
}
