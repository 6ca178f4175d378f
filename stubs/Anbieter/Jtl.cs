// Stand-in for JTL-Cloud: POST /jtl-cloud/oauth2/token (client_credentials; Basic id:secret or client_id/client_secret in the
// form; the client reads its URL from JTL_AUTH_TOKEN_URL) and GET /jtl-cloud/erp/v2/sales-invoices (Bearer + x-tenant-id;
// salesInvoiceDateAfter/Before on salesInvoiceDate; pageNumber/pageSize, hasNextPage).
// Seed "jtl": {clients:[{client, secret, tenants:[…]}], invoices:[{tenant, salesInvoiceId, salesInvoiceNumber, salesInvoiceDate, …}]}.
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Jtl
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        var tokens = new Dictionary<string, JsonObject>();
        app.MapPost("/jtl-cloud/oauth2/token", async (HttpRequest r) =>
        {
            var f = await r.ReadFormAsync();
            if (f["grant_type"] != "client_credentials") return Fehler(400, "unsupported_grant_type");
            var k = Basic(r) is { } b ? (Uri.UnescapeDataString(b.Item1), Uri.UnescapeDataString(b.Item2)) : (f["client_id"].ToString(), f["client_secret"].ToString());
            var c = Objekte(seed, "clients").FirstOrDefault(x => x["client"]?.ToString() == k.Item1 && x["secret"]?.ToString() == k.Item2);
            if (c is null) return Fehler(401, "invalid_client");
            string t = "jtl" + Guid.NewGuid().ToString("N");
            // The token stays valid for the life of the process. By OAuth 2.0, an access token is
            // only good for the expires_in seconds it was issued with, here 3600.
            lock (tokens) tokens[t] = c;
            return Json(new JsonObject { ["access_token"] = t, ["expires_in"] = 3600, ["token_type"] = "Bearer", ["scope"] = "erp" });
        });
        app.MapGet("/jtl-cloud/erp/v2/sales-invoices", (HttpRequest r) =>
        {
            JsonObject? c;
            lock (tokens) c = Bearer(r) is string t && tokens.TryGetValue(t, out var x) ? x : null;
            if (c is null) return Fehler(401, "invalid_token");
            string tenant = r.Headers["x-tenant-id"].ToString();
            if (!Enthaelt(c, "tenants", tenant)) return Fehler(403, "tenant not accessible");
            var treffer = Objekte(seed, "invoices").Where(i => i["tenant"]?.ToString() == tenant && Zwischen(i["salesInvoiceDate"], Zeit(r.Query["salesInvoiceDateAfter"]), Zeit(r.Query["salesInvoiceDateBefore"]))).ToList();
            int groesse = Math.Clamp(Zahl(r, "pageSize", 50), 1, Math.Min(100, (int?)seed["page_size_max"] ?? 100)), seite = Math.Max(1, Zahl(r, "pageNumber", 1));
            int seiten = (treffer.Count + groesse - 1) / groesse;
            return Json(new JsonObject { ["items"] = Kopie(treffer.Skip((seite - 1) * groesse).Take(groesse)), ["totalItems"] = treffer.Count, ["pageNumber"] = seite, ["pageSize"] = groesse, ["totalPages"] = seiten, ["hasNextPage"] = seite < seiten });
        });
    }
}
