/*
 * Fetches Stripe balance transactions for a date range, enriches each one with its charge and
 * payment intent, and maps the result to StripeZahlungen records. GetBalanceTransactionAsync pages
 * through /v1/balance_transactions with a starting_after cursor. For every transaction with a
 * Source it also requests the charge, and when that charge names a payment intent it requests that
 * too. HoleZahlungsabsicht copies tax, payment method types and shipping data from the payment
 * intent onto the transaction. BefuelleZahlungen is a separate, later step that reads the
 * ChargeMetadata and ChargeOutcome filled during fetching, so it yields order numbers and seller
 * messages only for transactions that went through GetBalanceTransactionAsync.
 */
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using BalanceTransaction = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.StripeApi.BalanceTransaction;
using BalanceTransactionList = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.StripeApi.BalanceTransactionList;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Holds no connection state between calls; each fetch builds its own HttpClient, and only
    /// AbbruchToken is shared across calls.
    /// </summary>
    public class StripeApi
    {

        /// <summary>
        /// Set this before calling GetBalanceTransactionAsync; the default None never cancels.
        /// Cancelling aborts the running request and ends paging, and the method then returns what
        /// it has collected so far instead of throwing.
        /// </summary>
        public CancellationToken AbbruchToken { get; set; } = CancellationToken.None;

        /// <summary>
        /// The endpoint paths start with '/' because the base URL is trimmed of its trailing slash
        /// before they are appended.
        /// </summary>
        private readonly string _apiQuery_balance_transactions = "/v1/balance_transactions";
        private readonly string _apiQuery_charges = "/v1/charges";
        private readonly string _apiQuery_payment_intents = "/v1/payment_intents";

        /// <summary>
        /// Returns every balance transaction created between datumVon and datumBis, both bounds
        /// inclusive, in the order Stripe delivers them across pages, each enriched with charge and
        /// payment intent fields where available.
        /// </summary>
        public async Task<List<BalanceTransaction>> GetBalanceTransactionAsync(
    DateTime datumVon,
    DateTime datumBis,
    ApiClientKonfiguration parser)
        {
            // ApiPasswort is sent as the Bearer secret key, so a missing value fails here before
            // any request is made.
            if (parser == null) throw new ArgumentNullException(nameof(parser));
            if (string.IsNullOrWhiteSpace(parser.ApiPasswort)) throw new InvalidOperationException("Stripe API-Token (parser.ApiPasswort) fehlt.");

            // Page size sent with every request; Stripe's HasMore flag, not this number, decides
            // whether another page is fetched.
            const int limit = 100;
            // ToUniversalTime treats a Local or Unspecified DateTime as local time and shifts it
            // to UTC, while a Utc value passes unchanged; the bounds are sent as whole Unix
            // seconds.
            string createdGteUnix = new DateTimeOffset(datumVon.ToUniversalTime()).ToUnixTimeSeconds().ToString();
            string createdLteUnix = new DateTimeOffset(datumBis.ToUniversalTime()).ToUnixTimeSeconds().ToString();

            var alleDaten = new List<BalanceTransaction>();
            // Null on the first page, so the first request carries no starting_after parameter.
            string startingAfter = null;

            // One client per call, disposed together with the cancellation registration when the
            // method returns.
            using (var client = new HttpClient())
            {
                // CancelPendingRequests makes the awaited GetAsync throw, which the exception
                // filter at the end of the loop catches. The empty catch keeps a late callback
                // from throwing once the client is disposed.
                using (AbbruchToken.Register(() => { try { client.CancelPendingRequests(); } catch { } }))
                {
                    // Header (optional: parser.ApiLogin als Stripe-Account für Connect)
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", parser.ApiPasswort);

                    // A non-empty ApiLogin is sent as the Stripe-Account header so that requests
                    // run on behalf of that connected account; Remove first keeps the header from
                    // carrying two values.
                    if (!string.IsNullOrWhiteSpace(parser.ApiLogin))
                    {
                        client.DefaultRequestHeaders.Remove("Stripe-Account");
                        client.DefaultRequestHeaders.TryAddWithoutValidation("Stripe-Account", parser.ApiLogin);
                    }
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    bool hasMore = true;
                    int pageCount = 0;

                    try
                    {
                        // Ends when Stripe reports no more pages, when a page comes back empty, or
                        // when cancellation is requested between pages.
                        while (hasMore && !AbbruchToken.IsCancellationRequested)
                        {
                            pageCount++;
                            // Baue URL-Parameter
                            var qp = new List<string>
                {
                    $"created[gte]={Uri.EscapeDataString(createdGteUnix)}",
                    $"created[lte]={Uri.EscapeDataString(createdLteUnix)}",
                    $"limit={Uri.EscapeDataString(limit.ToString(CultureInfo.InvariantCulture))}"
                };
                            // The cursor is the Id of the last transaction on the previous page,
                            // so each request continues exactly after it.
                            if (!string.IsNullOrEmpty(startingAfter)) qp.Add($"starting_after={Uri.EscapeDataString(startingAfter)}");

                            string queryString = string.Join("&", qp);

                            // A base URL ending in '/' loses it here, so the join with the
                            // endpoint path has exactly one slash.
                            string basePath = (parser.ApiBaseUrl ?? string.Empty).TrimEnd('/');
                            string url = $"{basePath}{_apiQuery_balance_transactions}?{queryString}";

                            using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
                            {
                                string responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                                // Any non-success status on the list call aborts the whole fetch;
                                // transactions gathered from earlier pages are lost unless
                                // cancellation was requested at that moment.
                                if (!response.IsSuccessStatusCode)
                                    throw new InvalidOperationException($"Stripe BalanceTransactions Fehler {(int)response.StatusCode} ({response.StatusCode}) für URL: {url}\nResponse:\n{responseBody}");

                                // A body that deserializes to null, or a page with no data, is
                                // treated as the last page.
                                var liste = JsonConvert.DeserializeObject<BalanceTransactionList>(responseBody);
                                if (liste?.Data != null && liste.Data.Count > 0)
                                {

                                    // The cursor is taken before enrichment, so failures in the
                                    // per-transaction calls do not affect paging.
                                    startingAfter = liste.Data[liste.Data.Count - 1].Id;
                                    int addedCount = 0;
                                    foreach (var transaction in liste.Data)
                                    {

                                        // Falls eine Source vorhanden ist, Charges API abrufen
                                        if (!string.IsNullOrWhiteSpace(transaction.Source))
                                        {
                                            // The Source is used as the charge id. If the charge
                                            // request fails, the transaction is still added, only
                                            // without charge, metadata or payment intent fields.
                                            string chargeSource = transaction.Source.Trim();

                                            // Charges API
                                            using (HttpResponseMessage chargeResponse = await client.GetAsync(basePath + _apiQuery_charges + "/" + Uri.EscapeDataString(chargeSource)).ConfigureAwait(false))
                                            {
                                                if (chargeResponse.IsSuccessStatusCode)
                                                {
                                                    string chargeJson = await chargeResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                                                    var chargeObj = JsonConvert.DeserializeObject<JObject>(chargeJson);

                                                    transaction.ChargeObject = chargeObj;
                                                    transaction.ChargeId = chargeObj["id"]?.ToString();
                                                    // CreatedDate is filled only on this path, so
                                                    // transactions without a retrievable charge keep
                                                    // their earlier value.
                                                    transaction.CreatedDate = transaction.Created.ToString();
                                                    // Metadaten in Dictionary parsen für Zugriff wie 'ShopOrderNumber'
                                                    if (chargeObj["metadata"] is JObject metaObj)
                                                    {
                                                        // A metadata value that cannot become a string
                                                        // aborts the conversion, and ChargeMetadata is then
                                                        // null, which also removes the order-number lookup
                                                        // later.
                                                        try
                                                        {
                                                            transaction.ChargeMetadata = metaObj.ToObject<Dictionary<string, string>>();
                                                        }
                                                        catch
                                                        {
                                                            transaction.ChargeMetadata = null;
                                                        }
                                                    }

                                                    // neue Eigenschaften aus Charges extrahieren (amount_refunded, captured)
                                                    var amtRef = chargeObj["amount_refunded"];
                                                    // amount_refunded is read as a long; when it is
                                                    // missing or not an integer, AmountRefunded keeps
                                                    // its previous value.
                                                    if (amtRef != null && long.TryParse(amtRef.ToString(), out var ar)) transaction.AmountRefunded = ar;

                                                    var capturedTok = chargeObj["captured"];
                                                    bool capturedVal;
                                                    // A JSON boolean turns into "True" or "False"
                                                    // through ToString, which bool.TryParse accepts
                                                    // because it ignores case.
                                                    if (capturedTok != null && bool.TryParse(capturedTok.ToString(), out capturedVal)) transaction.Captured = capturedVal;

                                                    // Outcome aus der Charge extrahieren (Fraud-Informationen, Risk Level, seller_message etc.)
                                                    if (chargeObj["outcome"] is JObject outObj)
                                                    {
                                                        // If any outcome value is a nested object or array,
                                                        // the conversion throws, ChargeOutcome becomes null,
                                                        // and seller_message is unavailable for
                                                        // BefuelleZahlungen.
                                                        try
                                                        {
                                                            transaction.ChargeOutcome = outObj.ToObject<Dictionary<string, string>>();
                                                        }
                                                        catch
                                                        {
                                                            transaction.ChargeOutcome = null;
                                                        }
                                                    }

                                                    string stmt = chargeObj["statement_descriptor"]?.ToString();
                                                    // Only a non-empty charge descriptor overwrites the
                                                    // one the balance transaction already has.
                                                    if (!string.IsNullOrWhiteSpace(stmt)) transaction.statement_descriptor = stmt;

                                                    transaction.ChargeDescription = chargeObj["description"]?.ToString();
                                                    string pi = chargeObj["payment_intent"]?.ToString();
                                                    // The payment intent is requested only when the
                                                    // charge references one; a failed request is skipped
                                                    // and leaves the transaction without those fields.
                                                    if (!string.IsNullOrWhiteSpace(pi))
                                                    {
                                                        // PaymentIntent API
                                                        using (HttpResponseMessage piResponse = await client.GetAsync(basePath + _apiQuery_payment_intents + "/" + Uri.EscapeDataString(pi)).ConfigureAwait(false))
                                                        {

                                                            if (piResponse.IsSuccessStatusCode)
                                                            {
                                                                string piJson = await piResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                                                                var piObj = JsonConvert.DeserializeObject<JObject>(piJson);

                                                                // Copies tax, payment method types and shipping onto
                                                                // the transaction before the raw object is attached.
                                                                HoleZahlungsabsicht(transaction, piObj);
                                                                transaction.PaymentIntentObject = piObj;


                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Hinzufügen zur Liste
                                        alleDaten.Add(transaction);
                                        addedCount++;
                                    }

                                    Debug.WriteLine($"Stripe: Seite {pageCount} hinzugefügt: {addedCount} Datensätze. Gesamt: {alleDaten.Count}");
                                    // Stripe's has_more flag decides whether the loop asks for the
                                    // page after startingAfter.
                                    if (liste.HasMore)
                                    {
                                        hasMore = true;
                                    }
                                    else
                                    {
                                        hasMore = false;
                                    }
                                }
                                else
                                {
                                    hasMore = false;
                                }
                            }
                        }
                    }
                    catch (Exception) when (AbbruchToken.IsCancellationRequested)
                    {
                        Debug.WriteLine($"Stripe: GetBalanceTransactionAsync durch Benutzer abgebrochen. Gesammelt: {alleDaten.Count}");
                    }

                    Debug.WriteLine($"Stripe: GetBalanceTransactionAsync beendet. Gesamtanzahl Transaktionen: {alleDaten.Count}");
                }
            }

            // After a cancellation this list can be partial, and a page interrupted mid-enrichment
            // contributes only the transactions added before the abort.
            return alleDaten;
        }


        /// <summary>
        /// Fills payment-intent-derived fields on the transaction; with a null argument nothing
        /// changes.
        /// </summary>
        private void HoleZahlungsabsicht(BalanceTransaction balanceTransaction, JObject paymentIntentObj)
        {
            if (balanceTransaction == null || paymentIntentObj == null) return;

            // Umsatzsteuer (tax) aus metadata extrahieren, falls vorhanden
            // PaymentIntent.tax kann in metadata liegen (metadata.tax) oder ggf. als property
            string taxStr = paymentIntentObj["metadata"]?["tax"]?.ToString() ?? paymentIntentObj["tax"]?.ToString();
            // NumberStyles.Any with the invariant culture reads '.' as the decimal point and ','
            // as a thousands separator, so "19.5" gives 19.5 but "19,5" gives 195.
            if (!string.IsNullOrWhiteSpace(taxStr) && decimal.TryParse(taxStr, NumberStyles.Any, CultureInfo.InvariantCulture, out var taxVal))
            {
                balanceTransaction.PaymentIntentTax = taxVal;
            }
            else
            {
                // A missing or unparseable tax becomes zero rather than staying unset.
                balanceTransaction.PaymentIntentTax = decimal.Zero;
            }

            // payment_method_types auslesen (array) - vollständige Liste als kommagetrennten String speichern
            var pmTypesToken = paymentIntentObj["payment_method_types"];
            // Without payment_method_types the field keeps its previous value;
            // ["card","sepa_debit"] becomes "card, sepa_debit".
            if (pmTypesToken != null)
            {
                try
                {
                    var list = pmTypesToken.Select(t => t.ToString()).ToList();
                    string pmTypes = string.Join(", ", list);

                    balanceTransaction.PaymentMethodTypes = pmTypes;
                }
                catch
                {
                    balanceTransaction.PaymentMethodTypes = "";
                }
            }

            // shipping-Objekt extrahieren und auf BalanceTransaction mappen
            if (paymentIntentObj["shipping"] is JObject shipping)
            {
                // direkte Felder
                balanceTransaction.ShippingName = shipping["name"]?.ToString();
                // Shipping fields are overwritten only when a shipping object exists, and each one
                // may end up null when its key is absent.
                balanceTransaction.ShippingPhone = shipping["phone"]?.ToString();

                // verschachtelte Adresse
                if (shipping["address"] is JObject address)
                {
                    // Address fields are set only when shipping.address is an object.
                    balanceTransaction.ShippingCity = address["city"]?.ToString();
                    balanceTransaction.ShippingCountry = address["country"]?.ToString();
                    balanceTransaction.ShippingLine1 = address["line1"]?.ToString();
                    balanceTransaction.ShippingLine2 = address["line2"]?.ToString();
                    balanceTransaction.ShippingPostalCode = address["postal_code"]?.ToString();
                    balanceTransaction.ShippingState = address["state"]?.ToString();
                }
            }
        }

        /// <summary>
        /// Maps each enriched transaction to one StripeZahlungen in the same order, with no
        /// filtering or merging.
        /// </summary>
        public List<StripeZahlungen> BefuelleZahlungen(List<BalanceTransaction> kombinierteDaten, ApiClientKonfiguration configuration)
        {
            List<StripeZahlungen> zahlungen = new List<StripeZahlungen>();

            // Daten prüfen und Zahlungen befüllen
            foreach (var transaction in kombinierteDaten)
            {
                // Versuchen, order_id aus Metadaten zu holen
                string orderId = null;
                if (transaction?.ChargeMetadata != null)
                {
                    // ShopOrderNumber takes precedence. TryGetValue sets orderId to null when the
                    // key is missing, and a stored null value also falls through to order_id.
                    transaction.ChargeMetadata.TryGetValue("ShopOrderNumber", out orderId);
                    if (orderId == null)
                    {
                        transaction.ChargeMetadata.TryGetValue("order_id", out orderId);
                    }
                }

                // outcome seller_message extrahieren
                string sellerMessage = null;
                if (transaction?.ChargeOutcome != null)
                {
                    // seller_message comes from the charge outcome; without it Verkaufermitteilung
                    // stays null.
                    transaction.ChargeOutcome.TryGetValue("seller_message", out sellerMessage);
                }

                // Id prefers the Source, which is the charge id, over the transaction's own Id.
                // Both dates come from Created, converted from Unix seconds to the local calendar
                // date as dd.MM.yyyy. Amount and fee are in the smallest currency unit, so Amount
                // 1999 gives 19.99 and Fee 59 gives 0.59. The currency is upper-cased, for example
                // "eur" becomes "EUR".
                StripeZahlungen zahlung = new StripeZahlungen
                {
                    Id = string.IsNullOrWhiteSpace(transaction.Source) ? transaction.Id : transaction.Source,
                    Object = transaction.ObjectType,
                    ErstellDatum = DateTimeOffset.FromUnixTimeSeconds(transaction.Created).ToLocalTime().Date.ToString("dd.MM.yyyy"),
                    EingangsDatum = DateTimeOffset.FromUnixTimeSeconds(transaction.Created).ToLocalTime().Date.ToString("dd.MM.yyyy"),
                    Betrag = (decimal)(transaction?.Amount ?? 0) / 100,
                    Waehrung = transaction.Currency?.ToUpper(),
                    Beschreibung = transaction.Description,
                    Gebuehr = (decimal)(transaction?.Fee ?? 0) / 100,
                    StatementDescriptor = transaction.statement_descriptor,
                    Status = transaction.Status,
                    Verkaufermitteilung = sellerMessage,
                    Typ = transaction.Type,
                    OrderNumber = orderId,
                    Automatik = transaction.Automatic,
                    BalanceTransaction = transaction.BalanceTransactionBalance,
                    FailureBalanceTransaction = transaction.FailureBalanceTransaction,
                    FailureCode = transaction.FailureCode,
                    FailureMessage = transaction.FailureMessage,
                    LiveMode = transaction.LiveMode,
                    metadata = transaction.Metadata,
                    Methode = transaction.Method,
                    ReconciliationStatus = transaction.ReconciliationStatus,
                    SourceType = transaction.SourceType
                };

                zahlungen.Add(zahlung);


            }

            // The list is empty when the input list is empty.
            return zahlungen;
        }
    }
}
