/*
 * Fetches data from the Etsy Open API v3 with blocking HTTP calls and maps the JSON into import
 * records. It exchanges a refresh token for an access token, then reads payment-account ledger
 * entries and shop receipts page by page. RefreshZugriffsToken must come first, because AlleSeiten
 * sends the access token as a Bearer header. GetErloeseBestellungen chains both steps, while
 * GetTransactionAsync expects the token to be in cfg.ApiToken already. HTTP error statuses are not
 * thrown by the helpers; they return null and leave the message in LetzterAbrufFehler for the
 * caller. AbbruchToken is shared by every request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Ralvitix.ModelsCS;
using ImportFormate = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;

#nullable disable

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Etsy Open API v3: Zugriffstoken ueber den (rotierenden) Refresh-Token (v3/public/oauth/token),
    /// Zahlungskonto-Buchungen (ledger-entries) als Zahlungen und Bestellungen (receipts) als Erloese.
    /// Header x-api-key = Keystring (client); Paging ueber limit/offset und count; Betraege {amount, divisor}.
    /// </summary>
    public class EtsyApi
    {
        /// <summary>Basis-URL (konfigurierte url, sonst https://api.etsy.com).</summary>
        public string BasisUrl { get; set; } = "https://api.etsy.com";
        /// <summary>
        /// Passed to every request and checked between pages, so set it before calling the fetch
        /// methods.
        /// </summary>
        public CancellationToken AbbruchToken { get; set; } = CancellationToken.None;
        /// <summary>
        /// Holds only the latest failure text. GetErloeseBestellungen clears it first; the other
        /// methods leave an older message in place when they succeed.
        /// </summary>
        public string LetzterAbrufFehler { get; private set; } = string.Empty;

        public EtsyApi() { }

        public EtsyApi(ApiClientKonfiguration cfg)
        {
            // ApiBaseUrl takes precedence over url whenever it is not null. The trailing slash is
            // trimmed so paths starting with '/' can be appended directly.
            if (!string.IsNullOrWhiteSpace(cfg?.ApiBaseUrl ?? cfg?.url)) BasisUrl = (cfg.ApiBaseUrl ?? cfg.url).TrimEnd('/');
        }

        /// <summary>(Zugriffstoken, neuer Refresh-Token); (null, null) bei einem Fehler (LetzterAbrufFehler).</summary>
        public (string, string) RefreshZugriffsToken(string clientId, string refreshToken)
        {
            using var client = new HttpClient();
            // The response carries a new refresh token, which is returned as the second tuple item
            // so the caller can store it.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "refresh_token", ["client_id"] = clientId, ["refresh_token"] = refreshToken });
            using HttpResponseMessage antwort = client.PostAsync(BasisUrl.TrimEnd('/') + "/v3/public/oauth/token", form, AbbruchToken).GetAwaiter().GetResult();
            string body = antwort.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            // An error status sets LetzterAbrufFehler to the status code and body and returns
            // (null, null). Network failures and cancellation still throw from PostAsync.
            if (!antwort.IsSuccessStatusCode)
            {
                LetzterAbrufFehler = $"Etsy-Token: HTTP {(int)antwort.StatusCode} {body}";
                return (null, null);
            }
            JObject json = JObject.Parse(body);
            return ((string)json["access_token"], (string)json["refresh_token"]);
        }

        /// <summary>Zahlungskonto-Buchungen des Zeitraums (Zugriffstoken aus dem Token-Schritt in cfg.ApiToken).</summary>
        public async Task<List<ImportFormate.EtsyZahlungen>> GetTransactionAsync(DateTime von, DateTime bis, ApiClientKonfiguration cfg)
        {
            // AlleSeiten blocks, so it runs on the thread pool. The key string is cfg.client,
            // falling back to ApiLogin, and von/bis become Unix seconds.
            var eintraege = await Task.Run(() => AlleSeiten(cfg.client ?? cfg.ApiLogin, cfg.ApiToken, $"/v3/application/shops/{cfg.shop_id}/payment-account/ledger-entries?min_created={Unix(von)}&max_created={Unix(bis)}")).ConfigureAwait(false);
            // A null list means an HTTP error status; here it surfaces as an exception carrying
            // the stored message.
            if (eintraege == null) throw new InvalidOperationException(LetzterAbrufFehler);
            // Ledger amounts are divided by a fixed 100 rather than by a divisor, so amount 1234
            // gives 12.34. A missing or non-numeric reference_id becomes 0.
            return eintraege.Select(e => new ImportFormate.EtsyZahlungen
            {
                EintragId = (long?)e["entry_id"] ?? 0,
                SequenzNr = (long?)e["sequence_number"] ?? 0,
                Datum = DateTimeOffset.FromUnixTimeSeconds((long?)e["create_date"] ?? 0).LocalDateTime,
                Typ = (string)e["ledger_type"] ?? string.Empty,
                Beschreibung = (string)e["description"] ?? string.Empty,
                Waehrung = (string)e["currency"] ?? string.Empty,
                Betrag = ((decimal?)e["amount"] ?? 0m) / 100m,
                Saldo = ((decimal?)e["balance"] ?? 0m) / 100m,
                ReferenzId = long.TryParse((string)e["reference_id"], out long r) ? r : 0,
                ReferenzTyp = (string)e["reference_type"] ?? string.Empty,
                ReceiptId = (long?)e["receipt_id"] ?? 0
            }).ToList();
        }

        /// <summary>Bestellungen des Zeitraums; erneuert dazu den Token. Rueckgabe (Bestellungen, neuer Refresh-Token).</summary>
        public (List<JObject>, string) GetErloeseBestellungen(string keystring, string refreshToken, long shopId, DateTime von, DateTime bis)
        {
            LetzterAbrufFehler = string.Empty;
            var (zugriff, neuerRefresh) = RefreshZugriffsToken(keystring, refreshToken);
            // A failed token refresh returns (null, null). If only the receipt list fails, the
            // result is (null, new refresh token), so the rotated token is still handed back.
            if (zugriff == null) return (null, null);
            return (AlleSeiten(keystring, zugriff, $"/v3/application/shops/{shopId}/receipts?min_created={Unix(von)}&max_created={Unix(bis)}"), neuerRefresh);
        }

        /// <summary>
        /// Maps each receipt to one revenue record and throws on a null list. Versanddatum uses
        /// only the first shipment's notification timestamp, and only when it is an integer;
        /// otherwise it is DateTime.MinValue. Sales_Tax is tax plus VAT, and Bestellung_Netto is
        /// grandtotal minus both. Example: grandtotal 11900/100 with VAT 1900/100 gives 119.00, tax
        /// 19.00 and net 100.00.
        /// </summary>
        public List<ImportFormate.EtsyErloese> BefuelleErloese(List<JObject> bestellungen) =>
            bestellungen.Select(b =>
            {
                // A missing transactions array counts as empty, so the quantity sum is 0 and the
                // SKU list stays empty.
                var posten = b["transactions"] as JArray ?? new JArray();
                return new ImportFormate.EtsyErloese
                {
                    Verkaufsdatum = DateTimeOffset.FromUnixTimeSeconds((long?)b["create_timestamp"] ?? 0).LocalDateTime,
                    Bestell_ID = (string)b["receipt_id"],
                    Mitgliedsnummer_des_Kaeufer = (string)b["buyer_user_id"],
                    Name = (string)b["name"],
                    Anzahl_der_Artikel = posten.Sum(t => (int?)t["quantity"] ?? 0).ToString(CultureInfo.InvariantCulture),
                    Zahlungsmethode = (string)b["payment_method"],
                    Versanddatum = (b["shipments"] as JArray)?.FirstOrDefault()?["shipment_notification_timestamp"] is JToken v && v.Type == JTokenType.Integer ? DateTimeOffset.FromUnixTimeSeconds((long)v).LocalDateTime : DateTime.MinValue,
                    Strasse_1 = (string)b["first_line"],
                    Strasse_2 = (string)b["second_line"],
                    Stadt_des_Versands = (string)b["city"],
                    Bundesland_des_Versands = (string)b["state"],
                    Versand_Postleitzahl = (string)b["zip"],
                    Versandland = (string)b["country_iso"],
                    Waehrung = (string)b["grandtotal"]?["currency_code"],
                    Wert_der_Bestellung = Betrag(b["subtotal"]),
                    Nachlassbetrag = Betrag(b["discount_amt"]),
                    Versand = Betrag(b["total_shipping_cost"]),
                    Sales_Tax = Betrag(b["total_tax_cost"]) + Betrag(b["total_vat_cost"]),
                    Gesamtsumme = Betrag(b["grandtotal"]),
                    Status = (string)b["status"],
                    Bestellung_Netto = Betrag(b["grandtotal"]) - Betrag(b["total_tax_cost"]) - Betrag(b["total_vat_cost"]),
                    Kaeufer = (string)b["buyer_email"],
                    Typ_der_Bestellung = "online",
                    Bestandseinheit = string.Join(",", posten.Select(t => (string)t["sku"]).Where(s => !string.IsNullOrEmpty(s)))
                };
            }).ToList();

        /// <summary>Alle Seiten (results, count) einer Liste; null bei einem HTTP-Fehler (LetzterAbrufFehler).</summary>
        private List<JObject> AlleSeiten(string keystring, string zugriffsToken, string pfadUndFilter)
        {
            // Requests pages of 100 and advances offset by 100 until it reaches the count in the
            // latest response. Example: count 250 gives offsets 0, 100 and 200, then 300 stops the
            // loop. A missing count means a single page. A cancellation noticed between pages ends
            // the loop and returns the rows collected so far.
            var liste = new List<JObject>();
            using var client = new HttpClient();
            client.DefaultRequestHeaders.TryAddWithoutValidation("x-api-key", keystring);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", zugriffsToken);
            int offset = 0, anzahl;
            do
            {
                // pfadUndFilter must already contain a query string, because limit and offset are
                // appended with '&'.
                string url = $"{BasisUrl.TrimEnd('/')}{pfadUndFilter}&limit=100&offset={offset}";
                using HttpResponseMessage antwort = client.GetAsync(url, AbbruchToken).GetAwaiter().GetResult();
                string body = antwort.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!antwort.IsSuccessStatusCode)
                {
                    LetzterAbrufFehler = $"Etsy: HTTP {(int)antwort.StatusCode} bei {url}: {body}";
                    return null;
                }
                JObject json = JObject.Parse(body);
                liste.AddRange((json["results"] as JArray ?? new JArray()).OfType<JObject>());
                anzahl = (int?)json["count"] ?? 0;
                offset += 100;
            } while (offset < anzahl && !AbbruchToken.IsCancellationRequested);
            return liste;
        }

        /// <summary>
        /// Etsy money objects are amount divided by divisor, so 2599 with divisor 100 gives 25.99.
        /// A null token gives 0, and a missing divisor or one below 1 counts as 1.
        /// </summary>
        private static decimal Betrag(JToken geld) => geld == null || geld.Type == JTokenType.Null ? 0m : ((decimal?)geld["amount"] ?? 0m) / Math.Max(1m, (decimal?)geld["divisor"] ?? 1m);
        /// <summary>
        /// ToUniversalTime treats a DateTime of Unspecified kind as local time before it is
        /// converted to seconds.
        /// </summary>
        private static long Unix(DateTime d) => new DateTimeOffset(d.ToUniversalTime()).ToUnixTimeSeconds();
    }
}
