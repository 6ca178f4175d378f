// Stand-in for Mollie v2: methods / organizations/me (check), settlements and settlements/{id}/payments|refunds|chargebacks
// (limit + from cursor, _links.next.href, _embedded.<name>); Bearer <API key or access token>; "rate_limit": n answers the
// first n list requests with 429 + Retry-After: 1.
// Seed "mollie": {keys:[…], limit_max?, rate_limit?, settlements:[{id, reference, settledAt, createdAt, periods, payments:[…], refunds:[…], chargebacks:[…]}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Mollie
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        int gedrosselt = 0;
        bool Erlaubt(HttpRequest r) => Enthaelt(seed, "keys", Bearer(r));
        IResult Unberechtigt() => Json(new JsonObject { ["status"] = 401, ["title"] = "Unauthorized Request", ["detail"] = "Missing authentication, or failed to authenticate" }, 401);
        IResult Liste(HttpRequest r, string name, List<JsonObject> alle, params string[] ohne)
        {
            if (Interlocked.Increment(ref gedrosselt) <= ((int?)seed["rate_limit"] ?? 0))
            {
                r.HttpContext.Response.Headers.RetryAfter = "1";
                return Json(new JsonObject { ["status"] = 429, ["title"] = "Too Many Requests" }, 429);
            }
            int limit = Math.Clamp(Zahl(r, "limit", 50), 1, Math.Min(250, (int?)seed["limit_max"] ?? 250));
            string? von = r.Query["from"];
            int start = von is null ? 0 : Math.Max(0, alle.FindIndex(x => x["id"]?.ToString() == von));
            var seite = alle.Skip(start).Take(limit).Select(x => { var k = (JsonObject)x.DeepClone(); foreach (var o in ohne) k.Remove(o); return (JsonNode)k; }).ToList();
            JsonNode? weiter = start + limit < alle.Count ? new JsonObject { ["href"] = $"{r.Scheme}://{r.Host}{r.Path}?from={alle[start + limit]["id"]}&limit={limit}", ["type"] = "application/hal+json" } : null;
            return Json(new JsonObject { ["count"] = seite.Count, ["_embedded"] = new JsonObject { [name] = new JsonArray(seite.ToArray()) }, ["_links"] = new JsonObject { ["next"] = weiter } });
        }
        app.MapGet("/mollie/v2/methods", (HttpRequest r) => Erlaubt(r) ? Json(new JsonObject { ["count"] = 1, ["_embedded"] = new JsonObject { ["methods"] = new JsonArray(new JsonObject { ["id"] = "ideal" }) } }) : Unberechtigt());
        app.MapGet("/mollie/v2/organizations/me", (HttpRequest r) => Erlaubt(r) ? Json(new JsonObject { ["resource"] = "organization", ["id"] = "org_stub" }) : Unberechtigt());
        app.MapGet("/mollie/v2/settlements", (HttpRequest r) => Erlaubt(r) ? Liste(r, "settlements", Objekte(seed, "settlements").ToList(), "payments", "refunds", "chargebacks") : Unberechtigt());
        app.MapGet("/mollie/v2/settlements/{id}/{art}", (string id, string art, HttpRequest r) =>
            !Erlaubt(r) ? Unberechtigt()
            : art is not ("payments" or "refunds" or "chargebacks") ? Fehler(404, "Not Found")
            : Objekte(seed, "settlements").FirstOrDefault(s => s["id"]?.ToString() == id) is JsonObject s ? Liste(r, art, Hilfe.Liste(s, art).OfType<JsonObject>().ToList())
            : Json(new JsonObject { ["status"] = 404, ["title"] = "Not Found" }, 404));
    }
}
