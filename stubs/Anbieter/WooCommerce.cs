// Stand-in for the WooCommerce REST API v3 under /woocommerce/wp-json/wc/v3: index (check), orders (after/before on
// date_created, page/per_page, X-WP-Total/X-WP-TotalPages) and the invoice PDFs linked in meta_data (_wcpdf_invoice_url,
// served under /woocommerce/rechnung/{nr}.pdf); Basic <consumer key:secret>.
// Seed "woocommerce": {keys:[{key, secret}], orders:[{id, number, date_created, total, total_tax, meta_data:[…], …}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class WooCommerce
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        bool Erlaubt(HttpRequest r) => Basic(r) is { } k && Objekte(seed, "keys").Any(c => c["key"]?.ToString() == k.Item1 && c["secret"]?.ToString() == k.Item2);
        IResult Unberechtigt() => Json(new JsonObject { ["code"] = "woocommerce_rest_cannot_view", ["message"] = "Sorry, you cannot list resources.", ["data"] = new JsonObject { ["status"] = 401 } }, 401);
        app.MapGet("/woocommerce/wp-json/wc/v3", (HttpRequest r) => Erlaubt(r) ? Json(new JsonObject { ["namespace"] = "wc/v3", ["routes"] = new JsonObject() }) : Unberechtigt());
        app.MapGet("/woocommerce/wp-json/wc/v3/orders", (HttpRequest r) =>
        {
            if (!Erlaubt(r)) return Unberechtigt();
            // WordPress reads after/before without offset as site time (UTC here)
            var treffer = Objekte(seed, "orders").Where(o => Zwischen(o["date_created"], Zeit(r.Query["after"]), Zeit(r.Query["before"]))).ToList();
            int proSeite = Math.Clamp(Zahl(r, "per_page", 10), 1, Math.Min(100, (int?)seed["per_page_max"] ?? 100)), seite = Math.Max(1, Zahl(r, "page", 1));
            int seiten = (treffer.Count + proSeite - 1) / proSeite;
            if (seite > Math.Max(1, seiten)) return Json(new JsonObject { ["code"] = "rest_post_invalid_page_number" }, 400);
            r.HttpContext.Response.Headers["X-WP-Total"] = treffer.Count.ToString();
            r.HttpContext.Response.Headers["X-WP-TotalPages"] = seiten.ToString();
            return Json(Kopie(treffer.Skip((seite - 1) * proSeite).Take(proSeite)));
        });
        app.MapGet("/woocommerce/rechnung/{nr}.pdf", (string nr) =>
            Objekte(seed, "orders").Any(o => o["meta_data"] is JsonArray m && m.Any(x => x?["key"]?.ToString() == "_wcpdf_invoice_number" && x?["value"]?.ToString() == nr)) ? Pdf("Rechnung " + nr) : Results.NotFound());
    }
}
