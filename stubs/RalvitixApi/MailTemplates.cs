// Stand-in for the Ralvitix API server: controller "MailTemplates" (templates per firm, name and country; placeholders).
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class MailTemplates
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/MailTemplates");
        string Q(HttpRequest r, string n, string standard = "") => r.Query[n].ToString() is { Length: > 0 } v ? v : standard;

        g.MapGet("/GetTemplate/", (HttpRequest r) => Eins(store, r, true, "MailTemplates", F("FirmenId", Q(r, "firmaId", "-")), F("Name", Q(r, "name", "-")), F("LaenderId", Q(r, "landId", "317"))));
        // the firm's template with every {Feld} of the receiving firm (Firmen entry) filled in
        g.MapGet("/GetTemplateAnFirma/", (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            return store.Read(_ =>
            {
                var t = Alle(store, "MailTemplates").FirstOrDefault(x => Passt(x, new[] { F("FirmenId", Q(r, "firmaId", "-")), F("Name", Q(r, "name", "-")) }))?.DeepClone() as JsonObject;
                var firma = Alle(store, "Firmen").FirstOrDefault(f => Store.SameNumber(Store.Str(f, "Id"), Q(r, "empfaengerFirmaId", "-")));
                if (t is null || firma is null) return Results.Text("Template oder Empfängerfirma nicht gefunden", statusCode: 404);
                string text = Store.Str(t, "Text") ?? "";
                foreach (var (k, v) in firma) if (v is JsonValue) text = text.Replace("{" + k + "}", v.ToString(), StringComparison.OrdinalIgnoreCase);
                t["Text"] = text;
                return Store.Json(t);
            });
        });
        g.MapGet("/GetAlleTemplates/{firmaId:long}/{landId:long}", (long firmaId, long landId, HttpRequest r) => Liste(store, r, true, "MailTemplates", F("FirmenId", firmaId), F("LaenderId", landId)));
        g.MapGet("/GetAllePlatzhalter", (HttpRequest r) => Liste(store, r, true, "MailTemplatesPlatzhalter"));
        // json string -> status (409 if it exists)
        g.MapPost("/SetPlatzhalter", async (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            if ((await Store.ReadBody(r) as JsonValue)?.ToString() is not { Length: > 0 } name) return Results.Text("Platzhalter (JSON-String) erwartet", statusCode: 400);
            return store.Change(_ =>
            {
                var liste = store.Arr("MailTemplatesPlatzhalter");
                if (Alle(store, "MailTemplatesPlatzhalter").Any(p => Store.Str(p, "Name") == name)) return Results.Text($"Platzhalter '{name}' gibt es schon", statusCode: 409);
                liste.Add(new JsonObject { ["Id"] = Store.NextId(liste), ["Name"] = name, ["Status"] = true });
                return Results.Ok();
            });
        });
        g.MapPost("/SetMailTemplate", (HttpRequest r) => Anlegen(store, r, true, "MailTemplates"));
        g.MapPost("/UpdateTemplate", (HttpRequest r) => Aendern(store, r, true, "MailTemplates"));
    }
}
