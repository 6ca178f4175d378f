// Stand-in for the provider APIs of the manual fetch: start-up and the seeded in-memory store.
// Usage: dotnet Anbieter.Stub.dll <port> <seed.json>   (127.0.0.1 only; each provider under its own path prefix, e.g. /paypal, /stripe)
using System.Net;
using System.Text.Json.Nodes;
using Anbieter.Stub;

if (args.Length < 2 || !int.TryParse(args[0], out int port)) { Console.Error.WriteLine("usage: Anbieter.Stub <port> <seed.json>"); return 2; }
var seed = JsonNode.Parse(File.ReadAllText(args[1]).Replace("{stub}", $"http://127.0.0.1:{port}"))!.AsObject(); // {stub} = own base URL (receipt links)

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = [] });
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
var app = builder.Build();
app.Use(async (ctx, next) => { await next(); Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}"); });

foreach (var (name, map) in new (string, Action<WebApplication, JsonObject>)[]
{
    ("paypal", PayPal.Map), ("stripe", Stripe.Map), ("klarna", Klarna.Map), ("mollie", Mollie.Map), ("easycredit", EasyCredit.Map), ("scalapay", Scalapay.Map),
    ("shopify", Shopify.Map), ("woocommerce", WooCommerce.Map), ("shopware", Shopware.Map), ("ebay", Ebay.Map), ("otto", Otto.Map), ("etsy", Etsy.Map),
    ("kaufland", Kaufland.Map), ("billbee", Billbee.Map), ("jtl", Jtl.Map), ("sevdesk", SevDesk.Map), ("easybill", EasyBill.Map)
})
    map(app, seed[name] as JsonObject ?? new JsonObject());

Console.WriteLine($"Anbieter stub on http://127.0.0.1:{port}/");
app.Run();
return 0;

namespace Anbieter.Stub
{
    public static class Hilfe
    {
        /// <summary>(user, password) of a Basic header, or null.</summary>
        public static (string, string)? Basic(HttpRequest r)
        {
            string h = r.Headers.Authorization.ToString();
            if (!h.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return null;
            try
            {
                string s = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(h[6..].Trim()));
                int i = s.IndexOf(':');
                return i < 0 ? null : (s[..i], s[(i + 1)..]);
            }
            catch (FormatException) { return null; }
        }

        public static string? Bearer(HttpRequest r)
        {
            string h = r.Headers.Authorization.ToString();
            return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h[7..].Trim() : null;
        }

        public static IResult Json(JsonNode n, int status = 200) => Results.Content(n.ToJsonString(), "application/json", statusCode: status);
        public static IResult Fehler(int status, string fehler) => Json(new JsonObject { ["error"] = fehler }, status);
        public static JsonArray Liste(JsonObject o, string name) => o[name] as JsonArray ?? (JsonArray)(o[name] = new JsonArray());
        public static IEnumerable<JsonObject> Objekte(JsonObject o, string name) => Liste(o, name).OfType<JsonObject>();
        public static JsonArray Kopie(IEnumerable<JsonNode> n) => new JsonArray(n.Select(x => x.DeepClone()).ToArray());
        public static bool Enthaelt(JsonObject o, string name, string? wert) => wert != null && Liste(o, name).Any(x => x?.ToString() == wert);
        public static int Zahl(HttpRequest r, string name, int standard) => int.TryParse(r.Query[name], out int z) ? z : standard;
        public static long? Lang(JsonNode? n) => long.TryParse(n?.ToString(), out long l) ? l : null;
        /// <summary>A date/time text (ISO, with or without offset; UTC when none) or unix seconds.</summary>
        public static DateTimeOffset? Zeit(string? s) =>
            string.IsNullOrEmpty(s) ? null : long.TryParse(s, out long u) ? DateTimeOffset.FromUnixTimeSeconds(u)
            : DateTimeOffset.TryParse(s, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out var d) ? d : null;
        public static bool Zwischen(JsonNode? wert, DateTimeOffset? von, DateTimeOffset? bis) =>
            Zeit(wert?.ToString()) is { } d && (von is null || d >= von) && (bis is null || d <= bis);
        /// <summary>A minimal PDF naming the document (receipt downloads).</summary>
        public static IResult Pdf(string titel) => Results.File(System.Text.Encoding.ASCII.GetBytes($"%PDF-1.4\n% {titel}\n%%EOF\n"), "application/pdf");
    }
}
