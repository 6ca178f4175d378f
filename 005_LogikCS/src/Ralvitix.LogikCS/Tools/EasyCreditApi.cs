/*
 * Fetches credit transactions from a merchant REST endpoint page by page and turns them into
 * payment records. GetTransactionAsync sends Basic-authenticated requests of 100 items per page,
 * starting at page 0, and keeps only items whose order date lies inside the requested days. It
 * stops on an HTTP error, on missing paging details, on cancellation, or when the paging data
 * shows no further page. BefuelleZahlungen then maps the collected TransactionItem list onto
 * EasyCreditZahlungen objects. Logger and AbbruchToken are set from outside before the call;
 * Logger may be null, and the token both ends the page loop and cancels a pending request.
 */
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.LogikCS.Tools.Logger;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using TransactionItem = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.EasyCreditApi.TransactionItem;

namespace Ralvitix.LogikCS.Tools
{
    public class EasyCreditApi
    {
        /// <summary>
        /// Relative path; it is appended to the configured base URL after trailing slashes are
        /// trimmed, so the result has no double slash.
        /// </summary>
        private readonly string _apiQuery_transaction = "/api/merchant/v3/transaction";

        public ILogger? Logger { get; set; }

        /// <summary>
        /// The default None is never cancelled. It is checked before each page and also registered
        /// to abort an in-flight request.
        /// </summary>
        public CancellationToken AbbruchToken { get; set; } = CancellationToken.None;

        /// <summary>
        /// One client is created per GetTransactionAsync call and disposed when that call ends. The
        /// handler decompresses gzip and deflate bodies before they are read.
        /// </summary>
        private static HttpClient ErzeugeHttpClient()
        {
            var handler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            return new HttpClient(handler);
        }

        /// <summary>
        /// Null or empty input yields an empty string. Longer text is cut to max characters plus an
        /// ellipsis, so the result can be max+1 long: "abcdef" with max 3 gives "abc…".
        /// </summary>
        private static string Kuerze(string? text, int max)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            return text.Length <= max ? text : text.Substring(0, max) + "…";
        }

        /// <summary>
        /// Sucht Transaktionen im angegebenen Zeitraum seitenweise über die API ab.
        /// Die Parameter 'dateFrom' und 'dateTo' werden an die API übergeben; zusätzlich werden nur Transaktionen
        /// übernommen, deren Bestelldatum (orderDetails.orderDate) im Zeitraum (inkl. Anfangs- und Endtag) liegt.
        /// </summary>
        public async Task<List<TransactionItem>> GetTransactionAsync(DateTime datumVon, DateTime datumBis, ApiClientKonfiguration configuration)
        {
            var alleTransaktionen = new List<TransactionItem>();
            // Credentials are the Base64 of "client:secret" in ASCII, so any non-ASCII character
            // is sent as '?'.
            string token = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(configuration.client + ":" + configuration.secret));

            // Diese Meldung könnte der Aufrufer auch selbst loggen. Wichtig: Da 'Logger' von aussen gesetzt wird, ist sie zur Laufzeit u.U. 'null'. Verwende also IMMER Null-Bedingungsoperator '?.' statt '!.', oder prüfe vor dem Logging auf Null.
            Logger?.Log($"GetTransactionAsync (EasyCredit): Start. Zeitraum {datumVon:yyyy-MM-dd} bis {datumBis:yyyy-MM-dd}, Endpunkt: {configuration.url?.TrimEnd('/')}{_apiQuery_transaction}", FehlerArten.Debug);
            using var client = ErzeugeHttpClient();
            // Lets the token abort a request that is already running. The callback swallows any
            // exception from CancelPendingRequests, and disposing the registration at method end
            // unregisters it.
            using var abbruchRegistrierung = AbbruchToken.Register(() =>
            {
                try { client.CancelPendingRequests(); } catch {  }
            });
            // A timeout does not request cancellation on AbbruchToken, so the catch filter below
            // lets it propagate and the transactions gathered so far are not returned.
            client.Timeout = TimeSpan.FromSeconds(30);

            int seite = 0;
            bool weitereSeiten = true;
            // Date-only bounds for the local filter; both the first and the last day are included.
            DateTime fromDate = datumVon.Date;
            DateTime toDate = datumBis.Date;

