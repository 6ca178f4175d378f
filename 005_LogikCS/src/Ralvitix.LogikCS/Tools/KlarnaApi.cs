/*
 * Collects Klarna orders for a date range and turns them into payment rows. GetTransactionAsync
 * builds a Basic-auth header and shares one HttpClient across three stages. First, payout pages
 * are filtered by scheduled date, with a buffer added after the end of the period. Second, each
 * payout's transactions yield order references and the fee summed per capture. Third, the order
 * details are fetched with bounded parallelism, filtered by creation time, and stamped with those
 * fees. AbbruchToken is checked in every loop and cancels pending requests. BefuelleZahlungen maps
 * the returned orders to KlarnaZahlungen rows, one per capture id.
 */
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using KlarnaApiAntwort = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.KlarnaApi;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Anbindung an die Klarna-APIs (Settlements und Order Management).
    /// Ermittelt über die Payouts eines Zeitraums die zugehörigen Bestellungen samt Gebühren je Capture
    /// und wandelt die Bestelldetails in Zahlungszeilen um.
    /// </summary>
    public class KlarnaApi
    {
        #region Constructor
        /// <summary>
        /// The instance holds no connection state; Logger and AbbruchToken are set through
        /// properties before GetTransactionAsync is called.
        /// </summary>
        public KlarnaApi() { }
        #endregion

        #region Fields
        /// <summary>
        /// Used as the SemaphoreSlim count in step 3, so at most this many order-detail requests
        /// are in flight at once.
        /// </summary>
        private const int MAX_PARALLEL_BESTELLDETAILS = 10;
        /// <summary>
        /// Added to bisUtc to form the upper bound for payout scheduled dates. A period ending on
        /// the 10th of a 31-day month admits payouts scheduled up to the 9th of the next month.
        /// </summary>
        private const int PAYOUT_VERZUG_PUFFER_TAGE = 30;

        /// <summary>
        /// Path pieces are appended directly to configuration.ApiUrl, e.g. ApiUrl +
        /// "/settlements/v1" + "/payouts". Each begins with '/', so the base URL must not end with
        /// one.
        /// </summary>
        private readonly string _apiQuery_orderManagement = "/ordermanagement";
        private readonly string _apiQuery_orders = "/v1/orders";
        private readonly string _apiQuery_settlements = "/settlements/v1";
        private readonly string _apiQuery_payouts = "/payouts";
        private readonly string _apiQuery_transactions = "/transactions";
        #endregion

        #region publics

        /// <summary>
        /// Logger für die Fehler- und Ablaufprotokollierung. Optional – wenn gesetzt, 
        /// werden Ablauf, Fehler und manueller Abbruch protokolliert.
        /// </summary>
        public Logger.ILogger Logger { get; set; }

        /// <summary>
        /// Cancellation-Token für manuellen Abbruch. 
        /// Default ist ein nicht-abbrechbares <see cref="CancellationToken.None"/>, d. h. ohne 
        /// Setzen dieser Property läuft der Abruf ohne Abbruchmöglichkeit.
        /// </summary>
        public CancellationToken AbbruchToken { get; set; } = CancellationToken.None;

        #endregion

        /// <summary>
        /// 3-Schritt-Ablauf:
        ///   1. GET /settlements/v1/payouts
        ///      → alle Payouts, gefiltert auf scheduled_date innerhalb des Zeitraums (zzgl. Payout-Puffer nach bisUtc).
        ///   2. Je relevantem Payout ein GET 
        ///      /settlements/v1/transactions?payment_reference=PAYOUTREF
        ///      → Order-IDs des Zeitraums sowie die Gebühr je Capture.
        ///   3. Je Order-ID die Bestelldetails (/ordermanagement/v1/orders/{id}) parallel abrufen,
        ///      auf das Erstelldatum im Zeitraum filtern und die Gebühr je Capture eintragen.
        /// </summary>
        /// <param name="datumVon">Beginn des Zeitraums.</param>
        /// <param name="datumBis">Ende des Zeitraums.</param>
        /// <param name="configuration">Klarna-Merchant-Konfiguration.</param>
        public async Task<List<KlarnaApiAntwort>> GetTransactionAsync(DateTime datumVon, DateTime datumBis, ApiClientKonfiguration configuration)
        {
            // Filled only after all order tasks finish, so a cancellation that interrupts step 3
            // leaves it empty.
            var kombinierteDaten = new List<KlarnaApiAntwort>();
            // Writes back into the caller's configuration object, so the fallback base URL
            // (trailing '/' trimmed to match the leading '/' of each path) persists after this
            // call.
            if (string.IsNullOrWhiteSpace(configuration.ApiUrl)) configuration.ApiUrl = configuration.ApiBaseUrl?.TrimEnd('/');
            // Basic authentication: "login:password", ASCII-encoded and then Base64-encoded.
            string credentials = configuration.ApiLogin + ":" + configuration.ApiPasswort;
            string base64authorization = Convert.ToBase64String(Encoding.ASCII.GetBytes(credentials));

            // ToUniversalTime treats a DateTime of unspecified kind as local time. All later
            // comparisons run against these UTC bounds.
            DateTime vonUtc = datumVon.ToUniversalTime();
            DateTime bisUtc = datumBis.ToUniversalTime();
            // Obergrenze für Payout-Auswahl (Puffer für Verzug/Bankdauer)
            DateTime payoutOberGrenzeUtc = bisUtc.AddDays(PAYOUT_VERZUG_PUFFER_TAGE);

            // Logs the caller's original, non-converted values.
            Logger?.Log($"GetTransactionAsync (Klarna): Start. Zeitraum {datumVon:yyyy-MM-dd HH:mm:ss} bis {datumBis:yyyy-MM-dd HH:mm:ss}.", FehlerArten.Info);

            // Ein HttpClient für alle Abfragen dieses Durchlaufs
            using (var httpClient = ErzeugeHttpClient())
            {
                // Beim Abbruch laufende/ausstehende Requests abbrechen
                var token = AbbruchToken;
                // When the token fires, every request still running on the shared client is
                // aborted. Exceptions in the callback are swallowed so they do not surface in the
                // code that triggers cancellation. The registration is disposed before the client.
                using (token.Register(() => { try { httpClient.CancelPendingRequests(); } catch { /* ignorieren */ } }))
                {
                // Header einmal setzen (Basic-Authentifizierung: Benutzername + Passwort als Base64)
                httpClient.DefaultRequestHeaders.Clear();
                // The headers live on DefaultRequestHeaders, so every request in all three steps
                // carries them, including the parallel ones. TryAddWithoutValidation skips
                // header-format checks.
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Klarna-Integrator", "Ralvitix");
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", "Basic " + base64authorization);
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Accept", "application/json");

                // The filter catches exceptions only while cancellation is requested. Any other
                // HTTP, JSON or deserialisation exception propagates to the caller.
                try
                {
                    // 1) Passende Payouts ermitteln
                    List<string> relevantePayouts = await RelevantePayoutsAbrufen(httpClient, configuration, vonUtc, payoutOberGrenzeUtc).ConfigureAwait(false);
                    // A count of zero is normal when no payout falls in the window; steps 2 and 3
                    // then do nothing.
                    Logger?.Log($"GetTransactionAsync (Klarna): {relevantePayouts.Count} relevante(r) Payout(s) im Zeitraum gefunden.", FehlerArten.Info);

                    // 2) Zu jedem Payout die Order-IDs und die Gebühren je Capture holen
                    var gefundeneLinie = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    // Keeps the first-seen order of ids, while gefundeneLinie (case-insensitive)
                    // rejects repeats.
                    var relevanteOrderIds = new List<string>();
                    // Fees for the same capture id are added across payouts. A capture with 1.50
                    // in one payout and 0.25 in another ends at 1.75.
                    var gebuehrenProCaptureId = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);
                    foreach (var paymentReference in relevantePayouts)
                    {
                        // Stops requesting further payouts. Step 3 still runs, but each order task
                        // returns at once while cancellation is set.
                        if (AbbruchToken.IsCancellationRequested) break;

                        var (orderIdsFuerPayout, gebuehrenFuerPayout) = await OrderIdsFuerPayoutAbrufen(httpClient, configuration, paymentReference, vonUtc, bisUtc).ConfigureAwait(false);
                        foreach (var orderId in orderIdsFuerPayout)
                        {
                            // HashSet.Add returns false for an id already seen, so an order
                            // referenced by several payouts, or several times in one, is fetched
                            // only once.
                            if (gefundeneLinie.Add(orderId))
                                relevanteOrderIds.Add(orderId);
                        }
                        // Gebühr: Summe je Capture über alle Payouts
                        foreach (var eintrag in gebuehrenFuerPayout)
                            gebuehrenProCaptureId[eintrag.Key] = gebuehrenProCaptureId.TryGetValue(eintrag.Key, out var bisherige) ? bisherige + eintrag.Value : eintrag.Value;
                    }
                    // The count logged here is of distinct order references, before the
                    // creation-time filter in step 3.
                    Logger?.Log($"GetTransactionAsync (Klarna): {relevanteOrderIds.Count} SALE-Transaktion(en) im Zeitraum gefunden, hole Bestelldetails ({MAX_PARALLEL_BESTELLDETAILS} parallel)...", FehlerArten.Info);

                    // 3) Bestelldetails je gefundener Bestellung abrufen, parallel mit Parallelitätsbegrenzung
                    var ergebnisse = new ConcurrentBag<KlarnaApiAntwort>();

                    // The semaphore is disposed only after Task.WhenAll, so no task can release it
                    // after disposal.
                    using (var semaphore = new SemaphoreSlim(MAX_PARALLEL_BESTELLDETAILS))
                    {
                        // Select is lazy. Task.WhenAll enumerates it and starts every lambda, and
                        // each runs until it blocks on the semaphore.
                        var aufgaben = relevanteOrderIds.Select(async orderId =>
                        {
                            // Tasks that reach this check after cancellation skip their request
                            // entirely.
                            if (AbbruchToken.IsCancellationRequested) return;

                            // Waits for one of the MAX_PARALLEL_BESTELLDETAILS slots. The release
                            // in finally frees it even when the request throws.
                            await semaphore.WaitAsync().ConfigureAwait(false);
                            try
                            {
                                // Returns null on an HTTP error status or when cancellation
                                // prevents the request, and such orders are left out.
                                var apiAntwort = await BestellDetailsAbrufen(httpClient, configuration, orderId).ConfigureAwait(false);
                                // Orders without a creation time cannot be placed in the period
                                // and are dropped.
                                if (apiAntwort != null && apiAntwort.CreatedAt != null)
                                {
                                    // Step 2 compared only the date part at midnight; this check
                                    // uses the full time. For a period ending at 15:00, an order
                                    // created at 16:00 that day passes step 2 (00:00 ≤ 15:00) but
                                    // is dropped here.
                                    var auftragszeit = apiAntwort.CreatedAt.Value.ToUniversalTime();

                                    // Nur Bestellungen, die im Zeitraum erstellt wurden
                                    if (auftragszeit >= vonUtc && auftragszeit <= bisUtc)
                                    {
                                        // Gebühr je Capture eintragen (0, wenn keine Gebühr zur Capture gefunden wurde)
                                        if (apiAntwort.Captures != null)
                                        {
                                            // Mutates the deserialized captures, so
                                            // BefuelleZahlungen later reads Gebuehr directly from
                                            // them.
                                            foreach (var capture in apiAntwort.Captures)
                                            {
                                                // Captures without an id get no fee entry and keep
                                                // whatever Gebuehr they were deserialized with.
                                                if (capture?.CaptureId == null) continue;
                                                // The lookup is case-insensitive, matching the
                                                // dictionary's comparer. A capture with no fee entry
                                                // gets 0.
                                                capture.Gebuehr = gebuehrenProCaptureId.TryGetValue(capture.CaptureId, out var g) ? g : 0;
                                            }
                                        }

                                        // ConcurrentBag tolerates adds from concurrent tasks but
                                        // keeps no order, so the result list order is arbitrary.
                                        ergebnisse.Add(apiAntwort);
                                    }
                                }
                            }
                            finally
                            {
                                // Releasing in finally keeps one failing request from blocking the
                                // remaining tasks permanently.
                                semaphore.Release();
                            }
                        });

                        // If any task throws, WhenAll rethrows after all tasks finish, and
                        // ergebnisse is not copied.
                        await Task.WhenAll(aufgaben).ConfigureAwait(false);
                    }

                    // Runs only when all tasks completed without an exception.
                    kombinierteDaten.AddRange(ergebnisse);
                }
                catch (Exception) when (AbbruchToken.IsCancellationRequested)
                {
                    // Manueller Abbruch – stiller Abschluss mit bisher gesammelten Bestellungen
                    Logger?.Log($"GetTransactionAsync (Klarna): HTTP-Anfrage durch Benutzer abgebrochen. Gesammelt: {kombinierteDaten.Count}.", FehlerArten.Info);
                }
                } // ENDE using token.Register(...)
            } // ENDE using httpClient

            // Also runs after a handled cancellation, logging whatever count the list holds at
            // that point.
            Logger?.Log($"GetTransactionAsync (Klarna): Ende. {kombinierteDaten.Count} Bestellung(en) insgesamt.", FehlerArten.Info);
            // The list is empty, never null.
            return kombinierteDaten;
        }

        /// <summary>
        /// Ruft die Klarna-Payouts ab und ermittelt die <c>payment_reference</c>-Werte der für den Zeitraum relevanten Payouts.
        /// Klarna-Datumsfelder liegen im Format jjjj-mm-tt oder jjjj-mm-ttThh:mm:ssZ vor → normalisiert in DateTime.
        /// </summary>
        private async Task<List<string>> RelevantePayoutsAbrufen(
            HttpClient httpClient, 
            ApiClientKonfiguration configuration, 
            DateTime vonUtc, 
            DateTime bisUtcMitPuffer)
        {
            // Only the first page is built here (offset 0, 100 per page); later pages use the full
            // next_page URL returned by Klarna.
            var candidateUrl = $"{configuration.ApiUrl}{_apiQuery_settlements}{_apiQuery_payouts}?offset=0&limit=100";
            var relevantePayoutRefs = new List<string>();

            // Leaves the loop when there is no next page, on an error status, or when cancellation
            // is requested between pages.
            while (!AbbruchToken.IsCancellationRequested)
            {
                // Passing the token makes GetAsync throw on cancellation, which
                // GetTransactionAsync's filtered catch handles. ResponseHeadersRead returns after
                // the headers; the body is read in full on the next line.
                using (var response = await httpClient.GetAsync(candidateUrl, HttpCompletionOption.ResponseHeadersRead, AbbruchToken).ConfigureAwait(false))
                {
                    // The body is read before the status check so an error response can be logged.
                    string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        // Kuerze caps the logged body at 1000 characters.
                        Logger?.Log($"KlarnaApi.RelevantePayoutsAbrufen: HTTP {(int)response.StatusCode} {response.ReasonPhrase}. Response: {Kuerze(body, 1000)}", FehlerArten.Fehler);
                        // References from earlier pages are kept, so a failure on page 3 still
                        // yields the payouts of pages 1 and 2.
                        return relevantePayoutRefs; // Bisher gefundene Payouts trotzdem zurückgeben.
                    }

                    // JObject.Parse throws if the body is not a JSON object, and this exception is
                    // not caught here.
                    var wurzel = JObject.Parse(body);
                    var payoutsToken = wurzel["payouts"];
                    // A page without a "payouts" key ends paging, with no look at next_page.
                    if (payoutsToken == null) return relevantePayoutRefs;

                    // A "payouts" value that is not an array is handled by the else branch, which
                    // pages on.
                    if (payoutsToken is JArray payoutsArray)
                    {
                        foreach (var eintrag in payoutsArray)
                        {
                            // SCHRITT 1: Datum prüfen
                            // 'scheduled_date' → nur der Datums-Teil wird verwendet.
                            var scheduledDate = eintrag["scheduled_date"]?.ToString();
                            // Only the date part counts. If vonUtc carries a time (e.g. 08:00), a
                            // payout scheduled that same day normalizes to 00:00 and is excluded.
                            DateTime? scheduledDatum = DatumNormalisieren(scheduledDate);
                            // Payouts with a missing or unparseable scheduled_date are skipped
                            // without logging.
                            if (scheduledDatum == null) continue;

                            // Payout liegt innerhalb des Zeitraums (inkl. Puffer)
                            if (scheduledDatum.Value >= vonUtc && scheduledDatum.Value <= bisUtcMitPuffer)
                            {
                                // SCHRITT 2: Payout-Referenz übernehmen (unabhängig vom Status)
                                var payment_reference = eintrag["payment_reference"]?.ToString();
                                // The payout's status is not checked; empty references are skipped
                                // and duplicates are kept.
                                if (!string.IsNullOrEmpty(payment_reference))
                                    relevantePayoutRefs.Add(payment_reference);
                                continue; // innerhalb des Filterzeitraums
                            }
                        }   /* foreach (var eintrag in payoutsArray) - Ende Einzelrecord */

                        // next_page is an absolute URL and replaces candidateUrl wholesale.
                        candidateUrl = wurzel["next_page"]?.ToString() ?? string.Empty;
                        if (string.IsNullOrWhiteSpace(candidateUrl)) break;
                    }
                    else
                    {
                        // Keine Payout-Liste auf dieser Seite → mit der nächsten Seite („next_page“) fortfahren, falls vorhanden.
                        string nextPage = wurzel["next_page"]?.ToString();
                        if (string.IsNullOrEmpty(nextPage)) return relevantePayoutRefs;
                        candidateUrl = nextPage;
                    }

                }
            } /* while (!AbbruchToken.IsCancellationRequested) - END */

            // Reached after the last page or when cancellation is requested between pages.
            return relevantePayoutRefs;
        }

        /// <summary>
        /// Ruft über settlements/v1/transactions die Order-IDs ab, die zu einem Payout gehören und im Zeitraum erstellt wurden. 
        /// Gibt ein Tupel zurück aus:
        ///   (1) Liste der Order-IDs (= <c>order_reference</c>),
        ///   (2) Dictionary der Gebühren je Capture: capture_id → Summe der fees_tax_amount.
        /// </summary>
        private async Task<(List<string> orderIds, Dictionary<string, decimal> gebuehrenProCaptureId)> OrderIdsFuerPayoutAbrufen(
            HttpClient httpClient, 
            ApiClientKonfiguration configuration, 
            string paymentReference, 
            DateTime vonUtc, 
            DateTime bisUtc)
        {
            // Both collections are local to one payout; GetTransactionAsync merges them across
            // payouts.
            var orderIds = new List<string>();
            // Case-insensitive keys, consistent with the merge dictionary in GetTransactionAsync.
            var gebuehrenProCaptureId = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);

            // Reuses configuration.ApiUrl as completed in GetTransactionAsync.
            var apiUrl = $"{configuration.ApiUrl}{_apiQuery_settlements}{_apiQuery_transactions}";
            // payment_reference is URL-escaped. Settlement currency is fixed to EUR, merchant id
            // comes from configuration, and up to 500 entries come per page.
            var apiParameter = $"?payment_reference={Uri.EscapeDataString(paymentReference)}" 
                + $"&settlements_currency=EUR&merchant_id={configuration.ApiIdEigenesUnternehmen}&limit=500";
            // Subsequent pages replace this with next_page.
            var apiUrlKomplett = apiUrl + apiParameter;

            // Pages through the payout's transactions until there is no next page, a failure, or a
            // cancellation.
            while (!AbbruchToken.IsCancellationRequested)
            {
                // A cancellation here throws OperationCanceledException out of this method.
                using (var response = await httpClient.GetAsync(apiUrlKomplett, HttpCompletionOption.ResponseHeadersRead, AbbruchToken).ConfigureAwait(false))
                {
                    string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // An error on a later page keeps ids and fees from earlier pages of this
                    // payout.
                    if (!response.IsSuccessStatusCode)
                    {
                        Logger?.Log($"KlarnaApi.OrderIdsFuerPayoutAbrufen: Payout {paymentReference}, HTTP {(int)response.StatusCode} {response.ReasonPhrase}. Response: {Kuerze(body, 1000)}", FehlerArten.Fehler);
                        // break leaves the loop and returns the partial tuple, so the caller moves
                        // on to the next payout.
                        break; // einzelner Payout fehlgeschlagen → restliche Payouts weiterverarbeiten
                    }

                    // Parse errors propagate and abort the whole run in GetTransactionAsync unless
                    // cancellation is set.
                    var wurzel = JObject.Parse(body);
                    var captures = wurzel["captures"] as JArray;
                    // A page without a "captures" array ends paging for this payout.
                    if (captures == null)
                        return (orderIds, gebuehrenProCaptureId);

                    foreach (var capture in captures)
                    {
                        // May be null; such a capture still contributes order ids but no fee.
                        string captureId = capture["capture_id"]?.ToString();
                        // Missing, null or unparseable fee values become 0.
                        decimal gebuehrCapture = GebuehrAusToken(capture["fees_tax_amount"]);

                        // Captures without an "orders" array contribute neither ids nor fees.
                        var orders = capture["orders"] as JArray;
                        if (orders == null) continue;
                        // Ensures a capture's fee is recorded once even when several of its orders
                        // fall in the period.
                        bool gebuehrErfasst = false;
                        foreach (var order in orders)
                        {
                            // Klarna-Datumsfelder: jjjj-mm-tt oder jjjj-mm-ttThh:mm:ssZ → normalisiert vergleichen
                            DateTime? createdAt = DatumNormalisieren(order["created_at"]?.ToString());
                            // Orders with a missing or unreadable created_at are skipped.
                            if (createdAt == null) continue;

                            // Nur Bestellungen, die im Zeitraum erstellt wurden
                            if (createdAt.Value >= vonUtc && createdAt.Value <= bisUtc) 
                            {
                                // Duplicates are possible here; GetTransactionAsync removes them
                                // with its HashSet.
                                string referenz = order["order_reference"]?.ToString();
                                if (!string.IsNullOrEmpty(referenz))
                                    orderIds.Add(referenz);

                                // A fee is recorded only if the capture has an id, a non-zero fee,
                                // and at least one order in the period. A capture with fee 2.00
                                // and two in-range orders adds 2.00 once.
                                if (!gebuehrErfasst && !string.IsNullOrEmpty(captureId) && gebuehrCapture != 0)
                                {
                                    // If the same capture id appears in another entry or on
                                    // another page, its fee is added to the existing sum.
                                    gebuehrenProCaptureId[captureId] = gebuehrenProCaptureId.TryGetValue(captureId, out var bisherige) ? bisherige + gebuehrCapture : gebuehrCapture;
                                    gebuehrErfasst = true;
                                }
                            }
                        }
                    }

                    // A missing or empty next_page ends paging normally.
                    string nextPage = wurzel["next_page"]?.ToString();
                    if (string.IsNullOrEmpty(nextPage)) break;
                    // Replaces the whole URL, query included, with the one Klarna supplies.
                    apiUrlKomplett = nextPage;
                }
            } /* while (!AbbruchToken.IsCancellationRequested) - END */

            // Also reached when cancellation stops paging between pages.
            return (orderIds, gebuehrenProCaptureId);
        }

        /// <summary>
        /// Ruft die Bestelldetails einer einzelnen Bestellung ab.
        /// </summary>
        private async Task<KlarnaApiAntwort> BestellDetailsAbrufen(HttpClient httpClient, ApiClientKonfiguration configuration, string orderId)
        {
            // The order id is escaped because it becomes a path segment.
            var apiUrl = $"{configuration.ApiUrl}{_apiQuery_orderManagement}{_apiQuery_orders}/{Uri.EscapeDataString(orderId)}";

            // Every path inside returns, so the loop runs at most once. It only makes a cancelled
            // run skip the request and return null.
            while (!AbbruchToken.IsCancellationRequested)
            {

                // A fresh request message per call; the shared default headers are added by the
                // client.
                using (var request = new HttpRequestMessage(HttpMethod.Get, apiUrl))
                using (var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, AbbruchToken).ConfigureAwait(false))
                {
                    // Read before the status check so the error body can be logged.
                    string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        // 404 o. ä. → Bestellung überspringen
                        Logger?.Log($"KlarnaApi.BestellDetailsAbrufen: HTTP {(int)response.StatusCode} {response.ReasonPhrase} bei orderId={orderId}. Response: {Kuerze(body, 1000)}", FehlerArten.Fehler);
                        // Null tells the caller to skip this order; the other parallel requests go
                        // on.
                        return null;
                    }

                    // Json.NET maps the body onto KlarnaApiAntwort. A body of "null" yields null,
                    // which the caller filters.
                    return JsonConvert.DeserializeObject<KlarnaApiAntwort>(body);
                }
            } /* while (!AbbruchToken.IsCancellationRequested) - END */

            // Reached only when cancellation was already requested on entry.
            return null;
        }

        #region Helper

        /// <summary>
        /// Erzeugt einen HttpClient mit automatischer Dekomprimierung (GZip/Deflate).
        /// </summary>
        private static HttpClient ErzeugeHttpClient()
        {
            // Responses in gzip or deflate are unpacked transparently before the body is read.
            var handler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };

            // The client owns the handler and disposes it with itself in GetTransactionAsync's
            // using block.
            return new HttpClient(handler);
        }

        /// <summary>
        /// Kürzt einen Antworttext auf max. <paramref name="max"/> Zeichen (z.B. für Log-Ausgabe des Response-Bodys).
        /// </summary>
        private static string Kuerze(string text, int max)
        {
            // Null or empty text yields an empty string, so log messages never show "null".
            if (string.IsNullOrEmpty(text)) return string.Empty;
            // A 1500-character body with max 1000 becomes the first 1000 characters plus "…", 1001
            // characters in all.
            return text.Length <= max ? text : text.Substring(0, max) + "…";
        }

        /// <summary>
        /// Wandelt die Klarna-Bestellungen in Zahlungszeilen um: je Capture eine Zeile
        /// (mit den Daten der ersten Bestellposition der Capture); jede Capture-ID wird nur einmal übernommen.
        /// </summary>
        public List<KlarnaZahlungen> BefuelleZahlungen(List<KlarnaApiAntwort> kombinierteDaten)
        {
            // Rows are returned in the order their captures are first met.
            List<KlarnaZahlungen> neueDaten = new List<KlarnaZahlungen>();
            // Case-insensitive set of capture ids already turned into a row, shared across all
            // orders.
            HashSet<string> gefundeneLinie = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Null or empty input yields an empty list, not null.
            if (kombinierteDaten == null || kombinierteDaten.Count == 0) return neueDaten;

            // je Bestellung → Captures → Bestellpositionen

            foreach (var apiAntwort in kombinierteDaten)
            {
                // Reads the captures, with fees already set, that GetTransactionAsync attached.
                var captures = apiAntwort.Captures;
                foreach (var capture in captures)
                {
                    var orderLines = capture.OrderLines;
                    // Captures without order lines produce no row.
                    if (orderLines == null) continue;
                    foreach (var order in orderLines)
                    {
                        // A null capture id becomes the empty string, so all id-less captures
                        // share one key and only the first yields a row.
                        string captureId = capture.CaptureId != null ? capture.CaptureId.ToString() : string.Empty;
                        // Once a capture has a row, its further order lines are skipped, so each
                        // row carries the first order line's quantity, prices and tax.
                        if (gefundeneLinie.Contains(captureId)) continue; // Capture bereits übernommen
                        
                        // Amounts are divided by 100. BetragErfasst and BetragErstattet are order
                        // totals and repeat on every capture row of one order. TaxRate uses
                        // Math.Round's default banker's rounding: 1950 gives 20 and 1850 gives 18.
                        // String.Join treats null parts as empty, so a missing title leaves a
                        // leading space.
                        KlarnaZahlungen zahlung = new KlarnaZahlungen
                        {
                            // Beträge liefert Klarna in Cent → Division durch 100
                            Auftragsdatum = apiAntwort.CreatedAt.HasValue ? Convert.ToDateTime(apiAntwort.CreatedAt).ToString("dd.MM.yyyy") : string.Empty,
                            Rechnungsdatum = capture.CapturedAt.HasValue ? Convert.ToDateTime(capture.CapturedAt).ToString("dd.MM.yyyy") : string.Empty,
                            Zahldatum = capture.CapturedAt.HasValue ? Convert.ToDateTime(capture.CapturedAt).ToString("dd.MM.yyyy") : string.Empty, // Buchungsdatum 2 des Exports (Capture), nicht das Ablaufdatum der Autorisierung
                            Bestellnummer = apiAntwort.MerchantReference1 != null ? apiAntwort.MerchantReference1.ToString() : string.Empty,
                            Transaktionscode = apiAntwort.KlarnaReference != null ? apiAntwort.KlarnaReference.ToString() : string.Empty,
                            Erfasst = captureId,
                            BetragErfasst = apiAntwort.CapturedAmount == 0 ? 0 : (Convert.ToDecimal(apiAntwort.CapturedAmount) / 100),
                            BetragErstattet = apiAntwort.RefundedAmount == 0 ? 0 : (Convert.ToDecimal(apiAntwort.RefundedAmount) / 100),
                            Status = apiAntwort.Status != null ? apiAntwort.Status.ToString() : string.Empty,
                            Zahlart = !(apiAntwort.InitialPaymentMethod == null || apiAntwort.InitialPaymentMethod.Description == null) ? apiAntwort.InitialPaymentMethod.Description.ToString() : string.Empty,
                            Menge = order.Quantity,
                            Mengeneinheit = order.QuantityUnit != null ? order.QuantityUnit.ToString() : string.Empty,
                            Nettobetrag = order.UnitPrice == 0 ? 0 : (Convert.ToDecimal(order.UnitPrice) / 100),
                            GesamtpreisNetto = order.TotalAmount == 0 ? 0 : (Convert.ToDecimal(order.TotalAmount) / 100),
                            Waehrung = apiAntwort.PurchaseCurrency != null ? apiAntwort.PurchaseCurrency.ToString() : string.Empty,
                            Kaufland = apiAntwort.PurchaseCountry != null ? apiAntwort.PurchaseCountry.ToString() : string.Empty,
                            UstSatz1 = order.TaxRate != null ? (int)Math.Round(Convert.ToDecimal(order.TaxRate) / 100) : 0,
                            UstBetrag1 = order.TotalTaxAmount == 0 ? 0 : (Convert.ToDecimal(order.TotalTaxAmount) / 100),
                            Laendercode = apiAntwort.Locale != null ? apiAntwort.Locale.ToString() : string.Empty,
                            Gebuehr = capture.Gebuehr,
                            
                            RechnungsadresseName = String.Join(" ", apiAntwort.BillingAddress?.Title?.ToString(), apiAntwort.BillingAddress?.GivenName?.ToString(), apiAntwort.BillingAddress?.FamilyName?.ToString()),
                            RechnungsadresseStrasseUndNummer = String.Join(" ", apiAntwort.BillingAddress?.StreetAddress?.ToString(), apiAntwort.BillingAddress?.StreetAddress2?.ToString()),
                            RechnungsadressePlz = apiAntwort.BillingAddress?.PostalCode != null ? apiAntwort.BillingAddress.PostalCode.ToString() : string.Empty,
                            RechnungsadresseStadt = apiAntwort.BillingAddress?.City != null ? apiAntwort.BillingAddress.City.ToString() : string.Empty,
                            RechnungsadresseBundesland = apiAntwort.BillingAddress?.Region != null ? apiAntwort.BillingAddress.Region.ToString() : string.Empty,
                            RechnungsadresseLand = apiAntwort.BillingAddress?.Country != null ? apiAntwort.BillingAddress.Country.ToString() : string.Empty,
                            LieferadresseName = String.Join(" ", apiAntwort.ShippingAddress?.Title?.ToString(), apiAntwort.ShippingAddress?.GivenName?.ToString(), apiAntwort.ShippingAddress?.FamilyName?.ToString()),
                            LieferadresseStrasse = String.Join(" ", apiAntwort.ShippingAddress?.StreetAddress?.ToString(), apiAntwort.ShippingAddress?.StreetAddress2?.ToString()),
                            LieferadressePlz = apiAntwort.ShippingAddress?.PostalCode != null ? apiAntwort.ShippingAddress.PostalCode.ToString() : string.Empty,
                            LieferadresseStadt = apiAntwort.ShippingAddress?.City != null ? apiAntwort.ShippingAddress.City.ToString() : string.Empty,
                            LieferadresseBundesland = apiAntwort.ShippingAddress?.Region != null ? apiAntwort.ShippingAddress.Region.ToString() : string.Empty,
                            LieferadresseLand = apiAntwort.ShippingAddress?.Country != null ? apiAntwort.ShippingAddress.Country.ToString() : string.Empty
                        };
                        
                        // Always true after the check above. Set and list are updated together, so
                        // each id appears exactly once in the result.
                        if (!gefundeneLinie.Contains(captureId))
                        {
                            gefundeneLinie.Add(captureId);
                            neueDaten.Add(zahlung);
                        }
                    }

                }
            }
                        
            // Orders with no usable capture add nothing, so the result can be shorter than the
            // input.
            return neueDaten;
        }

        /// <summary>
        /// Normalisiert einen Klarna-Datumswert (jjjj-mm-tt[Thh:mm:ssZ]) auf den Datumsteil (00:00 Uhr, UTC).
        /// </summary>
        /// <param name="datumswert">Datumswert aus der Klarna-Antwort.</param>
        /// <returns>Datum ohne Uhrzeit oder null, falls unlesbar.</returns>
        private static DateTime? DatumNormalisieren(string datumswert)
        {
            // Blank values yield null; callers skip such entries.
            if (string.IsNullOrWhiteSpace(datumswert)) return null;
            // TryParse uses the current culture. A value ending in 'Z' becomes local time before
            // the date is taken, so late-evening UTC times can land on the next local day.
            if (!DateTime.TryParse(datumswert, out var datumOhneZeit)) return null;
            try
            {
                // Drops the time and labels the result UTC, so it compares directly with the UTC
                // bounds passed in.
                return new DateTime(datumOhneZeit.Year, datumOhneZeit.Month, datumOhneZeit.Day, 0, 0, 0, DateTimeKind.Utc);
            }
            catch { return null; }
        }

        /// <summary>
        /// Liest einen (ggf. als decimal, double, int oder string vorliegenden) JToken-Wert als decimal ein.
        /// </summary>
        private static decimal GebuehrAusToken(JToken token)
        {
            // Missing or JSON-null fees count as 0.
            if (token == null || token.Type == JTokenType.Null) return 0m;
            // JValue contents are formatted with the invariant culture, so a double 1.5 becomes
            // "1.5" rather than a culture-specific "1,5".
            string text = token is JValue wert0 ? Convert.ToString(wert0.Value, System.Globalization.CultureInfo.InvariantCulture) : token.ToString();
            // NumberStyles.Float allows sign, decimal point and exponent but no thousands
            // separator, so "1.5" gives 1.5 while "1,5" fails.
            if (decimal.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var wert))
                return wert;
            // Unparseable text counts as no fee instead of throwing.
            return 0m;
        }

        #endregion
    }
}
