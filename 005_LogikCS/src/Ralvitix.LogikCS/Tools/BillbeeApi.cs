/*
 * Loads invoices for a date range from a paged REST API and turns each into an order object
 * carrying invoice fields; it also fetches or creates the PDF document for a single order.
 * GetTransactionAsync pages through the invoice list and keeps one invoice per order id. It then
 * pages through orders over a wider window and merges matching invoice data into them. Orders
 * absent from that bulk result are fetched one by one, with bounded parallelism. All requests of
 * one call share one HttpClient. The shared AbbruchToken stops paging and cancels in-flight
 * requests, and every invoice order id is also recorded in the shared _billbeeOrderIds.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.BillbeeApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ApiClientKonfiguration = Ralvitix.ModelsCS.ApiClientKonfiguration;

namespace Ralvitix.LogikCS.Tools
{
    public partial class BillbeeApi
    {
        /// <summary>
        /// Each path is appended directly after parser.ApiBaseUrl with no separator in between, and
        /// query keys are joined with "?" and "&amp;" by hand.
        /// </summary>
        private string _apiQuery_Orders => "/orders";
        private string _apiQuery_minString => "minOrderDate";
        private string _apiQuery_maxString => "maxOrderDate";
        /// <summary>
        /// The trailing slash is part of the POST target used by GetBeleg when no invoice exists
        /// yet.
        /// </summary>
        private string _apiQuery_OrdersCreateInvoice => "/orders/CreateInvoice/";

        private string _apiQuery_Invoices => "/orders/invoices";
        private string _apiQuery_minInvoiceString => "minInvoiceDate";
        private string _apiQuery_maxInvoiceString => "maxInvoiceDate";

        /// <summary>
        /// Upper bound on simultaneous single-order fallback requests in GetTransactionAsync,
        /// enforced through a SemaphoreSlim.
        /// </summary>
        private const int MAX_PARALLEL_BESTELLDETAILS = 10;
        /// <summary>
        /// The order window opens this many days before datumVon, so an invoice range starting on
        /// day D fetches orders from day D−14 onward. This catches orders placed shortly before
        /// they were invoiced.
        /// </summary>
        private const int BESTELLUNGEN_VORLAUF_PUFFER_TAGE = 14;

        /// <summary>
        /// Ruft alle Rechnungen im angegebenen Zeitraum ab.
        /// Immer Paging, egal wie viele Rechnungen kommen.
        /// 1. Rechnungsliste über den Bulk-/invoices-Endpoint (ein Request pro 250 Rechnungen).
        /// 2. Alle benötigten Bestellungen im Zeitraum mit einem weiteren Bulk-Aufruf holen.
        /// 3. Pro Rechnung die passenden Bestell- und Artikeldaten per Deserialisierung aufbauen.
        /// 4. Bestellungen, die nicht im Bulk-Ergebnis auftauchen (z.B. ältere als der Bestellzeitraum),
        ///    laufen einzeln parallel nach.
        /// </summary>
        public async Task<List<Rootobject>> GetTransactionAsync(DateTime datumVon, DateTime datumBis, ApiClientKonfiguration parser)
        {
            // One client per call, disposed when the method returns; the fallback tasks also use
            // it, so they must all finish before the using block ends, which the awaited WhenAll
            // ensures.
            using (HttpClient client = new HttpClient())
            {
                // Basic authentication from "login:password" encoded as ASCII and Base64; the API
                // key header is sent as an empty string when ApiKey is null.
                string login = parser.ApiLogin + ":" + parser.ApiPasswort;
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                    "Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(login)));
                client.DefaultRequestHeaders.TryAddWithoutValidation("accept", "application/json");
                client.DefaultRequestHeaders.TryAddWithoutValidation("X-Billbee-Api-Key", parser.ApiKey ?? "");

                // When AbbruchToken is signalled, pending requests on this client are cancelled;
                // the empty catch keeps any exception from that call out of the token callback.
                // The registration ends with this block.
                using (AbbruchToken.Register(() => { try { client.CancelPendingRequests(); } catch { } }))
                {
                    // Stays 0 until the first page reports its total. Example: the first page
                    // reports 3, so pages 1, 2 and 3 are requested. If it reports 0, the counter
                    // becomes 2, and 2 <= 0 ends the loop after one request.
                    long seitenGesamtRechnungen = 0;
                    long aktuelleSeite = 1;

                    // Schritt 1: alle Rechnungen im Rechnungszeitraum einsammeln
                    var benoetigteBestellungen = new List<(long BillbeeOrderId, JToken Rechnung)>();
                    do
                    {
                        // Checked before each page, so cancellation keeps the invoices already
                        // collected and skips the rest.
                        if (AbbruchToken.IsCancellationRequested) break;

                        // The DateTime values are formatted as they are, with the Z written
                        // literally; pageSize 250 means one request per 250 invoices.
                        string invoiceUrl = parser.ApiBaseUrl + _apiQuery_Invoices + "?" +
                                            $"{_apiQuery_minInvoiceString}={datumVon:yyyy-MM-ddTHH:mm:ssZ}&" +
                                            $"{_apiQuery_maxInvoiceString}={datumBis:yyyy-MM-ddTHH:mm:ssZ}&" +
                                            $"page={aktuelleSeite}&pageSize=250";

                        try
                        {
                            var (seitenAnzahl, eintraege) = await RechnungsSeiteAbrufen(client, invoiceUrl);
                            // Only the first successful page sets the total; later pages do not
                            // change it.
                            if (seitenGesamtRechnungen == 0) seitenGesamtRechnungen = seitenAnzahl;
                            benoetigteBestellungen.AddRange(eintraege);
                        }
                        catch (OperationCanceledException) when (AbbruchToken.IsCancellationRequested) { break; }
                        catch (HttpRequestException) when (AbbruchToken.IsCancellationRequested) { break; }
                        aktuelleSeite++;
                    }
                    while (aktuelleSeite <= seitenGesamtRechnungen);

                    // Without invoices no order request is made at all.
                    if (benoetigteBestellungen.Count == 0) return new List<Rootobject>();

                    // Several invoices for the same order collapse to the first one seen, so each
                    // order yields at most one result.
                    var invoiceItemNachId = benoetigteBestellungen.GroupBy(b => b.BillbeeOrderId)
                        .ToDictionary(g => g.Key, g => g.First().Rechnung);

                    // Schritt 2: alle benötigten Bestellungen im Bestell-Zeitraum in einem Rutsch holen
                    Dictionary<long, JToken> bestellDatenNachId;
                    // Any OperationCanceledException is caught here, including one not caused by
                    // AbbruchToken. An empty dictionary then sends every order into the fallback,
                    // unless the token is set, in which case step 4 is skipped and the result is
                    // empty.
                    try
                    {
                        bestellDatenNachId = await BestellungenBulkAbrufen(client, parser, datumVon, datumBis);
                    }
                    catch (OperationCanceledException) { bestellDatenNachId = new Dictionary<long, JToken>(); }
                    catch (HttpRequestException) when (AbbruchToken.IsCancellationRequested) { bestellDatenNachId = new Dictionary<long, JToken>(); }

                    // Schritt 3: aus den Bulk-Bestellungen den Ergebnissatz bauen
                    var ergebnisse = new List<Rootobject>();
                    var fehlendeIds = new List<long>();

                    foreach (var kv in invoiceItemNachId)
                    {
                        if (bestellDatenNachId.TryGetValue(kv.Key, out JToken bestellJson))
                        {
                            // A null result (unreadable order JSON) drops this invoice; it is not
                            // retried through the fallback.
                            var daten = BestellungAusBulkJsonAufbauen(bestellJson, kv.Value);
                            if (daten != null) ergebnisse.Add(daten);
                        }
                        else
                        {
                            fehlendeIds.Add(kv.Key);
                        }
                    }

                    // Schritt 4: nur die Bestellungen, die im Bestell-Zeitraum im Bulk nicht auftauchen,
                    // laufen einzeln parallel nach (Fallback, z.B. älter als der Bestellzeitraum)
                    if (fehlendeIds.Count > 0 && !AbbruchToken.IsCancellationRequested)
                    {
                        // Fallback tasks add results concurrently, hence the thread-safe bag; its
                        // order is undefined, and these results come after the bulk results.
                        var fallbackErgebnisse = new ConcurrentBag<Rootobject>();
                        using (var semaphore = new SemaphoreSlim(MAX_PARALLEL_BESTELLDETAILS))
                        {
                            // Select is lazy; the tasks start when WhenAll enumerates them, and
                            // each waits for a semaphore slot, so at most
                            // MAX_PARALLEL_BESTELLDETAILS requests run at once.
                            IEnumerable<Task> aufgaben = fehlendeIds.Select(async id =>
                            {
                                await semaphore.WaitAsync();
                                try
                                {
                                    // The id comes from the keys of invoiceItemNachId, so the
                                    // lookup finds the invoice that is passed on for fees and
                                    // totals.
                                    invoiceItemNachId.TryGetValue(id, out JToken invoiceItem);
                                    var daten = await BestelldetailsAsynchronAbrufen(
                                        client,
                                        id,
                                        parser,
                                        invoiceItem);
                                    if (daten != null) fallbackErgebnisse.Add(daten);
                                }
                                finally
                                {
                                    // Releasing in finally frees the slot even when the request
                                    // throws; such an exception surfaces from WhenAll.
                                    semaphore.Release();
                                }
                            });
                            await Task.WhenAll(aufgaben);
                        }
                        ergebnisse.AddRange(fallbackErgebnisse);
                    }

                    return ergebnisse;
                }
            }
        }

        /// <summary>
        /// Sendet eine GET-Anfrage und wiederholt sie bei HTTP 429 (Too Many Requests).
        /// Dispost jede einzelne Anfrage, egal ob Erst- oder Wiederholungsversuch.
        /// </summary>
        private static async Task<HttpResponseMessage> SendeMitRetryAsync(HttpClient client, Func<HttpRequestMessage> anfrageErstellen)
        {
            // The request is built through a factory because an HttpRequestMessage cannot be sent
            // twice; the retry needs a fresh instance. Each request is disposed; the returned
            // response belongs to the caller.
            using (var anfrage = anfrageErstellen())
            {
                var antwort = await client.SendAsync(anfrage);
                // Only one retry is made; a second 429 is returned to the caller like any other
                // status.
                if (antwort.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                {
                    // Default wait of 5 seconds. A Retry-After delta of 2.5 s gives (int)2.5 + 1 =
                    // 3 seconds; a Retry-After given as a date has no Delta and keeps 5.
                    int warteZeit = 5;
                    if (antwort.Headers.RetryAfter?.Delta is TimeSpan retryAfter)
                        warteZeit = (int)retryAfter.TotalSeconds + 1;
                    await Task.Delay(TimeSpan.FromSeconds(warteZeit));
                    using (var wiederholung = anfrageErstellen())
                    {
                        antwort = await client.SendAsync(wiederholung);
                    }
                }
                return antwort;
            }
        }

        /// <summary>
        /// Ruft eine Rechnungsseite ab und liefert Seitenanzahl + (BillbeeOrderId, Rechnungsobjekt)-Paare zurück.
        /// </summary>
        private async Task<(long SeitenAnzahl, List<(long BillbeeOrderId, JToken Rechnung)> Eintraege)> RechnungsSeiteAbrufen(
            HttpClient client,
            string invoiceUrl)
        {
            // A non-success status throws HttpRequestException; GetTransactionAsync ignores it
            // only while cancellation is requested.
            HttpResponseMessage antwort = await SendeMitRetryAsync(client, () => new HttpRequestMessage(HttpMethod.Get, invoiceUrl));
            antwort.EnsureSuccessStatusCode();

            string jsonAntwort = await antwort.Content.ReadAsStringAsync();
            // The body is read twice: typed for the paging totals, and as a JObject so each
            // invoice stays raw JSON for later merging.
            Pagination seite = JsonConvert.DeserializeObject<Pagination>(jsonAntwort);
            var jsonObject = JObject.Parse(jsonAntwort);
            var eintraege = new List<(long BillbeeOrderId, JToken Rechnung)>();

            // A missing "Data" key yields null, which the loop treats as an empty page.
            IEnumerable<JToken> dataArray = (IEnumerable<JToken>)jsonObject["Data"];
            foreach (var artikel in dataArray ?? Enumerable.Empty<JToken>())
            {
                // Invoices without a BillbeeId, or with a JSON null, are skipped, as are ids that
                // cannot convert to long.
                var billbeeId = artikel["BillbeeId"];
                if (billbeeId == null || billbeeId.Type == JTokenType.Null) continue;

                long billbeeOrderId;
                try { billbeeOrderId = ((IEnumerable<JToken>)billbeeId).Value<long>(); } catch { continue; }

                // The id also goes into the class-level _billbeeOrderIds, which is not cleared
                // here, so ids accumulate across pages and calls.
                _billbeeOrderIds.Add(billbeeOrderId);
                eintraege.Add((billbeeOrderId, artikel));
            }

            // TotalPages is read from every page, but the caller uses only the first page's value.
            return (seite.Paging.TotalPages, eintraege);
        }

        /// <summary>
        /// Ruft alle Bestellungen im Bestell-Zeitraum (datumVon - Puffer bis datumBis) in einem
        /// oder wenigen Bulk-Aufrufen ab. Liefert ein Dictionary von BillbeeOrderId auf das rohe
        /// Bestell-JSON-Element (mit Addresses direkt eingebettet).
        /// </summary>
        private async Task<Dictionary<long, JToken>> BestellungenBulkAbrufen(
            HttpClient client,
            ApiClientKonfiguration parser,
            DateTime datumVon,
            DateTime datumBis)
        {
            var ergebnis = new Dictionary<long, JToken>();
            long seitenGesamt = 0;
            long aktuelleSeite = 1;
            var bestellFensterVon = datumVon.AddDays(-BESTELLUNGEN_VORLAUF_PUFFER_TAGE);

            do
            {
                if (AbbruchToken.IsCancellationRequested) break;

                // Orders are keyed by "BillBeeOrderId", spelled differently from the invoice key
                // "BillbeeId"; JObject keys match case-sensitively.
                string ordersUrl = parser.ApiBaseUrl + _apiQuery_Orders + "?" +
                                   $"{_apiQuery_minString}={bestellFensterVon:yyyy-MM-ddTHH:mm:ssZ}&" +
                                   $"{_apiQuery_maxString}={datumBis:yyyy-MM-ddTHH:mm:ssZ}&" +
                                   $"page={aktuelleSeite}&pageSize=250";

                HttpResponseMessage antwort = await SendeMitRetryAsync(client,
                    () => new HttpRequestMessage(HttpMethod.Get, ordersUrl));
                // A failed status ends paging quietly and returns what was collected so far;
                // orders that are missing then go through the single-order fallback.
                if (!antwort.IsSuccessStatusCode) break;

                string jsonAntwort = await antwort.Content.ReadAsStringAsync();
                Pagination seite = JsonConvert.DeserializeObject<Pagination>(jsonAntwort);
                var jsonObject = JObject.Parse(jsonAntwort);
                IEnumerable<JToken> dataArray = (IEnumerable<JToken>)jsonObject["Data"];

                foreach (var bestellung in dataArray ?? Enumerable.Empty<JToken>())
                {
                    var idToken = bestellung["BillBeeOrderId"];
                    if (idToken == null || idToken.Type == JTokenType.Null) continue;

                    long billbeeOrderId;
                    try { billbeeOrderId = ((IEnumerable<JToken>)idToken).Value<long>(); } catch { continue; }
                    // Assigning by index lets a later duplicate of the same id replace the earlier
                    // element instead of throwing.
                    ergebnis[billbeeOrderId] = bestellung;
                }

                // As with invoices, the first page fixes the loop bound; a reported 0 ends after
                // one page.
                if (seitenGesamt == 0) seitenGesamt = seite.Paging.TotalPages;
                aktuelleSeite++;
            }
            while (aktuelleSeite <= seitenGesamt);

            return ergebnis;
        }

        /// <summary>
        /// Baut aus einem rohen Bestell-JSON-Element (aus dem Bulk-/orders-Endpoint) und den
        /// Rechnungsdaten ein Rootobject.
        /// </summary>
        private Rootobject BestellungAusBulkJsonAufbauen(JToken bestellJson, JToken invoiceItem)
        {
            Data bestellung;
            try
            {
                // An order that cannot map to Data gives null, which the caller drops.
                bestellung = bestellJson.ToObject<Data>();
            }
            catch
            {
                return null;
            }

            if (bestellung == null) return null;

            // Falls das Bulk-Element keine AdditionalFees trägt, versuchen wir sie aus
            // der Rechnung nachzuziehen.
            if ((bestellung.AdditionalFees == null || bestellung.AdditionalFees.Length == 0))
            {
                // PascalCase is tried before camelCase. Fees from the invoice fill in only when
                // the order has none, and an empty invoice array leaves the order's value
                // unchanged.
                var feesToken = invoiceItem?["AdditionalFees"] ?? invoiceItem?["additionalFees"];
                if (feesToken != null && feesToken.Type != JTokenType.Null)
                {
                    var fees = feesToken.ToObject<AdditionalFee[]>();
                    if (fees != null && fees.Length > 0) bestellung.AdditionalFees = fees;
                }
            }

            if (invoiceItem != null)
            {
                // A missing key makes ?.Type null, which is not JTokenType.Null, so the branch
                // runs and ?.Value yields null. A missing key and a JSON null therefore both end
                // as null totals.
                bestellung.InvoiceCustomerVatId = invoiceItem["CustomerVatId"]?.Value<string>();
                bestellung.InvoiceTotalNet = (invoiceItem["TotalNet"]?.Type != JTokenType.Null)
                    ? invoiceItem["TotalNet"]?.Value<decimal>() : (decimal?)null;
                bestellung.InvoiceTotalGross = (invoiceItem["TotalGross"]?.Type != JTokenType.Null)
                    ? invoiceItem["TotalGross"]?.Value<decimal>() : (decimal?)null;
            }

            // The order is wrapped in the same envelope type that the single-order endpoint
            // returns, so both paths give results of one shape.
            return new Rootobject { Data = bestellung };
        }

        /// <summary>
        /// Fallback für Bestellungen, die nicht im Bulk-Ergebnis auftauchen
        /// (z.B. älter als der Bestellzeitraum).
        /// </summary>
        private async Task<Rootobject> BestelldetailsAsynchronAbrufen(
            HttpClient client,
            long billbeeOrderId,
            ApiClientKonfiguration parser,
            JToken invoiceItem = null)
        {
            // Single-order URL of the form base + "/orders/" + id.
            string orderUrl = parser.ApiBaseUrl + _apiQuery_Orders + "/" + billbeeOrderId;

            HttpResponseMessage antwort = await SendeMitRetryAsync(client,
                () => new HttpRequestMessage(HttpMethod.Get, orderUrl));
            // A failed status returns null, and GetTransactionAsync leaves that order out.
            if (!antwort.IsSuccessStatusCode) return null;

            string jsonAntwort = await antwort.Content.ReadAsStringAsync();
            // This endpoint returns an envelope with Data, so it maps straight to Rootobject,
            // unlike the bulk elements.
            var bestellung = JsonConvert.DeserializeObject<Rootobject>(jsonAntwort);

            // Falls die Order-Daten keine AdditionalFees enthalten, aus der Invoice übernehmen
            if (bestellung?.Data != null &&
                (bestellung.Data.AdditionalFees == null || bestellung.Data.AdditionalFees.Length == 0))
            {
                // The raw order JSON is checked first. The invoice is consulted only when the
                // order's fee key is missing or null; an empty fee array in the order skips both
                // assignments.
                var jsonOrderObject = JObject.Parse(jsonAntwort);
                var feesArray = jsonOrderObject["Data"]?["AdditionalFees"]
                                ?? jsonOrderObject["Data"]?["additionalFees"];

                if (feesArray != null && feesArray.Type != JTokenType.Null)
                {
                    var additionalFees = feesArray.ToObject<AdditionalFee[]>();
                    if (additionalFees != null && additionalFees.Length > 0)
                        bestellung.Data.AdditionalFees = additionalFees;
                }
                else if (invoiceItem != null)
                {
                    var invoiceFeesArray = invoiceItem["AdditionalFees"]
                                           ?? invoiceItem["additionalFees"];
                    if (invoiceFeesArray != null && invoiceFeesArray.Type != JTokenType.Null)
                    {
                        var additionalFees = invoiceFeesArray.ToObject<AdditionalFee[]>();
                        if (additionalFees != null && additionalFees.Length > 0)
                            bestellung.Data.AdditionalFees = additionalFees;
                    }
                }
            }

            // Zusätzliche Rechnungsinformationen übernehmen
            if (bestellung?.Data != null && invoiceItem != null)
            {
                // Invoice VAT id and totals overwrite the order fields, with missing and null
                // treated alike as in BestellungAusBulkJsonAufbauen.
                bestellung.Data.InvoiceCustomerVatId = invoiceItem["CustomerVatId"]?.Value<string>();
                bestellung.Data.InvoiceTotalNet = (invoiceItem["TotalNet"]?.Type != JTokenType.Null)
                    ? invoiceItem["TotalNet"]?.Value<decimal>() : (decimal?)null;
                bestellung.Data.InvoiceTotalGross = (invoiceItem["TotalGross"]?.Type != JTokenType.Null)
                    ? invoiceItem["TotalGross"]?.Value<decimal>() : (decimal?)null;
            }

            // Can be null when the body deserializes to null.
            return bestellung;
        }

        /// <summary>
        /// Lädt den PDF-Beleg (Rechnung) einer Bestellung herunter und speichert ihn im angegebenen
        /// Kunden-Pfad. Ein Paging-Request holt die vorhandenen Rechnungen; ist noch keine vorhanden,
        /// wird über den CreateInvoice-Endpoint eine Rechnung angelegt.
        /// </summary>
        /// <param name="billbeeOrderId">Die BillbeeOrderId der Bestellung.</param>
        /// <param name="parser">API-Konfiguration (nur Basis-URL und Auth-Header werden genutzt).</param>
        /// <param name="kundenPfad">Zielverzeichnis, z.B. <c>Client.KundenPfad</c>.</param>
        public async Task<string> GetBeleg(string billbeeOrderId, ApiClientKonfiguration parser, string kundenPfad)
        {
            // Same authentication and headers as in GetTransactionAsync.
            using (HttpClient client = new HttpClient())
            {
                string login = parser.ApiLogin + ":" + parser.ApiPasswort;
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                    "Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(login)));
                client.DefaultRequestHeaders.TryAddWithoutValidation("accept", "application/json");
                client.DefaultRequestHeaders.TryAddWithoutValidation("X-Billbee-Api-Key", parser.ApiKey ?? "");

                // Only the first page of up to 250 invoices for this order is read.
                string invoiceUrl = parser.ApiBaseUrl + _apiQuery_Invoices + "?" +
                                    $"pageSize=250&page=1&billBeeOrderId={billbeeOrderId}";

                // Requests here go straight to SendAsync, so a 429 is not retried and ends in the
                // exception below.
                using (var anfrage = new HttpRequestMessage(HttpMethod.Get, invoiceUrl))
                using (var antwort = await client.SendAsync(anfrage))
                {
                    if (!antwort.IsSuccessStatusCode)
                        throw new Exception($"Fehler beim Abruf der Rechnungs-Liste: {antwort.StatusCode} - {antwort.ReasonPhrase}");

                    string jsonAntwort = await antwort.Content.ReadAsStringAsync();
                    Pagination seite = JsonConvert.DeserializeObject<Pagination>(jsonAntwort);
                    var jsonObject = JObject.Parse(jsonAntwort);

                    string letzterDokumentPfad = null;
                    IEnumerable<JToken> dataArray = (IEnumerable<JToken>)jsonObject["Data"];
                    if (dataArray != null)
                    {
                        // Each call's return value replaces the previous one, so after the loop
                        // the path is whatever the last invoice returned.
                        foreach (var artikel in dataArray)
                        {
                            letzterDokumentPfad = await RechnungsPDFAbfragen(artikel, client, kundenPfad);
                        }
                    }

                    // An invoice is created when the list reports no pages or when no call
                    // returned a path.
                    if (seite.Paging.TotalPages == 0 || letzterDokumentPfad == null)
                    {
                        // The id goes into the body as a decimal; a non-numeric id throws during
                        // conversion before any POST is sent.
                        var input = new { OrderId = Convert.ToDecimal(billbeeOrderId) };
                        string jsonInput = JsonConvert.SerializeObject(input);

                        using (var erstellAnfrage = new HttpRequestMessage(HttpMethod.Post, parser.ApiBaseUrl + _apiQuery_OrdersCreateInvoice)
                        {
                            Content = new StringContent(jsonInput, Encoding.UTF8, "application/json")
                        })
                        using (var antwort2 = await client.SendAsync(erstellAnfrage))
                        {
                            if (!antwort2.IsSuccessStatusCode)
                                throw new Exception($"Fehler beim Erstellen der Rechnung: {antwort2.StatusCode} - {antwort2.ReasonPhrase}");

                            string jsonAntwort2 = await antwort2.Content.ReadAsStringAsync();
                            var jsonObject2 = JObject.Parse(jsonAntwort2);
                            // The create response is read in the same Data-list shape as the
                            // invoice list, and the same last-path-wins rule applies.
                            IEnumerable<JToken> dataArray2 = (IEnumerable<JToken>)jsonObject2["Data"];
                            if (dataArray2 != null)
                            {
                                foreach (var artikel in dataArray2)
                                {
                                    letzterDokumentPfad = await RechnungsPDFAbfragen(artikel, client, kundenPfad);
                                }
                            }
                        }
                    }

                    // Throws when neither the existing invoices nor the newly created one produced
                    // a path.
                    return letzterDokumentPfad ?? throw new Exception($"Es konnte kein Beleg für Bestellnummer {billbeeOrderId} gefunden oder erstellt werden.");
                }
            }
        }
    }
}
