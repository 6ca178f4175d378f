// Stand-in for Microsoft Entra sign-in (client credentials token) and Microsoft Graph mail (sendMail, reading a mailbox); https only, as Microsoft's libraries require.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace Dienste.Stub;

public static class Graph
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        var mandanten = seed["tenants"]!.AsObject();          // tenant → { clientId: secret }
        var postfaecher = seed["mailboxes"]!.AsObject();      // tenant → [ address ]: who may send
        var tokens = new ConcurrentDictionary<string, (string Mandant, DateTime Ablauf)>();
        var eingang = new ConcurrentDictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
        var gesendet = new ConcurrentDictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);

        string Basis(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}";
        app.MapGet("/{tenant}/v2.0/.well-known/openid-configuration", (HttpContext ctx, string tenant) => Results.Json(new JsonObject
        {
            ["issuer"] = $"{Basis(ctx)}/{tenant}/v2.0", ["token_endpoint"] = $"{Basis(ctx)}/{tenant}/oauth2/v2.0/token",
            ["authorization_endpoint"] = $"{Basis(ctx)}/{tenant}/oauth2/v2.0/authorize", ["jwks_uri"] = $"{Basis(ctx)}/{tenant}/discovery/v2.0/keys",
            ["token_endpoint_auth_methods_supported"] = new JsonArray("client_secret_post"),
        }));

        app.MapPost("/{tenant}/oauth2/v2.0/token", async (HttpContext ctx, string tenant) =>
        {
            var form = await ctx.Request.ReadFormAsync();
            if (mandanten[tenant] is not JsonObject anwendungen)
                return AnmeldeFehler(400, "invalid_request", 90002, $"Tenant '{tenant}' not found.");
            if (form["grant_type"] != "client_credentials")
                return AnmeldeFehler(400, "unsupported_grant_type", 70003, "The app requested an unsupported grant type.");
            // The scope form field is never read here, whereas Entra rejects a client credentials
            // request that has no scope.
            if (anwendungen[form["client_id"].ToString()] is not JsonValue geheimnis)
                return AnmeldeFehler(400, "unauthorized_client", 700016, $"Application with identifier '{form["client_id"]}' was not found in the directory.");
            if (geheimnis.ToString() != form["client_secret"])
                return AnmeldeFehler(401, "invalid_client", 7000215, "Invalid client secret provided.");
            // The access token is 32 random bytes in Base64, known only to this stub's in-memory
            // table, whereas Entra issues a signed JWT that clients can decode.
            string token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            tokens[token] = (tenant, DateTime.UtcNow.AddHours(1));
            return Results.Json(new JsonObject { ["token_type"] = "Bearer", ["expires_in"] = 3599, ["ext_expires_in"] = 3599, ["access_token"] = token });
        });

        string? Mandant(HttpContext ctx)
        {
            string kopf = ctx.Request.Headers.Authorization.ToString();
            return kopf.StartsWith("Bearer ") && tokens.TryGetValue(kopf[7..], out var t) && t.Ablauf > DateTime.UtcNow ? t.Mandant : null;
        }

        app.MapPost("/graph/v1.0/users/{absender}/sendMail", async (HttpContext ctx, string absender) =>
        {
            if (Mandant(ctx) is not { } mandant) return GraphFehler(401, "InvalidAuthenticationToken", "Access token is empty or invalid.");
            if (postfaecher[mandant]?.AsArray().Any(a => string.Equals((string?)a, absender, StringComparison.OrdinalIgnoreCase)) != true)
                return GraphFehler(404, "ErrorInvalidUser", $"The requested user '{absender}' is invalid.");
            // Graph reads action parameters case-insensitively (the SDK sends "Message", "SaveToSentItems")
            var body = JsonNode.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync(), new JsonNodeOptions { PropertyNameCaseInsensitive = true })?.AsObject();
            if (body?["message"] is not JsonObject nachricht) return GraphFehler(400, "ErrorInvalidRequest", "The message is missing.");
            var empfaenger = nachricht["toRecipients"]?.AsArray().Select(r => (string?)r?["emailAddress"]?["address"]).ToList() ?? [];
            if (empfaenger.Count == 0 || empfaenger.Any(string.IsNullOrWhiteSpace))
                return GraphFehler(400, "ErrorInvalidRecipients", "At least one recipient is not valid.");
            var gespeichert = nachricht.DeepClone().AsObject();
            gespeichert["id"] = Guid.NewGuid().ToString("N");
            gespeichert["from"] = new JsonObject { ["emailAddress"] = new JsonObject { ["address"] = absender } };
            gespeichert["receivedDateTime"] = DateTime.UtcNow.ToString("o");
            foreach (var an in empfaenger)
                lock (eingang) eingang.GetOrAdd(an!, _ => []).Add(gespeichert);
            if ((bool?)body["saveToSentItems"] != false)
                lock (gesendet) gesendet.GetOrAdd(absender, _ => []).Add(gespeichert);
            return Results.StatusCode(202);
        });

        app.MapGet("/graph/v1.0/users/{postfach}/messages", (HttpContext ctx, string postfach) =>
            Mandant(ctx) == null ? GraphFehler(401, "InvalidAuthenticationToken", "Access token is empty or invalid.") : Liste(eingang, postfach));
        app.MapGet("/graph/v1.0/users/{postfach}/mailFolders/sentitems/messages", (HttpContext ctx, string postfach) =>
            Mandant(ctx) == null ? GraphFehler(401, "InvalidAuthenticationToken", "Access token is empty or invalid.") : Liste(gesendet, postfach));
    }

    private static IResult Liste(ConcurrentDictionary<string, List<JsonObject>> ordner, string postfach)
    {
        // All stored messages come back at once, with no $top, $skip or @odata.nextLink handling,
        // whereas Graph pages message lists, ten per page by default.
        lock (ordner)
            return Results.Json(new JsonObject { ["value"] = new JsonArray((ordner.TryGetValue(postfach, out var l) ? l : []).Select(m => m.DeepClone()).ToArray()) });
    }

    private static IResult AnmeldeFehler(int status, string fehler, int code, string text) => Results.Json(new JsonObject
    {
        ["error"] = fehler, ["error_description"] = $"AADSTS{code}: {text}", ["error_codes"] = new JsonArray(code), ["timestamp"] = DateTime.UtcNow.ToString("u"),
    }, statusCode: status);

    private static IResult GraphFehler(int status, string code, string text) =>
        Results.Json(new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = text } }, statusCode: status);
}
