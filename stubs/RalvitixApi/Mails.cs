// Stand-in for the Ralvitix API server: controller "Mails" (sending is recorded in the store's "Mails" outbox, nothing is delivered).
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Mails
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Mails");

        // json MailParameter {Empfaenger, Sender, Subject, Text, Passwort, Anhaenge, AnhaengeInhalte[{Name, Inhalt(base64)}]} -> status; auth: Bearer
        g.MapPost("/SendeMail", async (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            if (await Store.ReadBody(r) is not JsonObject m || string.IsNullOrWhiteSpace(Store.Str(m, "Empfaenger")))
                return Results.Text("MailParameter mit Empfaenger erwartet", statusCode: 400);
            var anhaenge = (m["AnhaengeInhalte"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Select(x => (JsonNode)new JsonObject { ["Name"] = Store.Str(x, "Name"), ["Bytes"] = Convert.FromBase64String(Store.Str(x, "Inhalt") ?? "").Length }).ToArray();
            return Ablegen(store, r, Store.Str(m, "Empfaenger")!, Store.Str(m, "Sender"), Store.Str(m, "Subject"), Store.Str(m, "Text"), anhaenge, null);
        });

        // multipart field "dateien" (PDFs) -> status; auth: Bearer
        g.MapPost("/SendeBelegMail/{mail}/{mitZaehlung:bool}", async (string mail, bool mitZaehlung, HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            if (!r.HasFormContentType) return Results.Text("multipart/form-data erwartet", statusCode: 400);
            var dateien = (await r.ReadFormAsync()).Files.GetFiles("dateien");
            if (dateien.Count == 0) return Results.Text("Keine Dateien (Feld 'dateien')", statusCode: 400);
            var anhaenge = dateien.Select(f => (JsonNode)new JsonObject { ["Name"] = f.FileName, ["Bytes"] = f.Length, ["Typ"] = f.ContentType }).ToArray();
            return Ablegen(store, r, mail, null, "Belege", null, anhaenge, mitZaehlung);
        });
    }

    private static IResult Ablegen(Store store, HttpRequest r, string an, string? von, string? betreff, string? text, JsonNode[] anhaenge, bool? mitZaehlung)
    {
        if (!an.Contains('@')) return Results.Text($"Empfänger '{an}' ist keine Mailadresse", statusCode: 400);
        store.Change(_ =>
        {
            var liste = store.Arr("Mails");
            liste.Add(new JsonObject
            {
                ["Id"] = Store.NextId(liste), ["FirmenId"] = store.Bearer(r), ["Empfaenger"] = an, ["Sender"] = von, ["Subject"] = betreff, ["Text"] = text,
                ["Anhaenge"] = new JsonArray(anhaenge), ["MitZaehlung"] = mitZaehlung, ["Datum"] = Store.Now(),
            });
            return 0;
        });
        return Results.Ok();
    }
}
