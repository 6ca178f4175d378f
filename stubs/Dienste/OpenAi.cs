// Stand-in for OpenAI's chat completions API (POST /openai/v1/chat/completions, Bearer API key).
using System.Text.Json.Nodes;

namespace Dienste.Stub;

public static class OpenAi
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        var schluessel = seed["keys"]!.AsArray().Select(k => (string?)k).ToHashSet();
        var modelle = seed["models"]!.AsArray().Select(k => (string?)k).ToHashSet();
        var antworten = seed["answers"]!.AsObject();

        app.MapPost("/openai/v1/chat/completions", async (HttpContext ctx) =>
        {
            string kopf = ctx.Request.Headers.Authorization.ToString();
            if (!kopf.StartsWith("Bearer ") || !schluessel.Contains(kopf[7..]))
                return Fehler(401, "invalid_api_key", "Incorrect API key provided.");
            // The stream, temperature and other request options are never read, so stream true
            // still gets one JSON body here rather than OpenAI's server-sent event chunks.
            var anfrage = JsonNode.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync())!;
            string modell = (string?)anfrage["model"] ?? "";
            if (!modelle.Contains(modell)) return Fehler(404, "model_not_found", $"The model `{modell}` does not exist.");
            var nachrichten = anfrage["messages"]?.AsArray();
            if (nachrichten == null || nachrichten.Count == 0) return Fehler(400, "invalid_request_error", "'messages' must not be empty.");
            // the answer to the last user message: a seeded one, or one that says which question was received
            string frage = nachrichten.Last(n => (string?)n!["role"] == "user")!["content"] is JsonValue v ? v.ToString()
                : string.Join("", nachrichten.Last(n => (string?)n!["role"] == "user")!["content"]!.AsArray().Select(t => (string?)t!["text"]));
            string text = (string?)antworten[frage.Trim()] ?? $"Ich habe Ihre Frage erhalten ({frage.Trim().Length} Zeichen), kann sie aber nicht beantworten.";
            // Token usage is a quarter of the character count plus one, not a tokenizer count.
            return Results.Json(new JsonObject
            {
                ["id"] = "chatcmpl-" + Guid.NewGuid().ToString("N"), ["object"] = "chat.completion", ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["model"] = modell,
                ["choices"] = new JsonArray(new JsonObject
                {
                    ["index"] = 0, ["finish_reason"] = "stop",
                    ["message"] = new JsonObject { ["role"] = "assistant", ["content"] = text, ["refusal"] = null },
                }),
                ["usage"] = new JsonObject { ["prompt_tokens"] = frage.Length / 4 + 1, ["completion_tokens"] = text.Length / 4 + 1, ["total_tokens"] = frage.Length / 4 + text.Length / 4 + 2 },
            });
        });
    }

    private static IResult Fehler(int status, string code, string text) =>
        Results.Json(new JsonObject { ["error"] = new JsonObject { ["message"] = text, ["type"] = "invalid_request_error", ["param"] = null, ["code"] = code } }, statusCode: status);
}
