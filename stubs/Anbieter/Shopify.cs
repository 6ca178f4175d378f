// Stand-in for the Shopify Admin API 2025-01 under /myshopify: graphql.json (check: { shop { name } }), orders.json
// (created_at_min/max) and shopify_payments/balance/transactions.json (processed_at_min/max); limit + cursor paging through
// page_info and the Link header (rel="next"); X-Shopify-Access-Token.
// Seed "shopify": {tokens:[…], shop_name?, limit_max?, orders:[{id, name, created_at, …}], transactions:[{id, processed_at, …}]}.
using System.Text;
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Shopify
{
    private const string Basis = "/myshopify/admin/api/2025-01";

    public static void Map(WebApplication app, JsonObject seed)
    {
        bool Erlaubt(HttpRequest r) => Enthaelt(seed, "tokens", r.Headers["X-Shopify-Access-Token"].ToString());
        IResult Unberechtigt() => Json(new JsonObject { ["errors"] = "[API] Invalid API key or access token (unrecognized login or wrong password)" }, 401);
        app.MapPost(Basis + "/graphql.json", (HttpRequest r) => Erlaubt(r) ? Json(new JsonObject { ["data"] = new JsonObject { ["shop"] = new JsonObject { ["name"] = seed["shop_name"]?.ToString() ?? "Stub-Shop" } } }) : Unberechtigt());
        foreach (var (pfad, liste, datum) in new[] { ("/orders.json", "orders", "created_at"), ("/shopify_payments/balance/transactions.json", "transactions", "processed_at") })
            app.MapGet(Basis + pfad, (HttpRequest r) =>
            {
                if (!Erlaubt(r)) return Unberechtigt();
                int limit = Math.Clamp(Zahl(r, "limit", 50), 1, Math.Min(250, (int?)seed["limit_max"] ?? 250));
                string min = r.Query[datum + "_min"].ToString(), max = r.Query[datum + "_max"].ToString();
                int offset = 0;
                if (r.Query["page_info"].ToString() is { Length: > 0 } cursor)
                {   // the cursor carries the filters; Shopify rejects other filters next to page_info
                    if (min.Length + max.Length > 0) return Json(new JsonObject { ["errors"] = new JsonObject { ["page_info"] = "Invalid value." } }, 400);
                    string[] teile = Encoding.UTF8.GetString(Convert.FromBase64String(cursor)).Split('|');
                    (min, max, offset) = (teile[0], teile[1], int.Parse(teile[2]));
                }
                var treffer = Objekte(seed, liste).Where(o => Zwischen(o[datum], Zeit(min), Zeit(max))).ToList();
                // Only a next link is written. Shopify also sends a rel="previous" link on pages
                // after the first, which this stub never gives.
                if (offset + limit < treffer.Count)
                    r.HttpContext.Response.Headers["Link"] = $"<{r.Scheme}://{r.Host}{r.Path}?limit={limit}&page_info={Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes($"{min}|{max}|{offset + limit}")))}>; rel=\"next\"";
                return Json(new JsonObject { [liste] = Kopie(treffer.Skip(offset).Take(limit)) });
            });
    }
}
