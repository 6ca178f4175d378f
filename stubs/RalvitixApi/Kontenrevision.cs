// Stand-in for the Ralvitix API server: controller "Kontenrevision" (account-sheet rows of one account sent for revision).
using System.Globalization;
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

public static class Kontenrevision
{
    // POST Kontenrevision/Kontenrevision/{konto}/{art}, json List<KontoblattZeile> -> plain text summary; the rows replace the stored ones of that account; auth: Bearer
    public static void Map(WebApplication app, Store store)
        => app.MapPost("/Kontenrevision/Kontenrevision/{konto}/{art}", async (string konto, string art, HttpRequest r) =>
        {
            if (store.Bearer(r) is not long firmenId) return Store.Unauthorized();
            if (await Store.ReadBody(r) is not JsonArray zeilen) return Results.Text("Liste erwartet", statusCode: 400);
            return store.Change(_ =>
            {
                var arr = store.Arr("Kontenrevision");
                foreach (var alt in Crud.Alle(store, "Kontenrevision").Where(x => Store.Long(x, "FirmenId") == firmenId && Store.Str(x, "Konto") == konto).ToList()) arr.Remove(alt);
                decimal saldo = 0;
                int offen = 0;
                foreach (var z in zeilen.OfType<JsonObject>().Select(z => (JsonObject)z.DeepClone()))
                {
                    z["Id"] = Store.NextId(arr); z["FirmenId"] = firmenId; z["Konto"] = konto; z["Art"] = art;
                    saldo += decimal.TryParse(Store.Str(z, "Betrag"), NumberStyles.Number, CultureInfo.InvariantCulture, out var b) ? b : 0;
                    if (string.IsNullOrWhiteSpace(Store.Str(z, "Ausgeziffert"))) offen++;
                    arr.Add(z);
                }
                return Crud.Text(string.Create(CultureInfo.InvariantCulture, $"Konto {konto}: {zeilen.Count} Buchungen, Saldo {saldo:0.00}, offen {offen}"));
            });
        });
}
