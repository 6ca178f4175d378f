// Stand-in for the Ralvitix API server: controller "Nummernkreise" (invoice numbers yyyy + AA + nnnnnn per year and document type).
using System.Globalization;
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Nummernkreise
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Nummernkreise");

        // ?adressArtId[&jahr] -> json string; the smallest released number first, else Stand+1 (reserved); generic auth
        g.MapGet("/GetRechnungsnummer/", (HttpRequest r) => Naechste(store, r, reservieren: true));
        // same, without reserving
        g.MapGet("/PeekRechnungsnummer/", (HttpRequest r) => Naechste(store, r, reservieren: false));

        // ?rechnungsnummer -> status; a number given out before comes back into the pool (NummernkreiseRueckgaben)
        g.MapPost("/RechnungsnummerFreigeben/", (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            string nr = r.Query["rechnungsnummer"].ToString();
            if (nr.Length < 7 || !int.TryParse(nr[..4], out var jahr) || !long.TryParse(nr[4..6], out var art) || !long.TryParse(nr[6..], out var lfd))
                return Results.Text($"Rechnungsnummer '{nr}' ungültig", statusCode: 400);
            return store.Change(_ =>
            {
                var kreis = Kreis(store, jahr, art);
                if (kreis is null || lfd < 1 || lfd > Store.Long(kreis, "Stand")) return Results.Text($"Rechnungsnummer '{nr}' wurde nicht vergeben", statusCode: 404);
                var filter = new[] { F("Jahr", jahr), F("AdressArtId", art), F("LaufendeNummer", lfd) };
                if (Alle(store, "NummernkreiseRueckgaben").Any(x => Passt(x, filter))) return Results.Text($"Rechnungsnummer '{nr}' ist schon freigegeben", statusCode: 409);
                store.Arr("NummernkreiseRueckgaben").Add(new JsonObject { ["Jahr"] = jahr, ["AdressArtId"] = art, ["LaufendeNummer"] = lfd, ["Datum"] = Store.Now() });
                return Results.Ok();
            });
        });
    }

    private static JsonObject? Kreis(Store store, int jahr, long art)
        => Alle(store, "Nummernkreise").FirstOrDefault(k => Store.Long(k, "Jahr") == jahr && Store.Long(k, "AdressArtId") == art);

    private static IResult Naechste(Store store, HttpRequest r, bool reservieren)
    {
        if (Auth(store, r, true) is IResult a) return a;
        if (!long.TryParse(r.Query["adressArtId"], out var art) || art < 0 || art > 99) return Results.Text("adressArtId fehlt oder ungültig", statusCode: 400);
        int jahr = int.TryParse(r.Query["jahr"], out var j) ? j : DateTime.Now.Year;
        return store.Change(_ =>
        {
            var arten = Alle(store, "AdressArten").ToList();
            if (arten.Count > 0 && !arten.Any(x => Store.Long(x, "Id") == art)) return Results.Text($"AdressArt {art} unbekannt", statusCode: 404);
            var rueck = Alle(store, "NummernkreiseRueckgaben").Where(x => Store.Long(x, "Jahr") == jahr && Store.Long(x, "AdressArtId") == art)
                .OrderBy(x => Store.Long(x, "LaufendeNummer")).FirstOrDefault();
            var kreis = Kreis(store, jahr, art);
            long lfd = rueck is not null ? Store.Long(rueck, "LaufendeNummer") : Store.Long(kreis, "Stand") + 1;
            if (reservieren)
            {
                if (rueck is not null) store.Arr("NummernkreiseRueckgaben").Remove(rueck);
                else if (kreis is null) store.Arr("Nummernkreise").Add(new JsonObject { ["Id"] = Store.NextId(store.Arr("Nummernkreise")), ["Jahr"] = jahr, ["AdressArtId"] = art, ["Stand"] = lfd });
                else kreis["Stand"] = lfd;
            }
            return Store.Json(JsonValue.Create(string.Format(CultureInfo.InvariantCulture, "{0:0000}{1:00}{2:000000}", jahr, art, lfd)));
        });
    }
}
