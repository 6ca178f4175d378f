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
                .Select(Rueckgabe).ToArray())));
        });

        // body ZaehlerDatenAbfrage (fields used when present: DatumVon, DatumBis, ZaehlerThemenId, Abgerechnet) -> json List<ZaehlerDatenReturn>; auth: Bearer
        g.MapPost("/GetZaehlerDaten/{firmenId:long}", async (long firmenId, HttpRequest req) =>
        {
            if (store.Bearer(req) is null) return Store.Unauthorized();
            var a = await Store.ReadBody(req);
            DateTime von = Store.TryDate(Store.Str(a, "DatumVon"), out var v) ? v : DateTime.MinValue;
            DateTime bis = Store.TryDate(Store.Str(a, "DatumBis"), out var b) ? b : DateTime.MaxValue;
            var filter = new[] { Crud.F("FirmenId", firmenId), Crud.F("ZaehlerThemenId", Store.Str(a, "ZaehlerThemenId")), Crud.F("Abgerechnet", Store.Str(a, "Abgerechnet")) };
            return Store.Json(store.Read(_ => new JsonArray(Crud.Alle(store, "Zaehler").Where(z => Crud.Passt(z, filter))
                .Where(z => Store.TryDate(Store.Str(z, "Datum"), out var d) && d >= von && d <= bis).Select(Rueckgabe).ToArray())));
        });

        // body ZaehlerDatenReturn {Id, AnzahlImporte, AnzahlBelege, Abgerechnet} -> status; marks/changes the stored counter; auth: Bearer
        g.MapPost("/SetZaehlerDaten/", async (HttpRequest req) =>
        {
            if (store.Bearer(req) is null) return Store.Unauthorized();
            var neu = await Store.ReadBody(req) as JsonObject;
            return store.Change(_ =>
            {
                if (Crud.Alle(store, "Zaehler").FirstOrDefault(z => Store.Long(z, "Id") == Store.Long(neu, "Id")) is not JsonObject z)
                    return Results.Text($"Zaehler {Store.Long(neu, "Id")} nicht gefunden", statusCode: 404);
                foreach (var f in new[] { "AnzahlImporte", "AnzahlBelege" }) if (neu![f] is JsonNode n) z[f] = n.DeepClone();
                if (bool.TryParse(Store.Str(neu, "Abgerechnet"), out var ab))
                {
                    z["AbgerechnetDatum"] = ab ? Store.Str(z, "AbgerechnetDatum") ?? Store.Now() : null;
                    z["Abgerechnet"] = ab;
                }
                return Results.Ok();
            });
        });

        // counts: ?jahr&monat&tag&firmenId&zaehlerThemenId&abgerechnet (each optional) -> text int; auth: Bearer
        g.MapGet("/GetZaehlerAnzahlImporte", (HttpRequest req) => Anzahl(store, req, "AnzahlImporte"));
        g.MapGet("/GetZaehlerAnzahlBelege", (HttpRequest req) => Anzahl(store, req, "AnzahlBelege"));

        // imports of one customer of the firm with that number -> text int; auth: Bearer
        g.MapGet("/GetImportGesamtZaehlerFuerKunde/{firmenNummer}/{kundenNummer}", (string firmenNummer, string kundenNummer, HttpRequest req) =>
        {
            if (store.Bearer(req) is null) return Store.Unauthorized();
            return Crud.Zahl(store.Read(_ =>
            {
                var firmenId = Store.Long(Crud.Alle(store, "Firmen").FirstOrDefault(f => Store.SameNumber(Store.Str(f, "FirmenNummer"), firmenNummer)), "Id");
                return Crud.Alle(store, "Zaehler").Where(z => Store.Long(z, "FirmenId") == firmenId && Store.SameNumber(Store.Str(z, "FirmenKundenNummer"), kundenNummer))
                    .Sum(z => Store.Long(z, "AnzahlImporte"));
            }));
        });

        // per converter ("Parser") of the firm: sums of the counters -> json List<ParserAbrechnungsDaten>; auth: Bearer
        g.MapGet("/GetParserZaehlerKostenUebersichten/{firmenId:long}", (long firmenId, HttpRequest req) =>
        {
            if (store.Bearer(req) is null) return Store.Unauthorized();
            return Store.Json(store.Read(_ => new JsonArray(Crud.Alle(store, "Zaehler").Where(z => Store.Long(z, "FirmenId") == firmenId)
                .GroupBy(z => Store.Str(z, "Parser") ?? "")
                .Select(gr => (JsonNode)new JsonObject
                {
                    ["Parser"] = gr.Key, ["AnzahlImporte"] = gr.Sum(z => Store.Long(z, "AnzahlImporte")), ["AnzahlBelege"] = gr.Sum(z => Store.Long(z, "AnzahlBelege")),
                }).ToArray())));
        });

        // counter topics (ZaehlerThemen) and their assignment to firms (ZaehlerThemen_Firmen)
        g.MapGet("/GetStatistikZaehlerThemen/", (HttpRequest req) => Crud.Liste(store, req, false, "ZaehlerThemen"));
        g.MapGet("/GetZaehlerThemen", (HttpRequest req) => Crud.Liste(store, req, true, "ZaehlerThemen"));
        g.MapPost("/CreateOrUpdateZaehlerThemen", (HttpRequest req) => Crud.Speichern(store, req, true, "ZaehlerThemen"));
        g.MapDelete("/DeleteZaehlerThemen/{id:long}", (long id, HttpRequest req) => Crud.Loeschen(store, req, true, "ZaehlerThemen", Crud.F("Id", id)));
        g.MapGet("/GetZaehlerThemenFirmen", (HttpRequest req) => Crud.Liste(store, req, true, "ZaehlerThemen_Firmen",
            Crud.F("Id", req.Query["id"].ToString()), Crud.F("ZaehlerThemenId", req.Query["zaehlerThemenId"].ToString()), Crud.F("FirmenId", req.Query["firmenId"].ToString())));
        g.MapPost("/CreateOrUpdateZaehlerThemenFirmen", (HttpRequest req) => Crud.Speichern(store, req, true, "ZaehlerThemen_Firmen"));
        g.MapDelete("/DeleteZaehlerThemenFirmen/{id:long}", (long id, HttpRequest req) => Crud.Loeschen(store, req, true, "ZaehlerThemen_Firmen", Crud.F("Id", id)));
    }

    /// <summary>Stored counter as ZaehlerDatenReturn (+ the stored fields).</summary>
    private static JsonNode Rueckgabe(JsonObject z)
    {
        var r = (JsonObject)z.DeepClone();
        r["KundenNummer"] = Store.Str(z, "FirmenKundenNummer") ?? "";
        r["Kurzbezeichnung"] = Store.Str(z, "FirmenKundenName") ?? "";
        return r;
    }

    private static IResult Anzahl(Store store, HttpRequest req, string feld)
    {
        if (store.Bearer(req) is null) return Store.Unauthorized();
        var q = req.Query;
        int? Teil(string n) => int.TryParse(q[n], out var i) ? i : null;
        var filter = new[] { Crud.F("FirmenId", q["firmenId"].ToString()), Crud.F("ZaehlerThemenId", q["zaehlerThemenId"].ToString()), Crud.F("Abgerechnet", q["abgerechnet"].ToString()) };
        return Crud.Zahl(store.Read(_ => Crud.Alle(store, "Zaehler").Where(z => Crud.Passt(z, filter)).Where(z =>
            Store.TryDate(Store.Str(z, "Datum"), out var d) && (Teil("jahr") ?? d.Year) == d.Year && (Teil("monat") ?? d.Month) == d.Month && (Teil("tag") ?? d.Day) == d.Day)
            .Sum(z => Store.Long(z, feld))));
    }
}
