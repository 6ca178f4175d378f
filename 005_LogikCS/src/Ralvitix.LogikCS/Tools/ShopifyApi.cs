using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json.Linq;
using Ralvitix.LogikCS.Tools.Logger;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using ImportFormate = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;

#nullable disable

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Shopify Admin REST API (2025-01): Bestellungen (Erloese) und Shopify-Payments-Bilanztransaktionen (Zahlungen).
    /// Auth: X-Shopify-Access-Token; Paging ueber den Link-Header (rel="next").
    /// </summary>
    public class ShopifyApi
    {
        private const string ApiVersion = "/admin/api/2025-01";
        public ILogger Logger { get; set; }
        public CancellationToken AbbruchToken { get; set; } = CancellationToken.None;

        public List<JObject> GetBestellungen(DateTime von, DateTime bis, ApiClientKonfiguration cfg) =>
            AlleSeiten(cfg, $"{ApiVersion}/orders.json?status=any&limit=250&created_at_min={Iso(von)}&created_at_max={Iso(bis)}", "orders");

        public List<JObject> GetZahlungen(DateTime von, DateTime bis, ApiClientKonfiguration cfg) =>
            AlleSeiten(cfg, $"{ApiVersion}/shopify_payments/balance/transactions.json?limit=250&processed_at_min={Iso(von)}&processed_at_max={Iso(bis)}", "transactions");

        public List<ImportFormate.ShopifyErloese> BefuelleShopifyErloese(List<JObject> bestellungen)
        {
            var liste = new List<ImportFormate.ShopifyErloese>();
            foreach (JObject o in bestellungen)
            {
                JObject re = o["billing_address"] as JObject ?? new JObject(), li = o["shipping_address"] as JObject ?? new JObject();
                JToken pos = (o["line_items"] as JArray)?.FirstOrDefault() ?? new JObject();
                JToken steuer = (o["tax_lines"] as JArray)?.FirstOrDefault();
                DateTime erstellt = Datum(o["created_at"]);
                liste.Add(new ImportFormate.ShopifyErloese
                {
                    Name = (string)o["name"] ?? string.Empty,
                    Telefon = (string)o["phone"] ?? string.Empty,
                    Mail = (string)o["email"] ?? string.Empty,
                    ZahlDatum = Datum(o["processed_at"]),
                    Bezahlstatus = (string)o["financial_status"] ?? string.Empty,
                    BestellStatus = (string)o["fulfillment_status"] ?? string.Empty,
                    BestellStatusDatum = erstellt,
                    Waehrung = (string)o["currency"] ?? string.Empty,
                    GesamtNetto = Dez(o["subtotal_price"]),
                    VersandKosten = Dez(o["total_shipping_price_set"]?["shop_money"]?["amount"]),
                    Steuer = Dez(o["total_tax"]),
                    SummeGesamt = Dez(o["total_price"]),
                    Rabatt = Dez(o["total_discounts"]),
                    BestellDatum = erstellt,
                    AnzahlArtikel = (o["line_items"] as JArray)?.Sum(p => (int?)p["quantity"] ?? 0) ?? 0,
                    PositionName = (string)pos["name"] ?? string.Empty,
                    PositonPreis = Dez(pos["price"]),
                    ArtikelNummer = (string)pos["sku"] ?? string.Empty,
                    ReKundeVorNachname = (string)re["name"] ?? string.Empty,
                    ReAdresseZeile1 = (string)re["address1"] ?? string.Empty,
                    ReFirma = (string)re["company"] ?? string.Empty,
                    ReStadt = (string)re["city"] ?? string.Empty,
                    RePostleitzahl = (string)re["zip"] ?? string.Empty,
                    ReLand = (string)re["country_code"] ?? string.Empty,
                    LiVorNachname = (string)li["name"] ?? string.Empty,
                    LiAdresseZeile1 = (string)li["address1"] ?? string.Empty,
                    LiStadt = (string)li["city"] ?? string.Empty,
                    LiPostleitzahl = (string)li["zip"] ?? string.Empty,
                    LiVersandland = (string)li["country_code"] ?? string.Empty,
                    DatumStorno = Datum(o["cancelled_at"]),
                    ZahlungsArt = string.Join(", ", (o["payment_gateway_names"] as JArray)?.Select(g => g.ToString()) ?? Enumerable.Empty<string>()),
                    Id = (string)o["id"] ?? string.Empty,
                    Tags = (string)o["tags"] ?? string.Empty,
                    Quelle = (string)o["source_name"] ?? string.Empty,
                    TaxName = steuer is null ? string.Empty : $"{(string)steuer["title"]} {Dez(steuer["rate"]) * 100m:0.##}%",
                    TaxWert = Dez(steuer?["rate"]) * 100m,
                    PaymentId = (string)o["checkout_token"] ?? string.Empty
                });
            }
            return liste;
        }

        public List<ImportFormate.ShopifyZahlungen> BefuelleShopifyZahlungen(List<JObject> transaktionen) =>
            transaktionen.Select(t => new ImportFormate.ShopifyZahlungen
            {
                Datum = Datum(t["processed_at"]).ToString("dd.MM.yyyy"),
                Typ = (string)t["type"] ?? string.Empty,
                Bestellnummer = (string)t["source_order_id"] ?? string.Empty,
                TransaktionsId = (string)t["id"] ?? string.Empty,
                AuszahlungsId = (string)t["payout_id"] ?? string.Empty,
                AuszahlungsStatus = (string)t["payout_status"] ?? string.Empty,
                Betrag = Dez(t["amount"]),
                Gebuehr = Dez(t["fee"]),
                Netto = Dez(t["net"]),
                QuellTyp = (string)t["source_type"] ?? string.Empty,
                Zahlungsmethode = (string)t["payment_method_name"] ?? "shopify_payments",
                QuellId = (string)t["source_id"] ?? string.Empty,
                Waehrung = (string)t["currency"] ?? string.Empty
            }).ToList();

        private List<JObject> AlleSeiten(ApiClientKonfiguration cfg, string pfadUndAbfrage, string feld)
        {
            var liste = new List<JObject>();
            using var client = new HttpClient();
            client.DefaultRequestHeaders.TryAddWithoutValidation("X-Shopify-Access-Token", cfg.ApiToken ?? cfg.token);
            string url = (cfg.ApiBaseUrl ?? cfg.url).TrimEnd('/') + pfadUndAbfrage;
            while (url != null && !AbbruchToken.IsCancellationRequested)
            {
                using HttpResponseMessage antwort = client.GetAsync(url, AbbruchToken).GetAwaiter().GetResult();
                string body = antwort.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!antwort.IsSuccessStatusCode)
                    throw new InvalidOperationException($"Shopify-Abruf fehlgeschlagen: HTTP {(int)antwort.StatusCode}. URL: {url} Antwort: {body}");
                liste.AddRange((JObject.Parse(body)[feld] as JArray ?? new JArray()).OfType<JObject>());
                url = NaechsteSeite(antwort);
            }
            Logger?.Log($"ShopifyApi: {liste.Count} {feld} abgerufen.", FehlerArten.Debug);
            return liste;
        }

        /// <summary>Link: &lt;url&gt;; rel="next" → url, sonst null.</summary>
        private static string NaechsteSeite(HttpResponseMessage antwort)
        {
            if (!antwort.Headers.TryGetValues("Link", out var werte)) return null;
            foreach (string teil in string.Join(",", werte).Split(','))
                if (teil.Contains("rel=\"next\"")) return teil.Split(';')[0].Trim().Trim('<', '>');
            return null;
        }

        private static string Iso(DateTime d) => Uri.EscapeDataString(d.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
        private static decimal Dez(JToken t) => decimal.TryParse((string)t, NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : 0m;
        private static DateTime Datum(JToken t) => t is JValue { Value: DateTime d } ? d.ToLocalTime() : t is JValue { Value: DateTimeOffset o } ? o.LocalDateTime
            : DateTimeOffset.TryParse((string)t, CultureInfo.InvariantCulture, DateTimeStyles.None, out var s) ? s.LocalDateTime : DateTime.MinValue;
    }
}
