// Stand-in for the Ralvitix API server: controller "FirmenServiceUpdate" (update jobs of the token's firm and their packages).
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

public static class FirmenServiceUpdate
{
    public static void Map(WebApplication app, Store store)
    {
        // -> the firm's oldest open job {Id, ZielVersion, Sha256, GroesseBytes, Status}, 204 if none; auth: Bearer
        app.MapGet("/FirmenServiceUpdate/GetAuftrag", (HttpRequest r) =>
        {
            if (store.Bearer(r) is not long firmenId) return Store.Unauthorized();
            var a = store.Read(_ => Crud.Alle(store, "FirmenServiceUpdateAuftraege").Where(x => Store.Long(x, "FirmenId") == firmenId && Store.Str(x, "Status") == "Offen")
                .OrderBy(x => Store.Long(x, "Id")).FirstOrDefault()?.DeepClone() as JsonObject);
            if (a is null) return Results.NoContent();
            a.Remove("PaketBase64");
            return Store.Json(a);
        });
        // -> the package (stored base64), 404 if the job is not the firm's
        app.MapGet("/FirmenServiceUpdate/Paket/{auftragId:long}", (long auftragId, HttpRequest r) =>
        {
            if (store.Bearer(r) is not long firmenId) return Store.Unauthorized();
            var b64 = store.Read(_ => Store.Str(Crud.Alle(store, "FirmenServiceUpdateAuftraege").FirstOrDefault(x => Store.Long(x, "Id") == auftragId && Store.Long(x, "FirmenId") == firmenId), "PaketBase64"));
            return b64 is null ? Results.Text($"Auftrag {auftragId} nicht gefunden", statusCode: 404) : Results.File(Convert.FromBase64String(b64), "application/zip", $"paket-{auftragId}.zip");
        });
    }
}
