// Stand-in for NextCloud's OCS provisioning API v1 (GET /nextcloud/ocs/v1.php/cloud/groups/{group}, Basic auth, OCS-APIRequest header).
using System.Text;
using System.Text.Json.Nodes;

namespace Dienste.Stub;

public static class NextCloud
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        var benutzer = seed["users"]!.AsObject();
        var gruppen = seed["groups"]!.AsObject();

        app.MapGet("/nextcloud/ocs/v1.php/cloud/groups/{gruppe}", (HttpContext ctx, string gruppe) =>
        {
            if (ctx.Request.Headers["OCS-APIRequest"] != "true")
                return Results.Json(new JsonObject { ["message"] = "CSRF check failed" }, statusCode: 412);
            string kopf = ctx.Request.Headers.Authorization.ToString();
            string[] teile = kopf.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(kopf[6..])).Split(':', 2) : [];
            // Any seeded user may list any group here; NextCloud allows this only to admins and to
            // the group's subadmins.
            if (teile.Length != 2 || (string?)benutzer[teile[0]] != teile[1])
                return Results.Json(Antwort("failure", 997, "Current user is not logged in", new JsonArray()), statusCode: 401);
            // OCS v1 answers a missing group with HTTP 200 and status code 404 in the envelope
            return gruppen[gruppe] is JsonArray mitglieder
                ? Results.Json(Antwort("ok", 100, "OK", new JsonObject { ["users"] = mitglieder.DeepClone() }))
                : Results.Json(Antwort("failure", 404, "The requested group could not be found", new JsonArray()));
        });
    }

    private static JsonObject Antwort(string status, int code, string text, JsonNode daten) => new()
    {
        ["ocs"] = new JsonObject
        {
            ["meta"] = new JsonObject { ["status"] = status, ["statuscode"] = code, ["message"] = text, ["totalitems"] = "", ["itemsperpage"] = "" },
            ["data"] = daten,
        },
    };
}
