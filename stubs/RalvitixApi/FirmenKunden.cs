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

        // ---- the other FirmenKunden endpoints (auth: Bearer; "generic" ones send the Bearer too) ----
        g.MapPost("/SetFirmenKunde", (HttpRequest r) => Crud.Anlegen(store, r, true, "FirmenKunden", setze: o =>
            Find(store, Store.Long(o, "FirmenId") is > 0 and var f ? f : store.Bearer(r) ?? 0, Store.Str(o, "KundenNummer")) is null ? null : $"Kunde {Store.Str(o, "KundenNummer")} gibt es schon"));
        g.MapPost("/UpdateFirmenKundeFromWeb", (HttpRequest r) => Crud.Aendern(store, r, true, "FirmenKunden"));
        g.MapPost("/UpdateFirmenKundeAdmin", (HttpRequest r) => Crud.Aendern(store, r, true, "FirmenKunden"));
        g.MapPost("/UpdateDatevKonfig", (HttpRequest r) => Crud.Aendern(store, r, true, "FirmenKunden"));
        g.MapGet("/GetFirmenKundeMitFirmenKundenId/{id:long}", (long id, HttpRequest r) => Crud.Eins(store, r, true, "FirmenKunden", Crud.F("Id", id)));
        g.MapGet("/GetFirmenKundenMitDebitorenKreditoren/{firmenId:long}", (long firmenId, HttpRequest r) => Crud.Auth(store, r, true) ?? Store.Json(store.Read(_ => new JsonArray(
            Crud.Alle(store, "FirmenKunden").Where(k => Store.Long(k, "FirmenId") == firmenId && Crud.Alle(store, "DebitorenKreditoren").Any(d => Store.Long(d, "FirmenKundenId") == Store.Long(k, "Id")))
                .Select(k => k.DeepClone()).ToArray()))));
        // master data (FirmenKundenStammdaten) per client (GetKunde and GetFirmenKundeStammdaten: MapKonverter below)
        // body FirmenKundenStammdatenRequest, Id = the client's Id -> stored under FirmenKundenId (what GetFirmenKundeStammdaten and GetMeineStammdaten read)
        g.MapPost("/SetFirmenKundeStammdaten", async (HttpRequest r) =>
        {
            if (Crud.Auth(store, r, true) is IResult a) return a;
            if (await Store.ReadBody(r) is not JsonObject o || Store.Long(o, "Id") <= 0) return Results.Text("FirmenKundenStammdaten mit der Id des Kunden erwartet", statusCode: 400);
            o["FirmenKundenId"] = Store.Long(o, "Id");
            return store.Change(_ => { Crud.Upsert(store, "FirmenKundenStammdaten", o, "FirmenKundenId"); return Results.Ok(); });
        });
        g.MapGet("/GetStammdatenSichtbarkeit/{id:long}", (long id, HttpRequest r) => Crud.Eins(store, r, true, "FirmenKundenStammdatenSichtbarkeit", Crud.F("FirmenKundenId", id)));
        g.MapPost("/SetStammdatenSichtbarkeit", (HttpRequest r) => Crud.Speichern(store, r, true, "FirmenKundenStammdatenSichtbarkeit", Antwort.Ok, "FirmenKundenId"));
        g.MapGet("/GetMeineStammdaten", (HttpRequest r) => Crud.Eins(store, r, true, "FirmenKundenStammdaten", Crud.F("FirmenKundenId", r.Headers["FirmenKundenId"].ToString() is { Length: > 0 } h ? h : "-")));
        g.MapPost("/SetMeineStammdaten", (HttpRequest r) => Crud.Speichern(store, r, true, "FirmenKundenStammdaten", Antwort.Ok, "FirmenKundenId"));
        g.MapGet("/GetFirmenKundenPortalBereiche/{id:long}", (long id, HttpRequest r) => Crud.Liste(store, r, true, "FirmenKundenPortalbereiche", Crud.F("FirmenKundenId", id)));
        g.MapPost("/SetPortalBereich", (HttpRequest r) => Crud.Anlegen(store, r, true, "FirmenKundenPortalbereiche"));
        g.MapPost("/UpdatePortalBereich", (HttpRequest r) => Crud.Aendern(store, r, true, "FirmenKundenPortalbereiche"));
        g.MapDelete("/DeletePortalBereich/{id:long}", (long id, HttpRequest r) => Crud.Loeschen(store, r, true, "FirmenKundenPortalbereiche", Crud.F("Id", id)));
        // VAT id per country
        g.MapPost("/SetLandUstId/", (HttpRequest r) => Crud.Auth(store, r, true) ?? store.Change(_ =>
        {
            var o = new JsonObject { ["FirmenKundenId"] = long.Parse(r.Query["firmenKundenId"]!), ["LaenderId"] = long.Parse(r.Query["laenderId"]!), ["UmsatzSteuerId"] = r.Query["ustId"].ToString() };
            Crud.Upsert(store, "FirmenKundenLaender", o, "FirmenKundenId", "LaenderId");
            return Results.Ok();
        }));
        g.MapGet("/GetLandUstId/", (HttpRequest r) => Crud.Eins(store, r, true, "FirmenKundenLaender", Crud.F("FirmenKundenId", r.Query["firmenKundenId"].ToString()), Crud.F("LaenderId", r.Query["laenderId"].ToString())));
        g.MapGet("/GetAllLandUstId/", (HttpRequest r) => Crud.Auth(store, r, true) ?? Store.Json(new JsonObject
        {
            ["FirmenKundenId"] = long.TryParse(r.Query["firmenKundenId"], out var kid) ? kid : 0,
            ["Laender"] = store.Read(_ => new JsonArray(Crud.Alle(store, "FirmenKundenLaender").Where(x => Store.Long(x, "FirmenKundenId") == kid).Select(x => x.DeepClone()).ToArray())),
        }));
        g.MapDelete("/DeleteLandUstId/", (HttpRequest r) => Crud.Loeschen(store, r, true, "FirmenKundenLaender", Crud.F("FirmenKundenId", r.Query["firmenKundenId"].ToString()), Crud.F("LaenderId", r.Query["laenderId"].ToString())));
        // read-out options (FirmenKundenAusleseOptionen): one per client
        g.MapGet("/GetAusleseOptionen/{id:long}", (long id, HttpRequest r) => Crud.Eins(store, r, true, "FirmenKundenAusleseOptionen", Crud.F("FirmenKundenId", id)));
        g.MapPost("/SetAusleseOptionen", (HttpRequest r) => Crud.Anlegen(store, r, true, "FirmenKundenAusleseOptionen", setze: o =>
            Crud.Alle(store, "FirmenKundenAusleseOptionen").Any(x => Store.Long(x, "FirmenKundenId") == Store.Long(o, "FirmenKundenId")) ? "Ausleseoptionen gibt es schon" : null));
        g.MapPut("/UpdateAusleseOptionen", (HttpRequest r) => Crud.Aendern(store, r, true, "FirmenKundenAusleseOptionen", "FirmenKundenId"));
        g.MapDelete("/DeleteAusleseOptionen/{id:long}", (long id, HttpRequest r) => Crud.Loeschen(store, r, true, "FirmenKundenAusleseOptionen", Crud.F("FirmenKundenId", id)));
        // fiscal years: Set -> json {Id}
        g.MapPost("/SetWirtschaftsjahr", (HttpRequest r) => Crud.Anlegen(store, r, true, "FirmenKundenWirtschaftsjahre", Antwort.Objekt));
        g.MapPost("/UpdateWirtschaftsjahr", (HttpRequest r) => Crud.Aendern(store, r, true, "FirmenKundenWirtschaftsjahre"));
        g.MapDelete("/DeleteWirtschaftsjahr/{kundeId:long}/{id:long}", (long kundeId, long id, HttpRequest r) => Crud.Loeschen(store, r, true, "FirmenKundenWirtschaftsjahre", Crud.F("FirmenKundenId", kundeId), Crud.F("Id", id)));
        g.MapGet("/GetWirtschaftsjahre/{kundeId:long}", (long kundeId, HttpRequest r) => Crud.Liste(store, r, true, "FirmenKundenWirtschaftsjahre", Crud.F("FirmenKundenId", kundeId)));
        // ADDISON uploads per customer number of the token's firm: Sachkonten, Debitoren/Kreditoren, SuSa (replaced per upload)
        Upload(g, store, "/SetSachkonten/{nr}", "Sachkonten", null);
        Upload(g, store, "/SetDebitorenKreditoren/{nr}", "DebitorenKreditoren", null);
        Upload(g, store, "/SetKontenSuSa/{nr}/{wj}", "KontenSuSa", "wj");
        g.MapGet("/GetSachkonten/{id:long}", (long id, HttpRequest r) => Crud.Liste(store, r, true, "Sachkonten", Crud.F("FirmenKundenId", id)));
        g.MapPost("/UpdateSachkontoZielKonto", (HttpRequest r) => Crud.Aendern(store, r, true, "Sachkonten"));
        g.MapGet("/GetDebitorenKreditoren/{id:long}", (long id, HttpRequest r) => Crud.Liste(store, r, true, "DebitorenKreditoren", Crud.F("FirmenKundenId", id)));
        g.MapGet("/GetDebitorenKreditorenFuerFirma/{firmenId:long}", (long firmenId, HttpRequest r) => Crud.Liste(store, r, true, "DebitorenKreditoren", Crud.F("FirmenId", firmenId)));
    }

    // (Konverter) GetKunde/{firmenKundenId} -> json FirmenKundenApiReturn (404 if unknown); auth: Bearer
    public static void MapKonverter(WebApplication app, Store store)
    {
        var g = app.MapGroup("/FirmenKunden");
        g.MapGet("/GetKunde/{firmenKundenId:long}", (long firmenKundenId, HttpRequest r) => Crud.Eins(store, r, true, "FirmenKunden", Crud.F("Id", firmenKundenId)));

        // GetFirmenKundeStammdaten/{firmenId}/{kundenNummer} -> json FirmenKundenStammdatenReturn {Id, Name, KurzName, …,
        // FirmenKundenStammdatenWirtschaftsjahre = its FirmenKundenWirtschaftsjahre}; the stored FirmenKundenStammdaten if any, else built from the client; 404 if the client is unknown; auth: Bearer
        g.MapGet("/GetFirmenKundeStammdaten/{firmenId:long}/{kundenNummer}", (long firmenId, string kundenNummer, HttpRequest r) =>
        {
            if (Crud.Auth(store, r, true) is IResult fehler) return fehler;
            var antwort = store.Read(_ =>
            {
                if (Find(store, firmenId, kundenNummer) is not JsonObject k) return null;
                long id = Store.Long(k, "Id");
                var o = (JsonObject?)Crud.Alle(store, "FirmenKundenStammdaten").FirstOrDefault(x => Store.Long(x, "FirmenKundenId") == id)?.DeepClone() ?? new JsonObject
                {
                    ["Id"] = id, ["Name"] = Store.Str(k, "Name"), ["KurzName"] = Store.Str(k, "KurzName"), ["KurzBezeichnung"] = Store.Str(k, "Kurzbezeichnung"),
                    ["Mail"] = Store.Str(k, "Mail"), ["IstAktiv"] = Store.Str(k, "Status") == "true",
                };
                o["Id"] = id;
                o["FirmenKundenStammdatenWirtschaftsjahre"] = new JsonArray(Crud.Alle(store, "FirmenKundenWirtschaftsjahre")
                    .Where(w => Store.Long(w, "FirmenKundenId") == id).Select(w => w.DeepClone()).ToArray());
                return o;
            });
            return antwort is null ? Results.Text($"Kunde {kundenNummer} nicht gefunden", statusCode: 404) : Store.Json(antwort);
        });
    }

    private static void Upload(RouteGroupBuilder g, Store store, string route, string name, string? jahrParameter)
        => g.MapPost(route, async (string nr, HttpRequest r) =>
        {
            if (store.Bearer(r) is not long firmenId) return Store.Unauthorized();
            if (await Store.ReadBody(r) is not JsonArray liste) return Results.Text("Liste erwartet", statusCode: 400);
            string? wj = jahrParameter is null ? null : r.RouteValues[jahrParameter]?.ToString();
            return store.Change(_ =>
            {
                if (Find(store, firmenId, nr) is not JsonObject k) return Results.Text($"Kunde {nr} nicht gefunden", statusCode: 404);
                var arr = store.Arr(name);
                foreach (var alt in Crud.Alle(store, name).Where(x => Store.Long(x, "FirmenKundenId") == Store.Long(k, "Id") && (wj is null || Store.Str(x, "Wirtschaftsjahr") == wj)).ToList()) arr.Remove(alt);
                foreach (var o in liste.OfType<JsonObject>().Select(o => (JsonObject)o.DeepClone()))
                {
                    o["Id"] = Store.NextId(arr); o["FirmenId"] = firmenId; o["FirmenKundenId"] = Store.Long(k, "Id");
                    if (wj is not null) o["Wirtschaftsjahr"] = wj;
                    arr.Add(o);
                }
                return Results.Ok();
            });
        });

    public static JsonObject? Find(Store store, long firmenId, string? kundenNummer)
        => store.Arr("FirmenKunden").OfType<JsonObject>().FirstOrDefault(k =>
            Store.Long(k, "FirmenId") == firmenId && Store.SameNumber(Store.Str(k, "KundenNummer"), kundenNummer));
}