            try
            {
                do
                {
                    // Checked before every request; break leaves the loop and the partial list is
                    // returned.
                    if (AbbruchToken.IsCancellationRequested)
                    {
                        Logger?.Log($"GetTransactionAsync (EasyCredit): Abbruch durch Benutzer nach Seite {seite}. Gesammelt: {alleTransaktionen.Count}.", FehlerArten.Debug);
                        break;
                    }

                    // The "yyyy-MM-dd" format drops the time of day, so the API receives whole
                    // days only.
                    string strDatumVon = Uri.EscapeDataString(datumVon.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    string strDatumBis = Uri.EscapeDataString(datumBis.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

                    // Pages are zero-based and the page size is fixed at 100; only the page number
                    // changes between iterations.
                    string url = $"{configuration.url.TrimEnd('/')}{_apiQuery_transaction}?page={seite}&pageSize={100}&dateFrom={strDatumVon}&dateTo={strDatumBis}";

                    using (var anfrage = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        anfrage.Headers.Authorization = new AuthenticationHeaderValue("Basic", token);
                        anfrage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/hal+json"));

                        // ResponseHeadersRead returns once the headers arrive, and the body is
                        // read separately below.
                        var antwort = await client.SendAsync(anfrage, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
                        // In a do-while loop, continue jumps to the condition, which is now false.
                        // This skips seite++ and ends paging while keeping the items already
                        // collected. Reading the error body is best effort, and the log keeps at
                        // most 2000 characters of it.
                        if (!antwort.IsSuccessStatusCode)
                        {
                            string fehlerInhalt = string.Empty;
                            try { fehlerInhalt = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false); } catch {  }
                            Logger?.Log($"GetTransactionAsync (EasyCredit): HTTP-Fehler auf Seite {seite}: {(int)antwort.StatusCode} {antwort.StatusCode} ({antwort.ReasonPhrase}). Body (gekuerzt): {Kuerze(fehlerInhalt, 2000)}", FehlerArten.Error);
                            weitereSeiten = false; // Abbruch der Paginierung; bisher gesammelte Datensätze werden zurückgegeben.
                            continue;
                        }

                        string transaktionen = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // A body that is not a JSON object throws here. Unless cancellation was
                        // requested, that exception reaches the caller.
                        var json = JObject.Parse(transaktionen);
                        // The indexer is case-sensitive, so only a property spelled exactly
                        // "TransactionList" is read.
                        var liste = json["TransactionList"];

                        int seitenAnzahlGematched = 0;
                        if (liste != null && liste.HasValues)
                        {
                            foreach (var item in liste.Children())
                            {
                                // Datum-Filter als zweite, unabhängige Sicherheit (API-Oberflächen unterscheiden sich in der Semantik der Filter-Parameter).
                                bool matched = false;
                                // A missing orderDetails or orderDate yields null, and such an
                                // item is dropped.
                                var orderDateStr = item["orderDetails"]?["orderDate"]?.Value<string>();
                                if (!string.IsNullOrWhiteSpace(orderDateStr))
                                {
                                    // Only a pure date matches this exact format; a value carrying
                                    // a time part fails to parse, and the item is skipped.
                                    if (DateTime.TryParseExact(orderDateStr, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var orderDate))
                                    {
                                        var od = orderDate.Date;
                                        // If datumVon is later than datumBis, no item can match.
                                        if (od >= fromDate && od <= toDate)
                                        {
                                            matched = true;
                                        }
                                    }
                                }

                                if (matched)
                                {
                                    try
                                    {
                                        // Items that fail to deserialize are skipped silently and
                                        // not counted for the page.
                                        var daten = item.ToObject<TransactionItem>();
                                        if (daten != null)
                                        {
                                            alleTransaktionen.Add(daten);
                                            seitenAnzahlGematched++;
                                        }
                                    }
                                    catch {  }
                                }
                            }
                        }
                        Logger?.Log($"GetTransactionAsync (EasyCredit): Seite {seite} - {seitenAnzahlGematched} Transaktion(en) im Zeitraum aufgenommen (gesamt bisher: {alleTransaktionen.Count}).", FehlerArten.Debug);

                        var paginierung = json["PagingDetails"];
                        if (paginierung != null)
                        {
                            int seitenRueckgabe = paginierung["page"] != null ? (int)paginierung["page"] : seite;
                            int seitenGroesseRueckgabe = paginierung["pageSize"] != null ? (int)paginierung["pageSize"] : 100;
                            int anzahlGesamt = paginierung["count"] != null ? (int)paginierung["count"] : -1;
                            if (anzahlGesamt >= 0)
                            {
                                // Example with count 250 and size 100: page 0 gives 100<250, so
                                // continue; page 1 gives 200<250, so continue; page 2 gives
                                // 300<250, which is false, so three pages are read.
                                weitereSeiten = (seitenRueckgabe + 1) * seitenGroesseRueckgabe < anzahlGesamt;
                            }
                            else
                            {
                                // Without a total, another page is requested only if this one had
                                // exactly pageSize raw items, counted before date filtering. For
                                // example, 100 items continue and 37 stop; a missing list stops.
                                weitereSeiten = (liste != null && liste.Count() == seitenGroesseRueckgabe);
                            }
                        }
                        else
                        {
                            // Without PagingDetails only the current page is read.
                            weitereSeiten = false;
                        }
                    }

                    // Advances only after a successful page, because the error path skips it.
                    seite++;
                } while (weitereSeiten);
            }
            catch (Exception) when (AbbruchToken.IsCancellationRequested)
            {
                // The filter catches exceptions only when cancellation was requested, and the
                // partial list is then returned. Timeouts, parse errors and other failures
                // propagate to the caller.
                Logger?.Log($"GetTransactionAsync (EasyCredit): HTTP-Anfrage durch Benutzer abgebrochen. Gesammelt: {alleTransaktionen.Count}.", FehlerArten.Debug);
            }

            Logger?.Log($"GetTransactionAsync (EasyCredit): Ende. {alleTransaktionen.Count} Transaktion(en) insgesamt.", FehlerArten.Debug);
            // May be partial after cancellation or an HTTP error.
            return alleTransaktionen;
        }

        /// <summary>
        /// Mappt die von der API gelieferten Transaktionen (TransactionItem) auf den Rückgabetyp EasyCreditZahlungen.
        /// </summary>
        public List<EasyCreditZahlungen> BefuelleZahlungen(List<TransactionItem> transaktionen, ApiClientKonfiguration configuration)
        {
            var liste = new List<EasyCreditZahlungen>();
            // Null or empty input yields an empty list instead of throwing.
            if (transaktionen == null || transaktionen.Count == 0) return liste;

            foreach (var r in transaktionen)
            {
                try
                {
                    var dto = new EasyCreditZahlungen();
                    // OrderId is preferred; if it is null, empty or whitespace, TransactionId is
                    // used instead.
                    dto.Bestellnummer = !string.IsNullOrWhiteSpace(r.OrderDetails?.OrderId) ? r.OrderDetails.OrderId : r.TransactionId;
                    dto.Shopkennung = r.CreditAccountNumber;

                    if (r.OrderDetails != null)
                    {
                        // Without OrderDetails the amounts keep whatever defaults
                        // EasyCreditZahlungen gives them.
                        dto.AktuellerBetrag = r.OrderDetails.CurrentOrderValue;
                        dto.UrspruenglicherBetrag = r.OrderDetails.OriginalOrderValue;
                    }
                    dto.RueckabwicklungsbetragGesamt = r.RefundsTotalValue;

                    // ExpirationDateTime ist UTC-eindeutig ("...Z") -> wird als UTC-Zeit gespeichert.
                    if (!string.IsNullOrWhiteSpace(r.ExpirationDateTime) && DateTimeOffset.TryParse(r.ExpirationDateTime, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var dt))
                    {
                        // AssumeUniversal treats a string without an offset as UTC, and
                        // AdjustToUniversal converts any other offset. An unparsable value leaves
                        // Abrechnungsdatum unset.
                        dto.Abrechnungsdatum = dt.UtcDateTime;
                    }

                    // Bestelldatum und Lieferdatum (Datumsgenauigkeit, ohne Zeitzonenumrechnung).
                    var strOrderDate = r.OrderDetails?.OrderDate;
                    // AssumeLocal gives the parsed midnight value Kind Local. An empty or wrongly
                    // formatted string leaves Bestelldatum unset.
                    if (!string.IsNullOrWhiteSpace(strOrderDate) && DateTime.TryParseExact(strOrderDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var od))
                    {
                        dto.Bestelldatum = od;
                    }
                    var strClearingDate = r.OrderDetails?.ClearingDate;
                    // The clearing date from the API is stored as Lieferdatum, with the same
                    // parsing rules as the order date.
                    if (!string.IsNullOrWhiteSpace(strClearingDate) && DateTime.TryParseExact(strClearingDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var cd))
                    {
                        dto.Lieferdatum = cd;
                    }

                    if (r.Customer != null)
                    {
                        // Namensfelder werden per Reflection gelesen, sofern vorhanden.
                        string? fn = r.Customer.GetType().GetProperty("FirstName")?.GetValue(r.Customer)?.ToString();
                        // If the customer type has no such property, or its value is null, the
                        // name stays null and the field is not set.
                        string? ln = r.Customer.GetType().GetProperty("LastName")?.GetValue(r.Customer)?.ToString();
                        if (!string.IsNullOrWhiteSpace(fn)) dto.Vorname = fn;
                        if (!string.IsNullOrWhiteSpace(ln)) dto.Nachname = ln;
                    }

                    // Each assignment is guarded separately, so a failure here does not drop the
                    // record.
                    try { dto.Transaktionscode = r.TransactionId; } catch { }
                    try { dto.Status = r.Status; } catch { }
                    // Any other exception while mapping skips this item through the outer catch,
                    // so the result can be shorter than the input.
                    liste.Add(dto);
                }
                catch {  }
            }
            return liste;
        }
    }
}
