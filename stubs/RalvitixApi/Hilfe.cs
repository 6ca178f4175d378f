// Stand-in for the Ralvitix API server: controller "Hilfe" (help texts per topic and country; converter documentation).
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Hilfe
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Hilfe");
        g.MapGet("/GetAlleHilfeSchluessel", (HttpRequest r) => Liste(store, r, false, "Hilfe"));
        g.MapGet("/GetHilfeSchluessel/{id:long}", (long id, HttpRequest r) => Eins(store, r, false, "Hilfe", F("Id", id)));
        g.MapGet("/GetHilfeSchluesselMitSchluessel/{thema}", (string thema, HttpRequest r) => Liste(store, r, false, "Hilfe", F("Thema", thema)));
        // -> raw text of the topic in the country with that ISO code (Laender), 404 if none
        g.MapGet("/GetHilfeText/{iso}/{schluessel}/", (string iso, string schluessel) =>
        {
            var text = store.Read(_ =>
            {
                var landId = Store.Long(Alle(store, "Laender").FirstOrDefault(l => string.Equals(Store.Str(l, "IsoCode2"), iso, StringComparison.OrdinalIgnoreCase)), "Id");
                return Store.Str(Alle(store, "Hilfe").FirstOrDefault(h => Store.Str(h, "Thema") == schluessel && Store.Long(h, "LaenderId") == landId), "Text");
            });
            return text is null ? Results.Text($"Kein Hilfetext '{schluessel}' ({iso})", statusCode: 404) : Text(text);
        });
        g.MapGet("/GetParserDokumentation/{parserId:long}", (long parserId, HttpRequest r) => Eins(store, r, true, "ParserDokumentation", F("ParserId", parserId)));
        g.MapPost("/SetNewHilfeText", (HttpRequest r) => Anlegen(store, r, true, "Hilfe"));
    }
}
