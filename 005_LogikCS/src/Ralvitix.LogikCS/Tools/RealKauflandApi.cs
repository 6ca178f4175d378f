/*
 * Fetches a bookings report from a signed REST API and turns the downloaded semicolon-separated
 * file into KauflandZahlungen objects. DownloadBookingReportAsync runs three private steps in
 * strict order: the request returns a report id (0 on failure), polling turns that id into a
 * download URL (empty on failure), and the download streams the file to disk. Each step builds its
 * own HttpClient and links the shared AbbruchToken to CancelPendingRequests. Failures are logged
 * through the optional Logger and become sentinel return values instead of exceptions.
 * BefuelleZahlungen does not depend on the download and reads any file of that shape by matching
 * header names to properties through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json.Linq;
using Exception = System.Exception;
using FileAccess = System.IO.FileAccess;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Download und CSV-Einlesen der Kaufland-Buchungen (Zahlungen).
    ///
    /// <para>Robustheit (gilt für alle drei API-Aufrufe: anfordern, polling, download):</para>
    /// <list type="bullet">
    ///   <item>Jeder HTTP-Aufruf ist in try/catch gekapselt – Exceptions führen NIE zum Absturz.</item>
    ///   <item>Bei JEDEM Fehler (HTTP-Status != Erfolg, ungültiges JSON, Timeout, Datei-I/O,
    ///         fehlende Rechte, …) wird eine Meldung über
    ///   <see cref="Logger" /> geschrieben.</item>
    ///   <item>Bei Erfolg wird ebenfalls protokolliert (z. B. Report-ID, Anzahl Zeilen, Zielpfad).</item>
    /// </list>
    ///
    /// <para>Signatur: SHA256-HMAC über Methode, URL, Body-String und Timestamp,
    /// getrennt durch ein Newline, mit dem API-Secret als Schluessel.
    /// Der Body-String muss daher EXAKT dem tatsaechlich
    /// gesendeten JSON-String entsprechen.</para>
    /// </summary>
    public class RealKauflandApi
    {
        /// <summary>Intervall zwischen zwei Status-Abfragen beim Polling.</summary>
        private const int _pollingIntervallMs = 2000;

        /// <summary>Maximale Anzahl an Versuchen beim Polling (60 Versuche à 2 s = bis zu 2 min).</summary>
        private const int _pollingMaxVersuche = 60;

        /// <summary>
        /// Base path for the status query; polling appends "/" and the report id.
        /// </summary>
        private readonly string _apiQuery_reports = "/v2/reports";

        /// <summary>
        /// The query string is part of this path, so it is also part of the signed URI.
        /// </summary>
        private readonly string _apiQuery_bookingsNew = "/v2/reports/bookings-new?storefront=de";

        /// <summary>Logger zum Mitschreiben jeden Schrittes (Erfolg wie Fehler).</summary>
        public Logger.ILogger Logger { get; set; }

        /// <summary>
        /// Optionales Abbruch-Token. Wird der Wert nicht gesetzt (Standard: None),
        /// verhalten sich die bestehenden Aufrufer exakt wie bisher. Das Token wird
        /// per <see cref="CancellationTokenRegistration"/> auf jeden erzeugten
        /// <see cref="HttpClient"/> abgebildet – beim Abbruch brechen laufende
        /// GET/POST sauber ab.
        /// </summary>
        public CancellationToken AbbruchToken { get; set; } = CancellationToken.None;


        /// <summary>
        /// Each call gets a fresh client whose handler is disposed with it. The default HttpClient
        /// timeout applies to every request.
        /// </summary>
        private static HttpClient ErzeugeHttpClient()
        {
            // With GZip and Deflate enabled, the handler sends Accept-Encoding for both and
            // unpacks the response before the JSON parser or the file copy sees it.
            HttpClientHandler handler = new HttpClientHandler();
            // Antworten werden automatisch dekomprimiert (GZip/Deflate).
            handler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
            return new HttpClient(handler);
        }
        
        /// <summary>
        /// Bildet die Shop-Signatur:
        /// SHA256-HMAC der Zeichenkette "METHODE\nuri\nbody\ntimestamp"
        /// mit dem API-Secret, als Hex-String in Kleinbuchstaben.
        /// </summary>
        /// <remarks>
        /// Der Parameter <paramref name="body"/> MUSS exakt dem an den Endpunkt gesendeten
        /// Body-String entsprechen, da die Signatur sonst nicht mit dem tatsaechlich
        /// gesendeten Inhalt uebereinstimmt.
        /// </remarks>
        public static string SignaturErzeugen(string methode, string uri, string body,string timestamp, string secretKey)
        {
            // The four parts are joined with single newlines. For example, "GET", "u", an empty
            // body and "t" give "GET\nu\n\nt", so an empty body still leaves its own empty
            // segment.
            string input = String.Join
                ( "\n"
                , new[]
                    { methode
                    ,uri
                    ,body
                    ,timestamp
                    }                        
                );
            // The secret's UTF-8 bytes are the HMAC key, and the signed string is also encoded as
            // UTF-8.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey)))
            {
                var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(input));
                // BitConverter yields uppercase pairs joined by dashes, such as "AB-0F-…".
                // Removing the dashes and lowering the case gives 64 lowercase hex characters for
                // the 32-byte hash.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// Kompletter Ablauf:
        /// <list type="number">
        ///   <item><b>Report anfordern</b>: POST an
        ///   <c>{ApiBaseUrl}/v2/reports/bookings-new?storefront=de</c> mit JSON
        ///   <c>{"date_from": "yyyy-MM-dd","date_to": "yyyy-MM-dd"}</c>. Aus der Antwort
        ///   wird <c>data.id_report</c> gelesen.</item>
        ///   <item><b>Status pollen</b>: alle 2 Sekunden GET auf
        ///   <c>{ApiBaseUrl}/v2/reports/{id_report}</c>, bis <c>data.status</c> "DONE" ist
        ///   oder das Limit erreicht wird. Die Download-URL steht in <c>data.url</c>.</item>
        ///   <item><b>Download</b>: einfacher GET auf <c>data.url</c>; die Datei wird
        ///   unveraendert unter <paramref name="zielPfad"/> abgelegt.</item>
        /// </list>
        /// </summary>    
        public async Task<bool> DownloadBookingReportAsync(DateTime datumVon, DateTime datumBis, ApiClientKonfiguration configuration,  string zielPfad)
        {
            // These strings are used only for the log. The request body formats the dates on its
            // own, and the time of day is dropped in both places.
            string strDatumVon = datumVon.ToString("yyyy-MM-dd");
            string strDatumBis = datumBis.ToString("yyyy-MM-dd");
            // configuration is read here, outside any try, so a null configuration throws to the
            // caller instead of being logged.
            Logger?.Log("DownloadBookingReportAsync (Kaufland): Start. " + $"Zeitraum {strDatumVon} bis {strDatumBis}, " + $"Endpunkt: {configuration.ApiBaseUrl + _apiQuery_bookingsNew}",FehlerArten.Information);

            // -- 1. & 2. Report anfordern + id_report aus der Antwort holen --
            int reportId = await BookingReportAnfordernAsync(datumVon, datumBis, configuration).ConfigureAwait(false);
            // Every failure of the request step, including cancellation, arrives here as 0, so the
            // error message does not tell the causes apart.
            if (reportId <= 0)
            {
                Logger?.Log($"DownloadBookingReportAsync (Kaufland): Report-Anforderung fehlgeschlagen " + $"(id_report={reportId}). Abbruch.",FehlerArten.Fehler);
                return false;
            }
            Logger?.Log($"DownloadBookingReportAsync (Kaufland): Report angefordert (id_report={reportId}). " + "Warte auf Fertigstellung...",FehlerArten.Information);

            // -- 3. Pollen bis Status "DONE" oder Limit erreicht ----------
            string downloadUrl = await WarteAufReportAsync(reportId, configuration).ConfigureAwait(false);
            // An empty or whitespace URL covers timeout, an error status, a missing URL and
            // cancellation alike.
            if (string.IsNullOrWhiteSpace(downloadUrl))
            {
                Logger?.Log($"DownloadBookingReportAsync (Kaufland): Report (id_report={reportId}) wurde nicht " + "rechtzeitig fertig oder lieferte keine URL. Abbruch.",FehlerArten.Fehler);
                return false;
            }
          
            // File.Create in the download step truncates any existing file at zielPfad.
            bool erfolg = await CsvHerunterladenAsync(downloadUrl, zielPfad).ConfigureAwait(false);
            if (erfolg) Logger?.Log("DownloadBookingReportAsync (Kaufland): Ende. CSV erfolgreich " + $"heruntergeladen nach '{zielPfad}'.",FehlerArten.Information);
            else Logger?.Log("DownloadBookingReportAsync (Kaufland): Download nach '" + zielPfad + "' fehlgeschlagen.",FehlerArten.Fehler);
            // true only when the request, the polling and the download all succeeded.
            return erfolg;
        }

        #region Private Hilfsmethoden – jeder Request ist fehlerrobust gekapselt

        /// <summary>
        /// Schritt 1+2: POST mit dem Body {"date_from": "x","date_to": "y"};
        /// genau dieser Body-String wird signiert.
        /// Gibt bei Erfolg die id_report zurueck, sonst 0.
        /// </summary>
        private async Task<int> BookingReportAnfordernAsync( DateTime datumVon ,DateTime datumBis, ApiClientKonfiguration configuration)
        {
            // Unix seconds in UTC. The same string goes into the signature and into the
            // Shop-Timestamp header, so both must use this one value.
            string timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            // The full URL, including the query string, is exactly what gets signed.
            string url = configuration.ApiBaseUrl + _apiQuery_bookingsNew;

            // Der Body wird exakt so gesendet, wie er signiert wird.
            string body =  string.Format("{{\"date_from\": \"{0:yyyy-MM-dd}\",\"date_to\": \"{1:yyyy-MM-dd}\"}}",datumVon,datumBis);
            // ApiPasswort serves as the HMAC secret, while ApiKey is sent as the client key
            // header.
            string signatur = SignaturErzeugen("POST", url, body, timestamp, configuration.ApiPasswort);
            // If the token is cancelled, the registered callback aborts the in-flight send. The
            // registration is disposed before the client because using blocks unwind in reverse
            // order.
            using (HttpClient httpClient = ErzeugeHttpClient())
            using (AbbruchToken.Register(() => { try { httpClient.CancelPendingRequests(); } catch { } }))
            {
                // The try sits inside both usings, so its catches cover header setup, the send,
                // the reading and the JSON parsing.
                try
                {
                    using (HttpRequestMessage anfrage = new HttpRequestMessage(HttpMethod.Post, url))
                    {
                        // The headers are added without format checks, and the boolean results are
                        // ignored.
                        anfrage.Headers.TryAddWithoutValidation("Accept", "application/json");
                        anfrage.Headers.TryAddWithoutValidation("Shop-Client-Key", configuration.ApiKey);
                        anfrage.Headers.TryAddWithoutValidation("Shop-Timestamp", timestamp);
                        anfrage.Headers.TryAddWithoutValidation("Shop-Signature", signatur);
                        anfrage.Headers.TryAddWithoutValidation("User-Agent", "ralvitix");
                        // The content bytes are the UTF-8 form of exactly the signed body string,
                        // which the signature depends on.
                        anfrage.Content = new StringContent(body, Encoding.UTF8, "application/json");

                        // No token is passed to SendAsync, so cancellation reaches this call only
                        // through the CancelPendingRequests registration.
                        HttpResponseMessage antwort = await httpClient.SendAsync(anfrage).ConfigureAwait(false);
                        using (antwort)
                        {
                            // 202 Accepted = Report wird gerade erzeugt, noch nicht fertig.
                            // Auch unerwartete Status (z. B. 400/401/403/500) werden geloggt.
                            if (antwort.StatusCode != HttpStatusCode.Accepted && !antwort.IsSuccessStatusCode)
                            {
                                // The error body is read in its own try, so a failing read still
                                // lets the status be logged.
                                string fehlerInhalt = string.Empty;
                                try { fehlerInhalt = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false); } catch { }
                                // Kuerze caps the logged body at 2000 characters.
                                Logger?.Log($"BookingReportAnfordernAsync (Kaufland): HTTP-Fehler {(int)antwort.StatusCode} " + $"{antwort.StatusCode}. Body (gekuerzt): {Kuerze(fehlerInhalt)}",FehlerArten.Fehler);
                                return 0;
                            }

                            string antwortInhalt = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // A body that is not JSON makes Parse throw, which the general catch
                            // turns into 0.
                            JObject alleDaten = JObject.Parse(antwortInhalt);
                            // A missing data object or id_report yields null through the
                            // null-conditional chain instead of throwing.
                            int? reportId = alleDaten["data"]?["id_report"]?.Value<int?>();
                            // Ids of 0 or below are rejected because 0 is the caller's failure
                            // sentinel.
                            if (reportId == null || reportId<= 0)
                            {
                                Logger?.Log("BookingReportAnfordernAsync (Kaufland): Antwort enthaelt keine gueltige " + $"id_report. Body (gekuerzt): {Kuerze(antwortInhalt)}",FehlerArten.Fehler);
                                return 0;
                            }
                            return reportId.Value;
                        }
                    }
                }
                catch (Exception) when (AbbruchToken.IsCancellationRequested)
                {
                    // The filter routes any exception raised while the token is cancelled, such as
                    // the abort of a pending request, to an information entry instead of an error.
                    Logger?.Log("BookingReportAnfordernAsync (Kaufland): HTTP-Anfrage durch Benutzer abgebrochen.", FehlerArten.Information);
                    return 0;
                }
                catch (Exception ex)
                {
                    // Exceptions that occur without cancellation land here, including a client
                    // timeout, which surfaces as a cancellation exception.
                    Logger?.Log($"BookingReportAnfordernAsync (Kaufland): Unerwarteter Fehler ({ex.GetType().Name}): " + $"{ex.Message}",FehlerArten.Fehler);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Schritt 3: Pollt alle <see cref="_pollingIntervallMs"/> auf den Report,
        /// bis <c>data.status</c> "DONE" ist oder das Limit erreicht wird.
        /// Fehler (HTTP, ungueltiges JSON, Netzwerk) werden protokolliert und
        /// fuehren zum Abbruch mit leerer Rueckgabe.
        /// </summary>
        private async Task<string> WarteAufReportAsync(int reportId, ApiClientKonfiguration configuration)
        {
            // One client and one registration serve all polling attempts.
            using (HttpClient httpClient = ErzeugeHttpClient())
            using (AbbruchToken.Register(() => { try { httpClient.CancelPendingRequests(); } catch { } }))
                try
                {
                    // Attempts run from 1 to 60 and each waits 2000 ms before sending. The first
                    // status query therefore goes out after about 2 s and the last after about 120
                    // s plus request times.
                    for (int versuch = 1; versuch <= _pollingMaxVersuche; versuch++)
                    {
                        // Checking before the delay lets a cancelled token end the loop without
                        // one more wait.
                        if (AbbruchToken.IsCancellationRequested)
                        {
                            Logger?.Log($"WarteAufReportAsync (Kaufland): Abbruch durch Benutzer nach Versuch {versuch}.",FehlerArten.Information);
                            return string.Empty;
                        }

                        // Passing the token makes the delay throw on cancellation, and the
                        // filtered catch handles that.
                        await Task.Delay(_pollingIntervallMs, AbbruchToken).ConfigureAwait(false);

                        // A new timestamp and signature are built on every attempt because the
                        // time moves on between attempts.
                        string timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                        string url = $"{configuration.ApiBaseUrl}{_apiQuery_reports}/{reportId}";
                        // A GET is signed with an empty body string, which matches the empty
                        // content actually sent.
                        string signatur = SignaturErzeugen("GET", url, string.Empty ,timestamp, configuration.ApiPasswort);

                        using (HttpRequestMessage anfrage = new HttpRequestMessage(HttpMethod.Get, url))
                        {
                            anfrage.Headers.TryAddWithoutValidation("Accept", "application/json");
                            anfrage.Headers.TryAddWithoutValidation("Shop-Client-Key", configuration.ApiKey);
                            anfrage.Headers.TryAddWithoutValidation("Shop-Timestamp", timestamp);
                            anfrage.Headers.TryAddWithoutValidation("Shop-Signature", signatur);
                            anfrage.Headers.TryAddWithoutValidation("User-Agent", "ralvitix");
                            HttpResponseMessage antwort = await httpClient.SendAsync(anfrage).ConfigureAwait(false);
                            using (antwort)
                            {
                                // Any non-2xx status ends polling at once without another attempt.
                                // A 2xx status such as 202 counts as success and is parsed.
                                if (!antwort.IsSuccessStatusCode)
                                {
                                    string fehlerInhalt = string.Empty;
                                    try { fehlerInhalt = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false); } catch { }
                                    Logger?.Log($"WarteAufReportAsync (Kaufland): HTTP-Fehler bei Versuch {versuch}: " + $"{(int)antwort.StatusCode} {antwort.StatusCode}. Body (gekuerzt): {Kuerze(fehlerInhalt)}",FehlerArten.Fehler);
                                    return string.Empty;
                                }

                                string antwortInhalt = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                                JObject alleDaten = JObject.Parse(antwortInhalt);
                                // A missing status becomes an empty string, which matches none of
                                // the checks below, so polling goes on.
                                string status = alleDaten["data"]?["status"]?.ToString() ?? string.Empty;

                                // The status is compared without regard to case, so "done" also
                                // counts as finished.
                                if (status.Equals("DONE", StringComparison.OrdinalIgnoreCase))
                                {
                                    string downloadUrl = alleDaten["data"]?["url"]?.ToString() ?? string.Empty;
                                    if (string.IsNullOrWhiteSpace(downloadUrl))
                                    {
                                        Logger?.Log("WarteAufReportAsync (Kaufland): Status DONE, aber keine " + $"Download-URL geliefert. Body (gekuerzt): {Kuerze(antwortInhalt)}",FehlerArten.Fehler);
                                        return string.Empty;
                                    }
                                    Logger?.Log($"WarteAufReportAsync (Kaufland): Report fertig nach Versuch {versuch}.",FehlerArten.Information);
                                    return downloadUrl;
                                }

                                // Only FAILED and ERROR end the wait early. Any other value, such
                                // as "PENDING", leads to the next attempt.
                                if (status.Equals("FAILED", StringComparison.OrdinalIgnoreCase)
                                 || status.Equals("ERROR", StringComparison.OrdinalIgnoreCase))
                                {
                                    Logger?.Log($"WarteAufReportAsync (Kaufland): Report-Status '{status}'. " + $"Body (gekuerzt): {Kuerze(antwortInhalt)}",FehlerArten.Fehler);
                                    return string.Empty;
                                }

                                // Logged at every attempt, so a full run writes up to 60 of these
                                // entries.
                                Logger?.Log($"WarteAufReportAsync (Kaufland): Versuch {versuch}/{_pollingMaxVersuche}, " + $"Status='{status}'. Warte weiter.",FehlerArten.Information);
                            }
                        }
                    }

                    // Reached only after 60 responses with no final status.
                    Logger?.Log("WarteAufReportAsync (Kaufland): Maximum von " + $"{_pollingMaxVersuche} Polling-Versuchen erreicht ohne Status DONE. Abbruch.",FehlerArten.Fehler);
                    return string.Empty;
                }
                catch (Exception) when (AbbruchToken.IsCancellationRequested)
                {
                    Logger?.Log("WarteAufReportAsync (Kaufland): HTTP-Anfrage durch Benutzer abgebrochen.", FehlerArten.Information);
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    Logger?.Log($"WarteAufReportAsync (Kaufland): Unerwarteter Fehler ({ex.GetType().Name}): " + $"{ex.Message}",FehlerArten.Fehler);
                    return string.Empty;
                }
        }

        /// <summary>
        /// Download der fertigen Datei: einfacher GET auf die data.url
        /// ohne Signatur. Schreibt die erhaltenen Bytes unveraendert nach
        /// <paramref name="zielPfad"/>. Bei Fehler oder Abbruch wird eine
        /// unvollstaendige Datei wieder geloescht.
        /// </summary>
        private async Task<bool> CsvHerunterladenAsync(string downloadUrl, string zielPfad)
        {
            // The download URL is used as given, with no signature and no API key headers.
            using (HttpClient httpClient = ErzeugeHttpClient())
            using (AbbruchToken.Register(() => { try { httpClient.CancelPendingRequests(); } catch { } }))
                try
                {
                    using (HttpRequestMessage anfrage = new HttpRequestMessage(HttpMethod.Get, downloadUrl))
                    {
                        anfrage.Headers.TryAddWithoutValidation("User-Agent", "ralvitix");
                        // ResponseHeadersRead returns once the headers arrive, so the body is
                        // streamed to disk instead of being buffered in memory first.
                        HttpResponseMessage antwort = await httpClient.SendAsync(anfrage, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
                        using (antwort)
                        {
                            if (!antwort.IsSuccessStatusCode)
                            { 
                                Logger?.Log($"CsvHerunterladenAsync (Kaufland): HTTP-Fehler beim Download: " + $"{(int)antwort.StatusCode} {antwort.StatusCode}.",FehlerArten.Fehler);
                                return false;
                            }

                            // A bare file name gives an empty folder, so no folder is created and
                            // the file goes to the process's current directory.
                            string zielOrdner = Path.GetDirectoryName(zielPfad);
                            if (!string.IsNullOrWhiteSpace(zielOrdner) && !Directory.Exists(zielOrdner)) Directory.CreateDirectory(zielOrdner);

                            // File.Create truncates an existing file. The copy uses an 81920-byte
                            // buffer and stops when the token is cancelled.
                            using (var quelle = await antwort.Content.ReadAsStreamAsync().ConfigureAwait(false))
                            using (FileStream ziel = File.Create(zielPfad))
                                    await quelle.CopyToAsync(ziel, 81920, AbbruchToken).ConfigureAwait(false);
                            // Both streams are disposed before this line, because the using
                            // statements cover only the copy, so the file is fully flushed and
                            // closed when true is returned.
                            return true;
                        }
                    }
                }
                catch (Exception) when (AbbruchToken.IsCancellationRequested)
                {
                    Logger?.Log("CsvHerunterladenAsync (Kaufland): Download durch Benutzer abgebrochen.", FehlerArten.Information);
                    // Whatever file exists at zielPfad is deleted, and errors while deleting are
                    // ignored so false is still returned.
                    try { if (File.Exists(zielPfad)) File.Delete(zielPfad); } catch { } // unvollstaendige Datei nicht stehenlassen
                    return false;
                }
                catch (Exception ex)
                {
                    Logger?.Log($"CsvHerunterladenAsync (Kaufland): Unerwarteter Fehler ({ex.GetType().Name}): " + $"{ex.Message}",FehlerArten.Fehler);
                    // Cleanup works as in the cancellation branch and any error while deleting is
                    // dropped.
                    try { if (File.Exists(zielPfad)) File.Delete(zielPfad); } catch { /* ignorieren */ }
                    return false;
                }
        }
        #endregion

        /// <summary>
        /// Null or empty gives "". A 2500-character text becomes its first 2000 characters plus
        /// "…", 2001 characters in all.
        /// </summary>
        private static string Kuerze(string text, int max = 2000)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return text.Length <= max ? text : text.Substring(0, max) + "…";
        }


        /// <summary>
        /// The result list is never null. It is empty for a missing or empty file or when no header
        /// is known, and it holds the rows read so far after cancellation or an exception.
        /// </summary>
        public List<KauflandZahlungen> BefuelleZahlungen(string csvPfad)
        {
            var zeilen = new List<KauflandZahlungen>();

            if (string.IsNullOrWhiteSpace(csvPfad) || !File.Exists(csvPfad))
            {
                Logger?.Log($"BefuelleZahlungen (Kaufland): Quell-CSV '{csvPfad}' nicht gefunden.",FehlerArten.Fehler);

                return zeilen;
            }

            // Zuordnung Spaltenname -> Eigenschaft (CsvHeader-Attribut oder Eigenschaftsname)
            Dictionary<string, PropertyInfo> eigenschaftPerSpaltenName;
            // Keys are compared without regard to case, so a header differing from the attribute
            // name only in case still matches.
            eigenschaftPerSpaltenName = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            Type typ = typeof(KauflandZahlungen);
            foreach (PropertyInfo eigenschaft in typ.GetProperties())
            {
                CsvHeaderAttribute attr = ((CsvHeaderAttribute)Attribute.GetCustomAttribute(eigenschaft,typeof(CsvHeaderAttribute)));
                // A non-empty attribute name takes precedence, and otherwise the property name is
                // the key.
                string schluessel = (attr != null && !String.IsNullOrEmpty(attr.SpaltenName)) ? attr.SpaltenName : eigenschaft.Name;
                // The indexer is used instead of Add, so two properties with the same key do not
                // throw and the later one wins.
                eigenschaftPerSpaltenName[schluessel] = eigenschaft;
            }

            try
            {
                // With encoding detection on, a byte-order mark at the start is recognised and
                // does not end up in the first header name.
                using (TextFieldParser parser = new TextFieldParser(csvPfad, new UTF8Encoding(false), true))
                {
                    parser.TextFieldType = FieldType.Delimited;
                    parser.Delimiters = new[] { ";" };        // Liste der Trennzeichen
                    // Quoted fields may contain semicolons, and the enclosing quotes are removed
                    // from the value.
                    parser.HasFieldsEnclosedInQuotes = true; // alle zitierten Felder kommen als normaler Spaltenwert
                    // Field values keep their spaces exactly. Only header names are trimmed
                    // further down.
                    parser.TrimWhiteSpace = false;            // keine Leerzeichenkuerzung

                    // A file with no data at all is a warning, not an error, and returns the empty
                    // list.
                    if (parser.EndOfData)
                    {
                        Logger?.Log($"BefuelleZahlungen (Kaufland): CSV '{csvPfad}' ist leer.",FehlerArten.Warnung);
                        return zeilen;
                    }

                    // The first record is always treated as the header.
                    string[] headerFelder = parser.ReadFields();

                    // Maps column index to property. Columns with no matching property are left
                    // out and so ignored in every row.
                    Dictionary<int, PropertyInfo> spalteEigenschaft = new Dictionary<int, PropertyInfo>();
                    for (int i = 0; i < headerFelder.Length; i++)
                    {
                        // A null header field is treated as empty and names are trimmed before
                        // lookup, so " Betrag " would match "Betrag".
                        string spaltenName = (headerFelder[i] ?? string.Empty).Trim();
                        PropertyInfo eigenschaft;
                        if (eigenschaftPerSpaltenName.TryGetValue(spaltenName, out eigenschaft)) spalteEigenschaft[i] = eigenschaft;
                    }

                    // With no known column there is nothing to fill, so data rows are not read at
                    // all.
                    if (spalteEigenschaft.Count == 0)
                    {
                        Logger?.Log($"BefuelleZahlungen (Kaufland): Keine bekannten Spalten in der Header-Zeile von '{csvPfad}' " +  $"gefunden. Header: {String.Join(";", headerFelder)}",FehlerArten.Fehler);
                        return zeilen;
                    }

                    while (!parser.EndOfData)
                    {
                        // The token is checked once per row. The break keeps the rows read so far
                        // and still leads to the count log below.
                        if (AbbruchToken.IsCancellationRequested)
                        {
                            Logger?.Log($"BefuelleZahlungen (Kaufland): Abbruch durch Benutzer nach {zeilen.Count} Zeilen.",FehlerArten.Information);
                            break;
                        }

                        // A line that cannot be parsed throws, and the outer catch returns the
                        // rows collected before it.
                        string[] felder = parser.ReadFields();
                        var objekt = new KauflandZahlungen();
                        foreach (KeyValuePair<int, PropertyInfo> zuordnung in spalteEigenschaft)
                        {
                            int spaltenIndex = zuordnung.Key;
                            // In short rows the missing columns are skipped and their properties
                            // keep their defaults. Extra fields are ignored. Values are set as
                            // strings, so a mapped property of another type throws and ends
                            // reading through the catch.
                            if (spaltenIndex < felder.Length) zuordnung.Value.SetValue(objekt, felder[spaltenIndex] ?? string.Empty);
                        }
                        zeilen.Add(objekt);
                    }
                }

                // Also reached after a cancellation break, so the count then covers only the rows
                // read.
                Logger?.Log($"BefuelleZahlungen (Kaufland): {zeilen.Count} Buchungen aus '{csvPfad}' eingelesen.",FehlerArten.Information);
                return zeilen;
            }
            catch (Exception ex)
            {
                Logger?.Log($"BefuelleZahlungen (Kaufland): Unerwarteter Fehler ({ex.GetType().Name}): {ex.Message}",FehlerArten.Fehler);
                // Rows added before the exception are kept and returned.
                return zeilen; // bereits eingelesene Zeilen zurueckgeben
            }
        }
    }
}
