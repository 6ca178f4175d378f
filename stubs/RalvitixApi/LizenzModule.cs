// Stand-in for the Ralvitix API server: controller "LizenzModule" (licence modules; a firm's modules = LizenzModule_Firmen, set via Firmen).
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class LizenzModule
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/LizenzModule");
        g.MapGet("/GetAlleModule", (HttpRequest r) => Liste(store, r, true, "LizenzModule"));
        g.MapGet("/GetModuleFuerFirma/{firmaId:long}", (long firmaId, HttpRequest r) => Auth(store, r, true) ?? Store.Json(store.Read(_ => new System.Text.Json.Nodes.JsonArray(
            Alle(store, "LizenzModule").Where(m => Alle(store, "LizenzModule_Firmen").Any(z => Store.Long(z, "FirmenId") == firmaId && Store.Long(z, "LizenzModulId") == Store.Long(m, "Id")))
                .Select(m => m.DeepClone()).ToArray()))));
        g.MapGet("/GetLizenzModul/{id:long}", (long id, HttpRequest r) => Eins(store, r, true, "LizenzModule", F("Id", id)));
        g.MapPost("/SetLizenzModul", (HttpRequest r) => Anlegen(store, r, true, "LizenzModule"));
        g.MapPut("/UpdateLizenzModul", (HttpRequest r) => Aendern(store, r, true, "LizenzModule"));
        g.MapDelete("/DeleteLizenzModul/{id:long}", (long id, HttpRequest r) => Loeschen(store, r, true, "LizenzModule", F("Id", id)));
    }
}
