// Stand-in for the Ralvitix API server: controller "Firmen" (token, company, master-data export, update date).
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

public static class Firmen
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Firmen");

        // body ApiLogin {Login, Password, FirmenNummer?} -> {Token, GueltigBis}; auth: none
        g.MapPost("/GetApiToken", async (HttpRequest req) =>
        {
            var body = await Store.ReadBody(req);
            string? login = Store.Str(body, "Login"), pw = Store.Str(body, "Password"), nr = Store.Str(body, "FirmenNummer");
            var user = store.Read(d => store.Arr("ApiBenutzer").OfType<JsonObject>().FirstOrDefault(u =>
                Store.Str(u, "Login") == login && Store.Str(u, "Password") == pw
                && (string.IsNullOrEmpty(nr) || Store.Str(u, "FirmenNummer") == nr)));
            if (user is null || string.IsNullOrEmpty(login)) return Store.Unauthorized("Login, Passwort oder Firmennummer falsch");
            var gueltigBis = DateTime.Now.AddHours(12).ToString("s");
            return Store.Json(new JsonObject { ["Token"] = store.NewToken(Store.Long(user, "FirmenId")), ["GueltigBis"] = gueltigBis });
        });

        // -> json Firmen; auth: Bearer
        g.MapGet("/GetFirma/{firmenId}", (string firmenId, HttpRequest req) =>
        {
            if (store.Bearer(req) is null) return Store.Unauthorized();
            var firma = store.Read(d => FindFirma(store, firmenId)?.DeepClone());
            return firma is null ? Results.Text($"Firma {firmenId} nicht gefunden", statusCode: 404) : Store.Json(firma);
        });

        // {datum} = yyyy-MM-ddTHH:mm:ss -> json bool (same calendar day as DatumUpdateStammdaten); auth: Bearer
        g.MapGet("/CheckUpdateDatum/{datum}", (string datum, HttpRequest req) =>
        {
            if (store.Bearer(req) is not long id) return Store.Unauthorized();
            if (!Store.TryDate(datum, out var d)) return Results.Text($"Datum '{datum}' ungültig", statusCode: 400);
            var gespeichert = store.Read(_ => Store.Str(FindFirma(store, id.ToString()), "DatumUpdateStammdaten"));
            return Store.Json(Store.TryDate(gespeichert, out var g2) && g2.Date == d.Date);
        });

        // {datum} = yyyy-MM-ddTHH:mm:ss, no body -> status; auth: Bearer
        g.MapPost("/SetUpdateDatum/{datum}", (string datum, HttpRequest req) =>
        {
            if (store.Bearer(req) is not long id) return Store.Unauthorized();
            if (!Store.TryDate(datum, out var d)) return Results.Text($"Datum '{datum}' ungültig", statusCode: 400);
            return store.Change(_ =>
            {
                if (FindFirma(store, id.ToString()) is not JsonObject f) return Results.Text($"Firma {id} nicht gefunden", statusCode: 404);
                f["DatumUpdateStammdaten"] = d.ToString("s");
                return Results.Ok();
            });
        });

        // body Addison.Mandant (KundenNummer int, ...) -> status; stored raw under Mandanten[KundenNummer]
        // and mirrored into FirmenKunden (so GetFirmenKundenMitKundenNummer finds it); auth: Bearer
        g.MapPost("/SetFirmenStammdaten", async (HttpRequest req) =>
        {
            if (store.Bearer(req) is not long id) return Store.Unauthorized();
            var mandant = await Store.ReadBody(req) as JsonObject;
            var nr = Store.Str(mandant, "KundenNummer");
            if (mandant is null || string.IsNullOrWhiteSpace(nr)) return Results.Text("Mandant mit KundenNummer erwartet", statusCode: 400);
            store.Change(d =>
            {
                d["Mandanten"]![nr] = mandant;
                UpsertFirmenKunde(store, id, nr, mandant);
                return 0;
            });
            return Results.Ok();
        });
    }

    private static JsonObject? FindFirma(Store store, string firmenId)
        => store.Arr("Firmen").OfType<JsonObject>().FirstOrDefault(f => Store.Str(f, "Id") == firmenId);

    private static void UpsertFirmenKunde(Store store, long firmenId, string nr, JsonObject m)
    {
        var kunden = store.Arr("FirmenKunden");
        var k = kunden.OfType<JsonObject>().FirstOrDefault(x => Store.Long(x, "FirmenId") == firmenId && Store.SameNumber(Store.Str(x, "KundenNummer"), nr));
        if (k is null)
        {
            k = new JsonObject(Store.NodeOptions)
            {
                ["Id"] = Store.NextId(kunden), ["FirmenId"] = firmenId, ["KundenId"] = 0, ["KundenNummer"] = nr,
                ["AnlageDatum"] = Store.Now(), ["SitzlandId"] = 317,
            };
            kunden.Add(k);
        }
        // only fields the Mandant carries overwrite the customer (seed values survive a partial body)
        void Copy(string ziel, string quelle) { if (Store.Str(m, quelle) is string v) k[ziel] = v; }
        var kurz = Store.Str(m, "KurzBezeichnung") is { Length: > 0 } kb ? kb : Store.Str(m, "KurzName");
        if (!string.IsNullOrEmpty(kurz)) k["Kurzbezeichnung"] = kurz;
        Copy("Name", "Name");
        Copy("KurzName", "KurzName");
        Copy("Mail", "Mail");
        Copy("UmsatzSteuerId", "UmsatzSteuerId");
        if (bool.TryParse(Store.Str(m, "IstAktiv"), out var aktiv)) k["Status"] = aktiv;
        else if (k["Status"] is null) k["Status"] = true;
    }
}
