// Stand-in for the Ralvitix API server: controller "Preislisten" (price lists, standard list per kind, assignment to a firm).
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Preislisten
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Preislisten");
        string Q(HttpRequest r, string n) => r.Query[n].ToString();

        // Preisliste {Id, Name, Beschreibung, PreislistenZeilen[{Anzahl, Preis}], UeberhangSchrittgroesse, UeberhangPreis, PreisProImport, PreisProBeleg}; auth: Bearer
        g.MapGet("/GetPreisliste", (HttpRequest r) => Eins(store, r, true, "Preislisten", F("Id", Q(r, "id") is { Length: > 0 } id ? id : "-")));
        g.MapGet("/GetAllePreislisten", (HttpRequest r) => Liste(store, r, true, "Preislisten"));
        g.MapPost("/UpdatePreisliste", (HttpRequest r) => Aendern(store, r, true, "Preislisten"));
        g.MapPost("/AddPreisliste", (HttpRequest r) => Anlegen(store, r, true, "Preislisten", Antwort.Id));
        // -> text true (deleted, with its standard/firm assignments) / false (unknown)
        g.MapDelete("/DeletePreisliste", (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            var id = Q(r, "id");
            return Text(store.Change(_ =>
            {
                var weg = Alle(store, "Preislisten").FirstOrDefault(p => Store.SameNumber(Store.Str(p, "Id"), id));
                if (weg is null) return "false";
                store.Arr("Preislisten").Remove(weg);
                foreach (var name in new[] { "PreislistenStandards", "Preislisten_Firmen" })
                    foreach (var z in Alle(store, name).Where(z => Store.SameNumber(Store.Str(z, "PreislistenId"), id)).ToList()) store.Arr(name).Remove(z);
                return "true";
            }));
        });

        // standard list per PreislistenArt -> text long (404 if none); generic auth
        g.MapGet("/GetStandardPreisliste", (HttpRequest r) => Zuordnung(store, r, "PreislistenStandards", F("PreislistenArtId", Q(r, "preislistenArtId"))));
        // -> json {"<PreislistenArtId>": Preisliste, ...}
        g.MapGet("/GetAlleStandardPreislisten", (HttpRequest r) => Auth(store, r, true) ?? Store.Json(store.Read(_ =>
        {
            var d = new JsonObject();
            foreach (var st in Alle(store, "PreislistenStandards"))
                if (Alle(store, "Preislisten").FirstOrDefault(p => Store.Long(p, "Id") == Store.Long(st, "PreislistenId")) is JsonObject p)
                    d[Store.Str(st, "PreislistenArtId")!] = p.DeepClone();
            return d;
        })));
        g.MapPost("/SetStandardPreisliste", (HttpRequest r) => Setzen(store, r, "PreislistenStandards", Q(r, "id"), F("PreislistenArtId", Q(r, "preislistenArtId"))));

        // firm's list per PreislistenArt -> text long (404 if none: caller falls back to the standard list)
        g.MapGet("/GetPreislistenZuordnung", (HttpRequest r) => Zuordnung(store, r, "Preislisten_Firmen", F("FirmenId", Q(r, "firmenId")), F("PreislistenArtId", Q(r, "preislistenArtId"))));
        g.MapPost("/SetPreislistenZuordnung", (HttpRequest r) => Setzen(store, r, "Preislisten_Firmen", Q(r, "preislistenId"), F("FirmenId", Q(r, "firmenId")), F("PreislistenArtId", Q(r, "preislistenArtId"))));
        g.MapDelete("/DeletePreislistenZuordnung", (HttpRequest r) => Loeschen(store, r, true, "Preislisten_Firmen", F("FirmenId", Q(r, "firmenId")), F("PreislistenArtId", Q(r, "preislistenArtId"))));
    }

    private static IResult Zuordnung(Store store, HttpRequest r, string name, params (string Feld, object? Wert)[] filter)
    {
        if (Auth(store, r, true) is IResult a) return a;
        if (filter.Any(f => string.IsNullOrEmpty(f.Wert as string))) return Results.Text("Parameter fehlen", statusCode: 400);
        var z = store.Read(_ => Alle(store, name).FirstOrDefault(o => Passt(o, filter)));
        return z is null ? NichtGefunden(name, filter) : Zahl(Store.Long(z, "PreislistenId"));
    }

    private static IResult Setzen(Store store, HttpRequest r, string name, string preislistenId, params (string Feld, object? Wert)[] filter)
    {
        if (Auth(store, r, true) is IResult a) return a;
        if (filter.Any(f => string.IsNullOrEmpty(f.Wert as string))) return Results.Text("Parameter fehlen", statusCode: 400);
        return store.Change(_ =>
        {
            if (!Alle(store, "Preislisten").Any(p => Store.SameNumber(Store.Str(p, "Id"), preislistenId))) return NichtGefunden("Preislisten", new[] { F("Id", preislistenId) });
            var o = new JsonObject { ["PreislistenId"] = long.Parse(preislistenId) };
            foreach (var f in filter) o[f.Feld] = long.Parse((string)f.Wert!);
            Upsert(store, name, o, filter.Select(f => f.Feld).ToArray());
            return Results.Ok();
        });
    }
}
