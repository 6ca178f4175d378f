// Stand-in for the Ralvitix API server: controller "Statistik" (usage counters = Zaehler).
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

public static class Statistik
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Statistik");

        // body Zaehler {AnzahlBelege, AnzahlImporte, FirmenId, FirmenKundenName, FirmenKundenNummer, Parser, Quelle, ZaehlerThemenId}
        // -> status; stored raw + Id, FirmenKundenId, Datum=now, Abgerechnet=false; auth: none
        g.MapPost("/SetStatistikZaehler/", async (HttpRequest req) =>
        {
            if (await Store.ReadBody(req) is not JsonObject z) return Results.Text("Zaehler (JSON) erwartet", statusCode: 400);
            store.Change(_ =>
            {
                var liste = store.Arr("Zaehler");
                z["Id"] = Store.NextId(liste);
                var kunde = FirmenKunden.Find(store, Store.Long(z, "FirmenId"), Store.Str(z, "FirmenKundenNummer"));
                z["FirmenKundenId"] = Store.Long(kunde, "Id");
                z["Datum"] = Store.Now();
                z["Abgerechnet"] = false;
                z["AbgerechnetDatum"] = null;
                liste.Add(z);
                return 0;
            });
            return Results.Ok();
        });

        // read-back (client Statistik.GetZaehlerDatenZeitspanne): ?anfangsDatum&endDatum (InvariantCulture)
        // [&firmenId][&zaehlerThemaId][&abgerechnet] -> json List<ZaehlerDatenReturn> (+ the stored fields); auth: Bearer
        g.MapGet("/GetZaehlerDatenZeitspanne", (HttpRequest req) =>
        {
            if (store.Bearer(req) is null) return Store.Unauthorized();
            var q = req.Query;
            DateTime von = Store.TryDate(q["anfangsDatum"], out var a) ? a : DateTime.MinValue;
            DateTime bis = Store.TryDate(q["endDatum"], out var e) ? e : DateTime.MaxValue;
            bool Passt(JsonObject z, string feld, string param) => string.IsNullOrEmpty(q[param]) || Store.Str(z, feld) == q[param].ToString()
                || (bool.TryParse(q[param], out var b) && bool.TryParse(Store.Str(z, feld), out var zb) && b == zb);
            return Store.Json(store.Read(_ => new JsonArray(store.Arr("Zaehler").OfType<JsonObject>()
                .Where(z => Store.TryDate(Store.Str(z, "Datum"), out var d) && d >= von && d <= bis)
                .Where(z => Passt(z, "FirmenId", "firmenId") && Passt(z, "ZaehlerThemenId", "zaehlerThemaId") && Passt(z, "Abgerechnet", "abgerechnet"))
                .Select(z =>
                {
                    var r = (JsonObject)z.DeepClone();
                    r["KundenNummer"] = Store.Str(z, "FirmenKundenNummer") ?? "";
                    r["Kurzbezeichnung"] = Store.Str(z, "FirmenKundenName") ?? "";
                    return (JsonNode)r;
                }).ToArray())));
        });
    }
}
