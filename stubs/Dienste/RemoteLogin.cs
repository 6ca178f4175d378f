// Stand-in for the remote login server's user API (GET/POST /remotelogin/userapi): accounts on USB sticks and their SSH keys.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Dienste.Stub;

public static class RemoteLogin
{
    private record Konto(string Passwort, string Stick, int Groesse, string? Schluessel);

    public static void Map(WebApplication app, JsonObject seed)
    {
        var sticks = seed["sticks"]!.AsArray().Select(s => (string?)s).ToHashSet();
        var konten = new ConcurrentDictionary<string, Konto>();
        foreach (var (name, wert) in seed["accounts"]!.AsObject())
            konten[name] = new Konto((string)wert!["password"]!, (string)wert["stick"]!, 4096, null);

        app.MapGet("/remotelogin/userapi", () => Results.Text("TaxPilot Remote-Login User-Api"));
        app.MapPost("/remotelogin/userapi", (HttpContext ctx) =>
        {
            var h = ctx.Request.Headers;
            string login = h["AccountLogin"].ToString(), passwort = h["AccountPasswort"].ToString(), stick = h["stickId"].ToString();
            // the key is MD5(account + date) of the caller's day; yesterday and tomorrow count too (midnight, time zones)
            string auth = h.Authorization.ToString();
            bool gueltig = new[] { -1, 0, 1 }.Any(t => auth == "Basic " + Md5(login + DateTime.Now.AddDays(t).ToString("yyyy-MM-dd")));
            if (!gueltig) return Results.StatusCode(401);
            if (login.Length == 0 || passwort.Length == 0 || stick.Length == 0) return Antwort(20, "Angaben fehlen");
            switch (h["Command"].ToString())
            {
                case "userSetNewAccount":
                    if (!sticks.Contains(stick)) return Antwort(21, "Stick unbekannt");
                    return konten.TryAdd(login, new Konto(passwort, stick, 4096, null)) ? Antwort(18, "Account angelegt") : Antwort(19, "Account existiert bereits");
                case "userSetSshKey":
                    if (!konten.TryGetValue(login, out var konto)) return Antwort(22, "Account unbekannt");
                    if (konto.Passwort != passwort || konto.Stick != stick) return Antwort(23, "Anmeldedaten falsch");
                    if (!int.TryParse(h["groesse"], out int groesse) || groesse <= 0) return Antwort(24, "Größe ungültig");
                    using (var rsa = RSA.Create(2048))
                    {
                        string schluessel = rsa.ExportRSAPrivateKeyPem();
                        konten[login] = konto with { Groesse = groesse, Schluessel = schluessel };
                        return Antwort(30, "SSH-Schlüssel erzeugt", schluessel);
                    }
                default:
                    return Antwort(10, "Unbekanntes Kommando");
            }
        });
    }

    private static string Md5(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));

    private static IResult Antwort(int nummer, string text, string? inhalt = null) =>
        Results.Json(new JsonObject { ["ResponseStatus"] = new JsonObject { ["Number"] = nummer, ["Text"] = text }, ["Content"] = inhalt });
}
