// Stand-in for the Ralvitix API server: controllers "KaConnect" (web users and login, v1/v2), "KaConnectBuchungszeiten",
// "KaConnectZahlungsarten", "KaConnectDienste" (services per user; file processing).
using System.IO.Compression;
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class KaConnect
{
    private static readonly Dictionary<string, long> Ausstehend = new(); // pending token (2FA set-up) -> KaConnectUser Id

    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/KaConnect");
        // json LoginDaten {Login (= Mail), Password} -> LoginDaten with WebToken (JWT-shaped), KaConnectUserId, FirmenId; 401 if wrong
        g.MapPost("/WebLogin", async (HttpRequest r) => Anmelden(store, await Store.ReadBody(r), v2: false));
        app.MapPost("/v2/KaConnect/WebLogin", async (HttpRequest r) => Anmelden(store, await Store.ReadBody(r), v2: true));
        app.MapPost("/v2/KaConnect/UeberspringeZweifaktorEinrichtung", async (HttpRequest r) =>
        {
            var t = Store.Str(await Store.ReadBody(r), "PendingToken") ?? "";
            long id;
            lock (Ausstehend) if (!Ausstehend.Remove(t, out id)) return Store.Unauthorized("PendingToken unbekannt");
            var u = store.Change(_ => { var x = Alle(store, "KaConnectUser").First(k => Store.Long(k, "Id") == id); x["Zweifaktor2faUebersprungen"] = true; return x.DeepClone(); });
            return Antwort(store, u);
        });
        g.MapPost("/RegisterNewWebUser", (HttpRequest r) => Anlegen(store, r, false, "KaConnectUser", setze: o =>
            string.IsNullOrWhiteSpace(Store.Str(o, "Mail")) ? "Mail fehlt"
            : Alle(store, "KaConnectUser").Any(k => string.Equals(Store.Str(k, "Mail"), Store.Str(o, "Mail"), StringComparison.OrdinalIgnoreCase)) ? "Mail schon registriert" : null));
        g.MapGet("/GetAlleWebUser", (HttpRequest r) => Liste(store, r, true, "KaConnectUser"));
        g.MapPost("/UpdateUser/", (HttpRequest r) => Aendern(store, r, true, "KaConnectUser"));
        g.MapPost("/UpdateUserFromWeb/", (HttpRequest r) => Aendern(store, r, true, "KaConnectUser"));
        g.MapGet("/GetWebUserDaten/{id:long}", (long id, HttpRequest r) => Eins(store, r, true, "KaConnectUser", F("Id", id)));

        app.MapGet("/KaConnectBuchungszeiten/GetAlleBuchungszeiten", (HttpRequest r) => Liste(store, r, false, "KaConnectBuchungszeiten"));
        // price = Wert of the booking time, only for a service the user has booked -> text number (invariant)
        app.MapGet("/KaConnectBuchungszeiten/GetPreisFuerUserDienst/{userId:long}/{dienstId:long}/{zeitId:long}", (long userId, long dienstId, long zeitId) =>
        {
            var preis = store.Read(_ => Alle(store, "KaConnectDienstZuUser").Any(z => Store.Long(z, "KaConnectUserId") == userId && Store.Long(z, "KaConnectDiensteId") == dienstId)
                ? Store.Str(Alle(store, "KaConnectBuchungszeiten").FirstOrDefault(z => Store.Long(z, "Id") == zeitId), "Wert") : null);
            return preis is null ? Results.Text("Dienst nicht gebucht oder Buchungszeit unbekannt", statusCode: 404) : Text(preis);
        });
        app.MapGet("/KaConnectZahlungsarten/GetAlleZahlungsarten", (HttpRequest r) => Liste(store, r, false, "KaConnectZahlungsarten"));

        app.MapGet("/KaConnectDienste/GetAlleDienste", (HttpRequest r) => Liste(store, r, false, "KaConnectDienste"));
        app.MapPost("/KaConnectDienste/GetUserDienste/{userId:long}", (long userId, HttpRequest r) => Liste(store, r, false, "KaConnectDienstZuUser", F("KaConnectUserId", userId)));
        // multipart "files" -> one file back: the single upload, or a ZIP of all; counted as Zaehler (topic 11 KaConnectDienst)
        app.MapPost("/KaConnectDienste/DateiVerarbeitung/{dienstId:long}/{userId:long}", async (long dienstId, long userId, HttpRequest r) =>
        {
            if (!r.HasFormContentType) return Results.Text("multipart/form-data erwartet", statusCode: 400);
            var files = (await r.ReadFormAsync()).Files.GetFiles("files");
            if (files.Count == 0) return Results.Text("Keine Dateien (Feld 'files')", statusCode: 400);
            var dienst = store.Read(_ => Alle(store, "KaConnectDienstZuUser").FirstOrDefault(z => Store.Long(z, "KaConnectUserId") == userId && Store.Long(z, "KaConnectDiensteId") == dienstId)?.DeepClone());
            if (dienst is null) return Results.Text($"Dienst {dienstId} ist für User {userId} nicht gebucht", statusCode: 403);
            store.Change(_ =>
            {
                var z = store.Arr("Zaehler");
                z.Add(new JsonObject { ["Id"] = Store.NextId(z), ["FirmenId"] = Store.Long(Alle(store, "KaConnectUser").FirstOrDefault(k => Store.Long(k, "Id") == userId), "FirmenId"),
                    ["ZaehlerThemenId"] = 11, ["AnzahlImporte"] = files.Count, ["AnzahlBelege"] = 0, ["Parser"] = Store.Str(dienst, "KaConnectDiensteName"), ["Quelle"] = files[0].FileName,
                    ["Datum"] = Store.Now(), ["Abgerechnet"] = false });
                return 0;
            });
            if (files.Count == 1)
            {
                using var ms = new MemoryStream();
                await files[0].CopyToAsync(ms);
                return Results.File(ms.ToArray(), files[0].ContentType is { Length: > 0 } ct ? ct : "application/octet-stream", files[0].FileName);
            }
            using var zip = new MemoryStream();
            using (var a = new ZipArchive(zip, ZipArchiveMode.Create, true))
                foreach (var f in files) { using var e = a.CreateEntry(f.FileName).Open(); await f.CopyToAsync(e); }
            return Results.File(zip.ToArray(), "application/zip", "ergebnis.zip");
        });
    }

    private static IResult Anmelden(Store store, JsonNode? login, bool v2)
    {
        var u = store.Read(_ => Alle(store, "KaConnectUser").FirstOrDefault(k => string.Equals(Store.Str(k, "Mail"), Store.Str(login, "Login"), StringComparison.OrdinalIgnoreCase)
            && Store.Str(k, "Passwort") == Store.Str(login, "Password") && Store.Str(k, "Status") != "false")?.DeepClone());
        if (u is null) return Store.Unauthorized("Login oder Passwort falsch");
        if (v2 && Store.Str(u, "IstZweifaktorAuthentifizierung") == "true") return Store.Unauthorized("Zweifaktor-Code erforderlich");
        if (v2 && Store.Str(u, "Zweifaktor2faUebersprungen") != "true")
        {
            var t = "pending-" + Guid.NewGuid().ToString("N");
            lock (Ausstehend) Ausstehend[t] = Store.Long(u, "Id");
            return Store.Json(new JsonObject { ["KaConnectUserId"] = Store.Long(u, "Id"), ["WebToken"] = t, ["istWebUser"] = false });
        }
        return Antwort(store, u);
    }

    private static IResult Antwort(Store store, JsonNode u) => Store.Json(new JsonObject
    {
        ["Login"] = Store.Str(u, "Mail"), ["KaConnectUserId"] = Store.Long(u, "Id"), ["FirmenId"] = Store.Long(u, "FirmenId"), ["FirmenKundenId"] = Store.Long(u, "FirmenKundenId"),
        ["istWebUser"] = true, ["WebToken"] = store.NewToken(Store.Long(u, "FirmenId")),
    });
}
