/*
 * Fetches WooCommerce orders for a date window, page by page, and turns each order's JSON into a
 * WooCommerceErloese revenue record. GetBestellungen collects the raw order objects, and
 * BefuelleErloese maps that list. The private helpers Iso, Dez and Datum format the query dates
 * and read numbers and dates leniently. BelegHerunterladen separately saves an invoice file from a
 * URL such as BelegUrl.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Ralvitix.LogikCS.Tools.Logger;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using ImportFormate = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;

#nullable disable

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// WooCommerce REST API v3 ({url} endet auf /wp-json/wc/v3): Bestellungen als Erloese.
    /// Auth: Basic key:secret; Paging ueber page/per_page und den Header X-WP-TotalPages.
    /// Die Rechnungs-URL liefert das Rechnungs-Plugin in meta_data (_wcpdf_invoice_url, _wcpdf_invoice_number).
    /// </summary>
    public class WooCommerceApi
    {
        /// <summary>
        /// Optional; while null, nothing is logged.
        /// </summary>
        public ILogger Logger { get; set; }
        /// <summary>
        /// Passed to each GetAsync and checked after every page, so a cancellation seen between
        /// pages ends the loop and returns the orders gathered so far.
        /// </summary>
        public CancellationToken AbbruchToken { get; set; } = CancellationToken.None;

        public async Task<List<JObject>> GetBestellungen(DateTime von, DateTime bis, ApiClientKonfiguration cfg)
        {
            var liste = new List<JObject>();
            using var client = new HttpClient();
            // The key falls back from ApiKey to key and the secret from ApiPasswort to secret,
            // joined as key:secret and Base64-encoded.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.ASCII.GetBytes($"{cfg.ApiKey ?? cfg.key}:{cfg.ApiPasswort ?? cfg.secret}")));
            // Trimming the trailing slash keeps the appended "/orders" from producing a double
            // slash.
            string basis = (cfg.ApiBaseUrl ?? cfg.url).TrimEnd('/');
            // seiten starts at 1 so the first page is always fetched; the header read below then
            // sets the real page count.
            int seite = 1, seiten = 1;
            do
            {
                string url = $"{basis}/orders?per_page=100&page={seite}&after={Iso(von)}&before={Iso(bis)}";
                using HttpResponseMessage antwort = await client.GetAsync(url, AbbruchToken).ConfigureAwait(false);
                string body = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                // Any failed page throws, and the pages already collected are discarded.
                if (!antwort.IsSuccessStatusCode)
                    throw new InvalidOperationException($"WooCommerce-Abruf fehlgeschlagen: HTTP {(int)antwort.StatusCode}. URL: {url} Antwort: {body}");
                // JArray.Parse throws if the body is not a JSON array; elements that are not
                // objects are dropped.
                liste.AddRange(JArray.Parse(body).OfType<JObject>());
                // With the header "3", pages 1 to 3 are fetched; a missing header leaves seiten
                // unchanged (one page on the first pass), and an unparsable one sets it to 0,
                // which ends the loop.
                if (antwort.Headers.TryGetValues("X-WP-TotalPages", out var w)) int.TryParse(w.FirstOrDefault(), out seiten);
                seite++;
            } while (seite <= seiten && !AbbruchToken.IsCancellationRequested);
            Logger?.Log($"WooCommerceApi: {liste.Count} Bestellung(en) abgerufen.", FehlerArten.Debug);
            return liste;
        }

        public List<ImportFormate.WooCommerceErloese> BefuelleErloese(List<JObject> bestellungen) =>
            bestellungen.Select(o =>
            {
                // Missing address objects become empty ones, so the country lookups below give
                // null instead of throwing.
                JObject re = o["billing"] as JObject ?? new JObject(), li = o["shipping"] as JObject ?? new JObject();
                // Returns the value of the first meta_data entry whose key matches, or an empty
                // string if there is none.
                string Meta(string key) => (string)(o["meta_data"] as JArray)?.FirstOrDefault(m => (string)m["key"] == key)?["value"] ?? string.Empty;
                // Net is derived as total minus total_tax: 119.00 - 19.00 gives 100.00.
                decimal brutto = Dez(o["total"]), steuer = Dez(o["total_tax"]), netto = brutto - steuer;
                string rechnungsnummer = Meta("_wcpdf_invoice_number");
                string belegUrl = Meta("_wcpdf_invoice_url");
                string ustId = Meta("_billing_vat_id");
                // Rechnungsdatum falls back to date_created when date_completed is missing.
                // Payment counts as "paid" only when date_paid parses. The VAT rate is rounded to
                // whole percent (19 / 100 * 100 = 19) and is 0 when net is 0. The shipping country
                // is used unless it is null, then the billing one. The file name uses the invoice
                // number, else the order number, and is empty without a URL. A VAT id marks the
                // order as B2B.
                return new ImportFormate.WooCommerceErloese
                {
                    WooCommerceBestellnummer = (string)o["id"] ?? string.Empty,
                    KundenNummer = (string)o["customer_id"] ?? string.Empty,
                    RechnungsId = rechnungsnummer,
                    Rechnungsnummer = rechnungsnummer,
                    Bestellnummer = (string)o["number"] ?? string.Empty,
                    TransaktionsId = (string)o["transaction_id"] ?? string.Empty,
                    Auftragsdatum = Datum(o["date_created"]),
                    Rechnungsdatum = Datum(o["date_completed"]) == DateTime.MinValue ? Datum(o["date_created"]) : Datum(o["date_completed"]),
                    Zahlungsdatum = Datum(o["date_paid"]),
                    Status = (string)o["status"] ?? string.Empty,
                    Bezahlungsstatus = Datum(o["date_paid"]) != DateTime.MinValue ? "paid" : "open",
                    Zahlungsart = (string)o["payment_method"] ?? string.Empty,
                    GesamtpreisBrutto = brutto,
                    UstBetrag = steuer,
                    UmsatzSteuerSatz = netto != 0 ? Math.Round(steuer / netto * 100m, 0) : 0m,
                    Waehrung = (string)o["currency"] ?? string.Empty,
                    Lieferland = (string)li["country"] ?? (string)re["country"] ?? string.Empty,
                    UstIdKunde = ustId,
                    BelegUrl = belegUrl,
                    BelegDateiname = string.IsNullOrEmpty(belegUrl) ? string.Empty : $"Rechnung_{(rechnungsnummer.Length > 0 ? rechnungsnummer : (string)o["number"])}.pdf",
                    IsB2B = ustId.Length > 0
                };
            }).ToList();

        /// <summary>Laedt einen Beleg von der URL in den Zielpfad; false bei einem HTTP-Fehler.</summary>
        public static bool BelegHerunterladen(string url, string zielPfad)
        {
            // Blocks the caller until the download finishes; an existing file at zielPfad is
            // overwritten.
            using var client = new HttpClient();
            using HttpResponseMessage antwort = client.GetAsync(url).GetAwaiter().GetResult();
            // On a non-success status, no file is written.
            if (!antwort.IsSuccessStatusCode) return false;
            File.WriteAllBytes(zielPfad, antwort.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
            return true;
        }

        /// <summary>
        /// Invariant format with no time-zone suffix, then URL-escaped so the colons are safe in
        /// the query string.
        /// </summary>
        private static string Iso(DateTime d) => Uri.EscapeDataString(d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
        /// <summary>
        /// A missing or unparsable value yields 0.
        /// </summary>
        private static decimal Dez(JToken t) => decimal.TryParse((string)t, NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : 0m;
        /// <summary>
        /// Newtonsoft may already have parsed the value as a DateTime; otherwise the text is
        /// parsed. DateTime.MinValue marks "missing" and is the value the mapping above compares
        /// against.
        /// </summary>
        private static DateTime Datum(JToken t) => t is JValue { Value: DateTime d } ? d : DateTime.TryParse((string)t, CultureInfo.InvariantCulture, DateTimeStyles.None, out var s) ? s : DateTime.MinValue;
    }
}
