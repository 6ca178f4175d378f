// Stand-in for the Ralvitix API server: controllers "DokumentenSoftware" and "StandardSoftware" (lists; assignment to a firm = Firmen entry).
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

public static class DokumentenSoftware
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/DokumentenSoftware/GetAlleDokumentenSoftware", (HttpRequest r) => Crud.Liste(store, r, false, "DokumentenSoftware"));
        app.MapPost("/DokumentenSoftware/SetDokumentSystemZuFirma", (HttpRequest r) => Zuweisen(store, r, null, "DokumentSoftware", "DokumentenSoftwareId"));
        app.MapPost("/DokumentenSoftware/SetDokumentSystemZuFirmaAdmin", (HttpRequest r) => Zuweisen(store, r, r.Query["firmenId"], "DokumentSoftware", "DokumentenSoftwareId"));
        app.MapGet("/StandardSoftware/GetAlleStandardSoftware", (HttpRequest r) => Crud.Liste(store, r, true, "StandardSoftware"));
        app.MapPost("/StandardSoftware/SetZuweisung", (HttpRequest r) => Zuweisen(store, r, null, "StandardProgramm", "StandardSoftwareId"));
        app.MapPost("/StandardSoftware/SetZuweisungAdmin", (HttpRequest r) => Zuweisen(store, r, r.Query["firmenId"], "StandardProgramm", "StandardSoftwareId"));
    }

    /// <summary>Body → Firmen[firmenId ?? token's firm].{feld}, and its Id → {idFeld}.</summary>
    private static async Task<IResult> Zuweisen(Store store, HttpRequest r, string? firmenId, string feld, string idFeld)
    {
        if (store.Bearer(r) is not long eigene) return Store.Unauthorized();
        if (await Store.ReadBody(r) is not JsonObject o) return Results.Text("JSON-Objekt erwartet", statusCode: 400);
        string id = string.IsNullOrEmpty(firmenId) ? eigene.ToString() : firmenId;
        return store.Change(_ =>
        {
            if (Crud.Alle(store, "Firmen").FirstOrDefault(f => Store.Str(f, "Id") == id) is not JsonObject firma) return Results.Text($"Firma {id} nicht gefunden", statusCode: 404);
            firma[feld] = o;
            firma[idFeld] = Store.Long(o, "Id");
            return Results.Ok();
        });
    }
}
