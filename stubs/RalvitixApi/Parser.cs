// Stand-in for the Ralvitix API server: controller "Parser" (converters, their kinds, features, assignment to firms and clients)
// and the OAuth session controllers "ShopifyOAuth", "EbayOAuth", "EtsyOAuth" (sessions kept in the store; no shop is contacted).
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Parser
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Parser");
        g.MapGet("/GetAlleParser", (HttpRequest r) => Liste(store, r, true, "Parser"));
        // -> ParserApiReturn {Id, ParserName, ZuweisungenZuFirma, + stored fields}
        g.MapGet("/GetParser/{id:long}", (long id, HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            var p = store.Read(_ => Alle(store, "Parser").FirstOrDefault(x => Store.Long(x, "Id") == id)?.DeepClone() as JsonObject);
            if (p is null) return Results.Text($"Parser {id} nicht gefunden", statusCode: 404);
            p["ParserName"] = Store.Str(p, "Name");
            p["ZuweisungenZuFirma"] = store.Read(_ => Alle(store, "Parser_Firmen").Count(z => Store.Long(z, "ParserId") == id));
            return Store.Json(p);
        });
        g.MapPost("/SetParser", (HttpRequest r) => Anlegen(store, r, true, "Parser", Antwort.Id));
        g.MapPut("/UpdateParser", (HttpRequest r) => Aendern(store, r, true, "Parser"));
        g.MapPost("/DeleteParser/{id:long}", (long id, HttpRequest r) => Loeschen(store, r, true, "Parser", F("Id", id)));
        g.MapGet("/GetParserBuchungsarten", (HttpRequest r) => Liste(store, r, true, "ParserBuchungsarten"));
        g.MapGet("/GetAlleParserArten", (HttpRequest r) => Liste(store, r, true, "ParserArten"));
        g.MapGet("/GetParserKlassenNamen", (HttpRequest r) => Auth(store, r, true) ?? Store.Json(store.Read(_ =>
            new JsonArray(Alle(store, "Parser").Select(p => Store.Str(p, "KlassenName") ?? Store.Str(p, "Name")).Where(n => !string.IsNullOrEmpty(n)).Distinct().Select(n => (JsonNode)JsonValue.Create(n)!).ToArray()))));
        g.MapGet("/GetParserMerkmale/{id:long}", (long id, HttpRequest r) => Liste(store, r, true, "ParserMerkmal", F("ParserId", id)));
        g.MapDelete("/DeleteMerkmaleFuerParser/{id:long}", (long id, HttpRequest r) => Loeschen(store, r, true, "ParserMerkmal", F("ParserId", id)));
        g.MapPost("/SetParserMerkmal", (HttpRequest r) => Anlegen(store, r, true, "ParserMerkmal", Antwort.Id));

        // assignments: firm level (FirmenKundenId 0) and client level; the stored ParserZuFirma comes back
        g.MapGet("/GetVorhandeneParserZuFirmenZuweisungen/{firmenId:long}", (long firmenId, HttpRequest r) => Liste(store, r, true, "Parser_Firmen", F("FirmenId", firmenId), F("FirmenKundenId", 0)));
        g.MapGet("/GetVorhandeneParserZuFirmenKundenZuweisungen/{kundeId:long}", (long kundeId, HttpRequest r) => Liste(store, r, true, "Parser_Firmen", F("FirmenKundenId", kundeId)));
        g.MapPost("/SetParserZuFirma", (HttpRequest r) => Speichern(store, r, true, "Parser_Firmen", Antwort.Objekt, "ParserId", "FirmenId", "FirmenKundenId"));
        g.MapPost("/SetParserZuFirmenKunde", (HttpRequest r) => Speichern(store, r, true, "Parser_Firmen", Antwort.Objekt, "ParserId", "FirmenId", "FirmenKundenId"));
        g.MapPost("/SetParserZuFirmenKundenKonfiguration", (HttpRequest r) => Speichern(store, r, true, "Parser_Firmen", Antwort.Objekt, "ParserId", "FirmenId", "FirmenKundenId"));
        g.MapPost("/SetKonverterZuFirmenKundenKonfigurationAsync", (HttpRequest r) => Speichern(store, r, true, "Parser_Firmen", Antwort.Objekt, "ParserId", "FirmenId", "FirmenKundenId"));
        g.MapPost("/GetParserZuFirmenKundenKonfiguration", async (HttpRequest r) =>
        {
            var z = await Store.ReadBody(r);
            return Liste(store, r, true, "Parser_Firmen", F("FirmenId", Store.Long(z, "FirmenId") is > 0 and var f ? f : null), F("FirmenKundenId", Store.Long(z, "FirmenKundenId") is > 0 and var k ? k : null),
                F("ParserId", Store.Long(z, "ParserId") is > 0 and var p ? p : null));
        });

        // OAuth: session -> {state, authUrl}; token fetch -> the token once the shop's callback stored it (404 while pending)
        foreach (var shop in new[] { "Shopify", "Ebay", "Etsy" })
        {
            app.MapPost($"/{shop}OAuth/{shop}OAuthSessionErstellen", async (HttpRequest r) =>
            {
                if (Auth(store, r, true) is IResult a) return a;
                if (await Store.ReadBody(r) is not JsonObject s) return Results.Text("JSON-Objekt erwartet", statusCode: 400);
                var state = Guid.NewGuid().ToString("N");
                string id = Store.Str(s, "clientId") ?? Store.Str(s, "appId") ?? "";
                string ziel = Store.Str(s, "shop") is { Length: > 0 } sh ? $"https://{sh}/admin/oauth/authorize" : $"https://{shop.ToLowerInvariant()}.example/oauth";
                s["state"] = state; s["Shop"] = shop; s["Erstellt"] = Store.Now();
                store.Change(_ => { store.Arr("OAuthSessions").Add(s); return 0; });
                return Store.Json(new JsonObject { ["state"] = state, ["authUrl"] = $"{ziel}?client_id={Uri.EscapeDataString(id)}&state={state}" });
            });
            app.MapGet($"/{shop}OAuth/{shop}OAuthTokenAbholen/{{state}}", (string state, HttpRequest r) =>
            {
                if (Auth(store, r, true) is IResult a) return a;
                var s = store.Read(_ => Alle(store, "OAuthSessions").FirstOrDefault(x => Store.Str(x, "state") == state)?.DeepClone());
                if (s is null) return Results.Text("state unbekannt", statusCode: 404);
                return s["token"] is null && s["refreshToken"] is null ? Results.Text("Autorisierung noch ausstehend", statusCode: 404) : Store.Json(s);
            });
        }
        // the shop's redirect after consent (browser, no Bearer): ?state&code -> the token on the session
        // (eBay: refresh token with eBay's lifetimes in seconds, access 2 h, refresh 18 months)
        foreach (var shop in new[] { "Shopify", "Ebay" })
            app.MapGet($"/{shop}OAuth/{shop}OAuthCallback", (string? state, string? code) => store.Change(_ =>
            {
                if (Alle(store, "OAuthSessions").FirstOrDefault(x => Store.Str(x, "state") == state && Store.Str(x, "Shop") == shop) is not JsonObject s) return Results.Text("state unbekannt", statusCode: 404);
                if (string.IsNullOrEmpty(code)) return Results.Text("code fehlt", statusCode: 400);
                if (shop == "Shopify") s["token"] = "shopify-" + code;
                else { s["refreshToken"] = "ebay-" + code; s["zugriffsTokenLaufzeit"] = 7200; s["refreshTokenLaufzeit"] = 47304000; }
                return Results.Text("Autorisierung abgeschlossen");
            }));
        // manual code exchange (Etsy): the code becomes the refresh token of the session
        app.MapPost("/EtsyOAuth/EtsyManuellerCodeTausch", async (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            var b = await Store.ReadBody(r);
            return store.Change(_ =>
            {
                if (Alle(store, "OAuthSessions").FirstOrDefault(x => Store.Str(x, "state") == Store.Str(b, "state")) is not JsonObject s) return Results.Text("state unbekannt", statusCode: 404);
                if (string.IsNullOrEmpty(Store.Str(b, "code"))) return Results.Text("code fehlt", statusCode: 400);
                s["refreshToken"] = "etsy-" + Store.Str(b, "code"); s["accessToken"] = "etsy-access-" + Store.Str(b, "code"); s["shopId"] = s["shopId"] ?? 1; s["inDbGespeichert"] = true;
                return Store.Json(new JsonObject { ["inDbGespeichert"] = true, ["refreshToken"] = Store.Str(s, "refreshToken"), ["shopId"] = Store.Long(s, "shopId") });
            });
        });
    }
}
