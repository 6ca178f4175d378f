// Stand-in for the Ralvitix API server: controller "FirmenKunden" (client companies of a firm).
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

public static class FirmenKunden
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/FirmenKunden");

        // -> json FirmenKundenApiReturn of the token's firm, 404 if unknown; auth: Bearer
        g.MapGet("/GetFirmenKundenMitKundenNummer/{kundenNummer}", (string kundenNummer, HttpRequest req) =>
        {
            if (store.Bearer(req) is not long firmenId) return Store.Unauthorized();
            var k = store.Read(_ => Find(store, firmenId, kundenNummer)?.DeepClone());
            return k is null ? Results.Text($"Kunde {kundenNummer} nicht gefunden", statusCode: 404) : Store.Json(k);
        });

        // read-back (client FirmenKunden.GetAlleFirmenKundenAsync) -> json List<FirmenKundenApiReturn>; auth: Bearer
        g.MapGet("/GetFirmenKundenMitFirmenId/{firmenId:long}", (long firmenId, HttpRequest req) =>
        {
            if (store.Bearer(req) is null) return Store.Unauthorized();
            return Store.Json(store.Read(_ => new JsonArray(store.Arr("FirmenKunden").OfType<JsonObject>()
                .Where(k => Store.Long(k, "FirmenId") == firmenId).Select(k => k.DeepClone()).ToArray())));
        });
    }

    public static JsonObject? Find(Store store, long firmenId, string? kundenNummer)
        => store.Arr("FirmenKunden").OfType<JsonObject>().FirstOrDefault(k =>
            Store.Long(k, "FirmenId") == firmenId && Store.SameNumber(Store.Str(k, "KundenNummer"), kundenNummer));
}
