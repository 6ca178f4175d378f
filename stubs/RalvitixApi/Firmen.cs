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
            // lifetime: seed "TokenLaufzeitSekunden" (default 12 h); the token is refused after GueltigBis
            var bis = DateTime.Now.AddSeconds(store.Read(d => Store.Long(d, "TokenLaufzeitSekunden")) is > 0 and var sek ? sek : 12 * 3600);
            return Store.Json(new JsonObject { ["Token"] = store.NewToken(Store.Long(user, "FirmenId"), bis), ["GueltigBis"] = bis.ToString("s") });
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

        // ---- the other Firmen endpoints ----
        g.MapGet("/GetFirmen", (HttpRequest r) => Crud.Liste(store, r, true, "Firmen"));
        g.MapPost("/SetFirma", (HttpRequest r) => Crud.Anlegen(store, r, true, "Firmen", Antwort.Id));
        g.MapPost("/UpdateFirmenDaten/", (HttpRequest r) => Crud.Aendern(store, r, true, "Firmen"));
        // login/password of the standard software (password arrives encrypted, path segments escaped)
        g.MapPost("/UpdateLoginParameterFuerStandardsoftware/{firmenId:long}/{login}/{passwort}", (long firmenId, string login, string passwort, HttpRequest r)
            => Feld(store, r, firmenId, f => { var sp = f["StandardProgramm"] as JsonObject ?? (JsonObject)(f["StandardProgramm"] = new JsonObject())!;
                sp["StandardSoftwareLogin"] = Uri.UnescapeDataString(login); sp["StandardSoftwarePasswort"] = Uri.UnescapeDataString(passwort); }));
        g.MapPost("/UpdateLokalenSpeicherort/{firmenId:long}/{ort}", (long firmenId, string ort, HttpRequest r) => Feld(store, r, firmenId, f => f["LokalerFirmenSpeicherpfad"] = Uri.UnescapeDataString(ort)));
        g.MapPost("/SetWorkerSpeicherPfad/{pfad}", (string pfad, HttpRequest r) => Feld(store, r, null, f => f["WorkerSpeicherPfad"] = Uri.UnescapeDataString(pfad)));
        g.MapPost("/SetAocRootPfad", async (HttpRequest r) => { var t = (await Store.ReadBody(r))?.ToString(); return Feld(store, r, null, f => f["AocRootPfad"] = t); });
        g.MapGet("/GetFirmenKundenAllePortalbereiche/{firmenId:long}", (long firmenId, HttpRequest r) => Crud.Auth(store, r, true) ?? Store.Json(store.Read(_ => new JsonArray(
            Crud.Alle(store, "FirmenKundenPortalbereiche").Where(p => Crud.Alle(store, "FirmenKunden").Any(k => Store.Long(k, "Id") == Store.Long(p, "FirmenKundenId") && Store.Long(k, "FirmenId") == firmenId))
                .Select(p => p.DeepClone()).ToArray()))));
        g.MapGet("/GetKundenNummern/", (HttpRequest r) => store.Bearer(r) is long id ? Store.Json(store.Read(_ => new JsonArray(Crud.Alle(store, "FirmenKunden")
            .Where(k => Store.Long(k, "FirmenId") == id).Select(k => (JsonNode)JsonValue.Create(Store.Str(k, "KundenNummer"))!).ToArray()))) : Store.Unauthorized());
        g.MapDelete("/DeleteLizenzModulZuweisungenZuFirma/{firmenId:long}", (long firmenId, HttpRequest r) => Crud.Loeschen(store, r, true, "LizenzModule_Firmen", Crud.F("FirmenId", firmenId)));
        g.MapPost("/SetLizenzModulZuweisungenZuFirma/{firmenId:long}/{modulId:long}", (long firmenId, long modulId, HttpRequest r) => Crud.Auth(store, r, true) ?? store.Change(_ =>
        {
            if (!Crud.Alle(store, "LizenzModule").Any(m => Store.Long(m, "Id") == modulId)) return Results.Text($"Lizenzmodul {modulId} unbekannt", statusCode: 404);
            Crud.Upsert(store, "LizenzModule_Firmen", new JsonObject { ["FirmenId"] = firmenId, ["LizenzModulId"] = modulId }, "FirmenId", "LizenzModulId");
            return Results.Ok();
        }));
        // ApiLogin -> licence of a worker: the stand-in of a licence server always refuses (403); auth: none
        g.MapPost("/GetWorkerLizenz", () => Results.Text("Keine Worker-Lizenz (Stand-in vergibt keine Lizenzen)", statusCode: 403));
        // raw text: mail of the client's contact person for the department (FirmenKundenAnsprechpartner), 404 if none
        g.MapGet("/GetAnsprechpartnerMail/{kundeId:long}/{fachbereich:int}", (long kundeId, int fachbereich, HttpRequest r) =>
        {
            if (Crud.Auth(store, r, true) is IResult a) return a;
            var m = store.Read(_ => Store.Str(Crud.Alle(store, "FirmenKundenAnsprechpartner").FirstOrDefault(x => Store.Long(x, "FirmenKundenId") == kundeId && Store.Long(x, "Fachbereich") == fachbereich), "Mail"));
            return m is null ? Results.Text("Kein Ansprechpartner", statusCode: 404) : Crud.Text(m);
        });
        foreach (var (route, feld) in new[] { ("Personal", "DatumUpdatePersonal"), ("DebitorenKreditoren", "DatumUpdateDebitorenKreditoren"), ("KanzleiMitarbeiter", "DatumUpdateKanzleiMitarbeiter") })
        {
            g.MapGet($"/CheckUpdateDatum{route}/{{datum}}", (string datum, HttpRequest r) => store.Bearer(r) is not long id ? Store.Unauthorized()
                : !Store.TryDate(datum, out var d) ? Results.Text($"Datum '{datum}' ungültig", statusCode: 400)
                : Store.Json(store.Read(_ => Store.TryDate(Store.Str(FindFirma(store, id.ToString()), feld), out var g2) && g2.Date == d.Date)));
            g.MapPost($"/SetUpdateDatum{route}/{{datum}}", (string datum, HttpRequest r) => !Store.TryDate(datum, out var d) ? Results.Text($"Datum '{datum}' ungültig", statusCode: 400)
                : Feld(store, r, null, f => f[feld] = d.ToString("s")));
        }
        g.MapGet("/GetFirmenNotizen/{firmenId:long}", (long firmenId, HttpRequest r) => Crud.Auth(store, r, true) ?? Crud.Text(store.Read(_ => Store.Str(FindFirma(store, firmenId.ToString()), "Notizen"))));
        g.MapPost("/SetFirmenNotizen/{firmenId:long}", async (long firmenId, HttpRequest r) => { var t = (await Store.ReadBody(r))?.ToString(); return Feld(store, r, firmenId, f => f["Notizen"] = t); });
        g.MapGet("/CheckLoggingDateienAngefordert", (HttpRequest r) => store.Bearer(r) is long id ? Store.Json(store.Read(_ => Store.Str(FindFirma(store, id.ToString()), "LoggingDateienAngefordert") == "true")) : Store.Unauthorized());
        g.MapPost("/UnsetLoggingDateienAngefordert", (HttpRequest r) => Feld(store, r, null, f => f["LoggingDateienAngefordert"] = false));
        // multipart "logArchiv" -> stored (name, size, time) under ServiceLogArchive
        g.MapPost("/EmpfangeServiceLogArchiv", async (HttpRequest r) =>
        {
            if (store.Bearer(r) is not long id) return Store.Unauthorized();
            if (!r.HasFormContentType || (await r.ReadFormAsync()).Files.GetFile("logArchiv") is not IFormFile datei) return Results.Text("Datei 'logArchiv' fehlt", statusCode: 400);
            store.Change(_ => { var l = store.Arr("ServiceLogArchive"); l.Add(new JsonObject { ["Id"] = Store.NextId(l), ["FirmenId"] = id, ["Name"] = datei.FileName, ["Bytes"] = datei.Length, ["Datum"] = Store.Now() }); return 0; });
            return Results.Ok();
        });
        g.MapGet("/GetFirmenAdressen/{firmenId:long}", (long firmenId, HttpRequest r) => Crud.Liste(store, r, true, "FirmenAdressen", Crud.F("FirmenId", firmenId)));
        // invoice address: AdressArt with KuerzelRechnung set, else the first address
        g.MapGet("/GetRechnungsadresse/{firmenId:long}", (long firmenId, HttpRequest r) =>
        {
            if (Crud.Auth(store, r, true) is IResult a) return a;
            var adr = store.Read(_ =>
            {
                var alle = Crud.Alle(store, "FirmenAdressen").Where(x => Store.Long(x, "FirmenId") == firmenId).ToList();
                var rechnungsArten = Crud.Alle(store, "AdressArten").Where(x => !string.IsNullOrEmpty(Store.Str(x, "KuerzelRechnung"))).Select(x => Store.Long(x, "Id")).ToHashSet();
                return (alle.FirstOrDefault(x => rechnungsArten.Contains(Store.Long(x, "AdressArtId"))) ?? alle.FirstOrDefault())?.DeepClone();
            });
            return adr is null ? Results.Text($"Firma {firmenId} hat keine Adresse", statusCode: 404) : Store.Json(adr);
        });
        g.MapPost("/AddFirmenAdresse/{firmenId:long}", (long firmenId, HttpRequest r) => Crud.Anlegen(store, r, true, "FirmenAdressen", setze: o => { o["FirmenId"] = firmenId; return null; }));
        g.MapDelete("/RemoveFirmenAdresse/{firmenId:long}", async (long firmenId, HttpRequest r) =>
            Crud.Loeschen(store, r, true, "FirmenAdressen", Crud.F("FirmenId", firmenId), Crud.F("Id", Store.Long(await Store.ReadBody(r), "Id"))));
        // 204 when the firm has no billing data
        g.MapGet("/GetAbrechnungsdaten/{firmenId:long}", (long firmenId, HttpRequest r) =>
        {
            if (Crud.Auth(store, r, true) is IResult a) return a;
            var d = store.Read(_ => Crud.Alle(store, "FirmenAbrechnung").FirstOrDefault(x => Store.Long(x, "FirmaId") == firmenId)?.DeepClone());
            return d is null ? Results.NoContent() : Store.Json(d);
        });
        g.MapPost("/SetAbrechnungsdaten", (HttpRequest r) => Crud.Speichern(store, r, true, "FirmenAbrechnung", Antwort.Ok, "FirmaId"));
        g.MapGet("/GetServiceModulZeitplan/{firmenId:long}", (long firmenId, HttpRequest r) => Crud.Liste(store, r, true, "FirmenServiceModulZeitplan", Crud.F("FirmenId", firmenId)));
    }

    /// <summary>Changes a field of the firm (given id, else the token's firm).</summary>
    private static IResult Feld(Store store, HttpRequest r, long? firmenId, Action<JsonObject> setze)
    {
        if (store.Bearer(r) is not long eigene) return Store.Unauthorized();
        return store.Change(_ =>
        {
            if (FindFirma(store, (firmenId ?? eigene).ToString()) is not JsonObject f) return Results.Text($"Firma {firmenId ?? eigene} nicht gefunden", statusCode: 404);
            setze(f);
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
