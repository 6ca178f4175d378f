// Stand-in for the Ralvitix API server: controller "ERechnung" (invoice archive; the ZUGFeRD/XRechnung file is CII XML from ERechnungDatei).
using System.Globalization;
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class ERechnung
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/ERechnung");

        // json Rechnung -> file bytes (CII XML, ZUGFeRD 2.3 Comfort resp. XRechnung); 400 if a code (currency, country) is not usable
        g.MapPost("/CreateZugferdRechnung/", async (HttpRequest r) => await Datei(store, r, s2industries.ZUGFeRD.Profile.Comfort, "factur-x.xml"));
        g.MapPost("/CreateXRechnung/", async (HttpRequest r) => await Datei(store, r, s2industries.ZUGFeRD.Profile.XRechnung, "xrechnung.xml"));

        // ?firmenId[&abrechnungsMonat=o][&archivieren=true], json Rechnung: archives the invoice (RechnungArchiv) when asked, then the file (Comfort)
        g.MapPost("/CreateZugferdRechnungVonItAnFirma/", async (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            if (await Store.ReadBody(r) is not JsonObject rechnung) return Results.Text("Rechnung (JSON) erwartet", statusCode: 400);
            if (!long.TryParse(r.Query["firmenId"], out var firmenId)) return Results.Text("firmenId fehlt", statusCode: 400);
            if (string.Equals(r.Query["archivieren"], "true", StringComparison.OrdinalIgnoreCase))
                store.Change(_ =>
                {
                    var liste = store.Arr("RechnungArchiv");
                    decimal Summe(Func<decimal, decimal, decimal> f) => (rechnung["Rechnungspositionen"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                        .Sum(p => { var netto = Math.Round(Dez(p, "Anzahl") * Dez(p, "Nettopreis"), 2, MidpointRounding.AwayFromZero); return f(netto, Math.Round(netto * Dez(p, "Steuersatz"), 2, MidpointRounding.AwayFromZero)); });
                    liste.Add(new JsonObject
                    {
                        ["Id"] = Store.NextId(liste), ["FirmenId"] = firmenId, ["Rechnungsnummer"] = Store.Str(rechnung, "Rechnungsnummer") ?? "",
                        ["RechnungJson"] = rechnung.ToJsonString(),
                        ["AbrechnungsMonat"] = Store.TryDate(r.Query["abrechnungsMonat"], out var m) ? m.ToString("s", CultureInfo.InvariantCulture) : null,
                        ["Nettobetrag"] = Summe((n, _) => n), ["Bruttobetrag"] = Summe((n, s) => n + s), ["ErstelltAm"] = Store.Now(),
                    });
                    return 0;
                });
            return ERechnungDatei.Antwort(rechnung, s2industries.ZUGFeRD.Profile.Comfort, "factur-x.xml");
        });

        // [?firmenId] -> json List<RechnungArchivUebersicht> (without the invoice JSON)
        g.MapGet("/GetArchivUebersicht/", (HttpRequest r) => Auth(store, r, true) ?? Store.Json(store.Read(_ => new JsonArray(
            Alle(store, "RechnungArchiv").Where(x => Passt(x, new[] { F("FirmenId", r.Query["firmenId"].ToString()) }))
                .Select(x => { var o = (JsonObject)x.DeepClone(); o.Remove("RechnungJson"); return (JsonNode)o; }).ToArray()))));
        // ?id -> json Rechnung as archived
        g.MapGet("/GetArchivRechnung/", (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            var json = store.Read(_ => Store.Str(Alle(store, "RechnungArchiv").FirstOrDefault(x => Store.SameNumber(Store.Str(x, "Id"), r.Query["id"])), "RechnungJson"));
            return json is null ? Results.Text($"Archivrechnung {r.Query["id"]} nicht gefunden", statusCode: 404) : Results.Text(json, "application/json");
        });
        g.MapDelete("/DeleteArchivRechnung/", (HttpRequest r) => Loeschen(store, r, true, "RechnungArchiv", F("Id", r.Query["id"].ToString() is { Length: > 0 } id ? id : "-")));
    }

    private static decimal Dez(JsonObject o, string n) => decimal.TryParse(Store.Str(o, n), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;

    private static async Task<IResult> Datei(Store store, HttpRequest r, s2industries.ZUGFeRD.Profile profil, string name)
        => Auth(store, r, true) ?? (await Store.ReadBody(r) is JsonObject rechnung ? ERechnungDatei.Antwort(rechnung, profil, name) : Results.Text("Rechnung (JSON) erwartet", statusCode: 400));
}
