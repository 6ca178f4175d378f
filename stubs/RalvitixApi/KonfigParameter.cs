// Stand-in for the Ralvitix API server: controller "KonfigParameter" (global encoding, config parameters).
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

public static class KonfigParameter
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/KonfigParameter");

        // -> text/plain encoding name (not JSON); auth: none
        g.MapGet("/GetGlobalEncoding", () =>
            store.Read(d => Store.Str(d, "GlobalEncoding")) is { Length: > 0 } encoding
                ? Results.Text(encoding, "text/plain; charset=utf-8")
                : Results.Text("Kein globales Encoding hinterlegt", statusCode: 404));

        // -> json GlobalConfig {Id, Name, Wert, ...}, 404 if unknown; auth: Bearer
        g.MapGet("/GetParameterMitName/{name}", (string name, HttpRequest req) =>
        {
            if (store.Bearer(req) is null) return Store.Unauthorized();
            var p = store.Read(d => store.Arr("GlobalConfig").OfType<JsonObject>()
                .FirstOrDefault(c => string.Equals(Store.Str(c, "Name"), name, StringComparison.OrdinalIgnoreCase))?.DeepClone());
            return p is null ? Results.Text($"Parameter '{name}' nicht gefunden", statusCode: 404) : Store.Json(p);
        });

        g.MapGet("/GetParameterMitId/{id:long}", (long id, HttpRequest r) => Crud.Eins(store, r, true, "GlobalConfig", Crud.F("Id", id)));
        g.MapGet("/GetAlleParameter", (HttpRequest r) => Crud.Liste(store, r, true, "GlobalConfig"));
        g.MapPost("/SetNewConfigParameter", (HttpRequest r) => Crud.Anlegen(store, r, true, "GlobalConfig", Antwort.Id, o =>
            Crud.Alle(store, "GlobalConfig").Any(c => string.Equals(Store.Str(c, "Name"), Store.Str(o, "Name"), StringComparison.OrdinalIgnoreCase)) ? $"Parameter '{Store.Str(o, "Name")}' gibt es schon" : null));
        g.MapPut("/UpdateParameter", (HttpRequest r) => Crud.Aendern(store, r, true, "GlobalConfig"));
        // -> json int seconds from parameter "WorkerServiceTime" (404 if not set); auth: none
        g.MapGet("/GetWorkerServiceTime", () => store.Read(_ => Store.Str(Crud.Alle(store, "GlobalConfig").FirstOrDefault(c => Store.Str(c, "Name") == "WorkerServiceTime"), "Wert")) is string w && int.TryParse(w, out var sek)
            ? Crud.Zahl(sek) : Results.Text("Parameter WorkerServiceTime fehlt", statusCode: 404));
    }
}
