/*
 * Fetches invoices and bank-account transactions from the SevDesk REST API for a date range, maps
 * them into flat revenue and payment records, and saves single invoice PDFs to disk. Each fetch
 * method builds its own HttpClient through ErzeugeHttpClient, pages through results with the
 * shared page size, and deserializes with shared settings that read JSON numbers as decimal.
 * BefuelleErloese accepts the list type GetTransactionAsync returns, and
 * BefuelleZahlungenAusTransaktionen accepts the list type GetSevDeskZahlungen returns; both turn
 * raw strings into dates and amounts with ParseSevDeskDatum and ParseBetrag. The class holds no
 * instance state, so its methods can be called in any order.
 */
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using static Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.SevDeskApi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.Tools
{
    public class SevDeskApi
    {
        /// <summary>
        /// Die Endpunkte der SevDesk API, die in unserer Schnittstelle genutzt werden.
        /// </summary>
        private const string _apiEndpointRechnungen = "/Invoice";
        /// <summary>
        /// Relative path appended to the trimmed base URL for payment transactions; GetBelegAsync
        /// writes its invoice path literally instead of using _apiEndpointRechnungen.
        /// </summary>
        private const string _apiEndpointTransaktionen = "/CheckAccountTransaction";

        /// <summary>
        /// Das maximale Anzahl, die der API in einer Abfrage/Seite schicken kann.
        /// </summary>
        private const int _seitenlimit = 500;

        /// <summary>
        /// Die Einstellungen für die JSON-Deserialisierung der SevDesk API-Antworten.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonEinstellungen = new JsonSerializerSettings
        {
            FloatParseHandling = FloatParseHandling.Decimal
        };

        /// <summary>
        /// Erzeugt einen HttpClient mit gesetztem Token in den Default-Headern.
        /// Die SevDesk API authentifiziert per reinem Token-Header (kein Bearer-Schema).
        /// </summary>
        private static HttpClient ErzeugeHttpClient(ApiClientKonfiguration konfiguration)
        {
            var httpClient = new HttpClient();
            // The token is taken from ApiToken, then ApiKey, and is an empty string if both are
            // null, so the client is built even without credentials.
            var token = konfiguration.ApiToken ?? konfiguration.ApiKey ?? string.Empty;
            // Add puts the raw token in as the Authorization value, with no scheme prefix such as
            // Bearer.
            httpClient.DefaultRequestHeaders.Add("Authorization", token);
            // Asks for JSON, which every caller parses with Newtonsoft.
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return httpClient;
        }

        /// <summary>
        /// Die gängigen Datumsformate, die die SevDesk API zurückschickt.
        /// </summary>
        private static readonly string[] _datumFormate = new[]
        {
            "yyyy-MM-dd HH:mm:ss",
            "yyyy-MM-dd",
            "yyyy-MM-ddTHH:mm:ss",
            "yyyy-MM-ddTHH:mm:ssZ"
        };

        /// <summary>
        /// Parst ein SevDesk-Datum und liefert DateTime.MinValue, wenn das Datum nicht interpretiert werden kann.
        /// </summary>
        private static DateTime ParseSevDeskDatum(string wert)
        {
            // Empty or null input returns the sentinel without any parsing.
            if (string.IsNullOrWhiteSpace(wert))
                return DateTime.MinValue;

            // Trims, then parses with the invariant culture, accepting any format DateTimeOffset
            // understands. Date keeps only the calendar day in the parsed value's own clock, so a
            // value with a time of day becomes midnight of that day.
            if (DateTimeOffset.TryParse(wert.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var ergebnis))
                return ergebnis.Date;

            // MinValue is the "no date" sentinel. The mapping methods compare against it and write
            // an empty string instead of a formatted date.
            return DateTime.MinValue;
        }

        /// <summary>
        /// Parst einen SevDesk-Dezimalwert und liefert 0.0 wenn nicht parsebar.
        /// </summary>
        private static decimal ParseBetrag(string wert)
        {
            if (string.IsNullOrWhiteSpace(wert))
                return 0.0m;

            // NumberStyles.Any with the invariant culture treats '.' as the decimal point and ','
            // as a group separator, and it also allows signs and currency symbols, so "1,234.56"
            // yields 1234.56.
            if (decimal.TryParse(wert, NumberStyles.Any, CultureInfo.InvariantCulture, out var ergebnis))
                return ergebnis;

            // Unparsable text becomes 0, so callers cannot tell a bad amount from a real zero.
            return 0.0m;
        }
        /// <summary>
        /// Bekommt alle Rechungen/Transaktionen aus SevDesk von den gegebenen Zeitraum. Ladet dafür die Rechungen seitenweise von der SevDesk API.
        /// </summary>
        /// <param name="datumVon">Das Anfangsdatum für das zu ladende Transaktionsfenster.</param>
        /// <param name="datumBis">Das Enddatum für das zu ladende Transaktionsfenster.</param>
        /// <param name="konfiguration">Die Konfiguration die die APIKeys enthält.</param>
        /// <returns>Eine Liste von SevDesk Rechungen.</returns>
        public async Task<List<SevDeskRechnung>> GetTransactionAsync(DateTime datumVon, DateTime datumBis, ApiClientKonfiguration konfiguration)
        {
            var basisUrl = konfiguration.ApiBaseUrl.TrimEnd('/');
            // new DateTimeOffset on an Unspecified or Local DateTime applies the machine's local
            // offset, so the window starts at local midnight of datumVon, expressed in Unix
            // seconds.
            var startUnix = new DateTimeOffset(datumVon.Date).ToUnixTimeSeconds();
            // The end is the last second of datumBis: its midnight plus one day minus one second,
            // which is 23:59:59 local time, so the whole end day is included.
            var endUnix = new DateTimeOffset(datumBis.Date.AddDays(1).AddSeconds(-1)).ToUnixTimeSeconds();
            
            var rechnungen = new List<SevDeskRechnung>();
            // Position in the result set, growing by the page limit each round: 0, 500, 1000 and
            // so on.
            var offset = 0;

            using (var httpClient = ErzeugeHttpClient(konfiguration))
            {
                while (true)
                {
                    // embed=contact asks for the contact object inline, which BefuelleErloese
                    // later reads through Kontakt for the customer id, number and name.
                    var url = $"{basisUrl}{_apiEndpointRechnungen}" +
                              $"?startDate={startUnix}&endDate={endUnix}" +
                              $"&embed=contact" +
                              $"&limit={_seitenlimit}&offset={offset}";

                    var antwort = await httpClient.GetAsync(url).ConfigureAwait(false);
                    // A failed page aborts the whole fetch. The body is logged and thrown as
                    // HttpRequestException, and invoices from earlier pages are lost with the
                    // exception.
                    if (!antwort.IsSuccessStatusCode)
                    {
                        var fehlerInhalt = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                        Console.WriteLine($"SevDesk GET /Invoice Fehler {(int)antwort.StatusCode}: {fehlerInhalt}");
                        throw new HttpRequestException($"SevDesk GET /Invoice Fehler {(int)antwort.StatusCode}: {fehlerInhalt}");
                    }

                    var inhaltString = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // The generic wrapper's Objects list holds one page, and decimal float
                    // handling keeps amounts sent as JSON numbers exact.
                    var antwortObjekt = JsonConvert.DeserializeObject<SevDeskAntwort<SevDeskRechnung>>(inhaltString, _jsonEinstellungen);

                    // A null body, a missing objects list or an empty page ends paging. This is
                    // also how the loop ends when the previous page held exactly 500 entries.
                    if (antwortObjekt?.Objects == null || antwortObjekt.Objects.Count == 0)
                        break;

                    foreach (var rechnung in antwortObjekt.Objects)
                    {
                        // Only invoices whose Status parses as an integer of 200 or more are kept,
                        // so "100" or a non-numeric status is dropped while "200" and "1000" pass.
                        // The filter runs after paging decisions are based on the raw page size,
                        // so dropped items still count toward the 500.
                        if (int.TryParse(rechnung.Status, out var statusCode) && statusCode >= 200)
                            rechnungen.Add(rechnung);
                    }

                    // A short page means the end. With 1200 matching invoices, the pages hold 500,
                    // 500 and 200, and the third page stops the loop after three requests.
                    if (antwortObjekt.Objects.Count < _seitenlimit)
                        break;

                    offset += _seitenlimit;
                }
            }

            return rechnungen;
        }

        /// <summary>
        /// Von den SevDeskRechnungen zu SevDeskErloese eine Konvertierung.
        /// </summary>
        /// <param name="daten">Die Liste von SevDeskRechnungen.</param>
        /// <param name="konfiguration">Die Konfiguration die die APIKeys enthält.</param>
        /// <returns>Eine neue Liste von SevDeskErloese.</returns>
        public List<SevDeskErloese> BefuelleErloese(List<SevDeskRechnung> daten, ApiClientKonfiguration konfiguration)
        {
            var ergebnis = new List<SevDeskErloese>();
            // A null list gives an empty result rather than an exception, and null entries inside
            // the list are skipped.
            if (daten == null) return ergebnis;

            foreach (var item in daten)
            {
                if (item == null) continue;

                var rechnungsDatum = ParseSevDeskDatum(item.RechnungsDatum);

                DateTime faelligkeitsDate;
                // A due date is derived only when the invoice date parsed and ZahlungsZielTage is
                // a positive integer, giving the invoice date plus 14 days for "14". A value of
                // "0", blank or unparsable text leaves the due date empty.
                if (rechnungsDatum != DateTime.MinValue &&
                    int.TryParse(item.ZahlungsZielTage, out var tageAnzahl) &&
                    tageAnzahl > 0)
                {
                    faelligkeitsDate = rechnungsDatum.AddDays(tageAnzahl);
                }
                else
                {
                    faelligkeitsDate = DateTime.MinValue;
                }

                // Missing strings become empty strings, except Waehrung, which defaults to "EUR".
                // Dates are written as dd.MM.yyyy, and amounts go through ParseBetrag, so
                // unreadable amounts become 0.
                var erloese = new SevDeskErloese
                {
                    Id = item.Id ?? string.Empty,
                    RechnungsNummer = item.RechnungsNummer ?? string.Empty,
                    RechnungsDatum = rechnungsDatum != DateTime.MinValue ? rechnungsDatum.ToString("dd.MM.yyyy") : string.Empty,
                    FaelligkeitsDatum = faelligkeitsDate != DateTime.MinValue ? faelligkeitsDate.ToString("dd.MM.yyyy") : string.Empty,
                    NettoBetrag = ParseBetrag(item.SummeNetto),
                    UmsatzSteuerBetrag = ParseBetrag(item.SummeSteuer),
                    BruttoBetrag = ParseBetrag(item.SummeBrutto),
                    Waehrung = item.Waehrung ?? "EUR",
                    Status = item.Status ?? string.Empty,
                    ZahlungsStatus = item.ZahlungsStatus ?? string.Empty,
                    KundenId = item.Kontakt?.Id ?? string.Empty,
                    KundenNummer = item.Kontakt?.KundenNummer ?? string.Empty,
                    KundenName = item.Kontakt?.Name ?? string.Empty,
                    Beschreibung = item.Beschreibung ?? string.Empty
                };

                ergebnis.Add(erloese);
            }

            return ergebnis;
        }

        /// <summary>
        /// Bekommt alle Zahlungstranaktionen (CheckAccountTransaction) aus SevDesk im gegebenen Zeitraum.
        /// </summary>
        /// <param name="datumVon">Das Anfangsdatum des zu ladenden Zeitfensters.</param>
        /// <param name="datumBis">Das Enddatum des zu ladenden Zeitfensters.</param>
        /// <param name="konfiguration">Die Konfiguration die die APIKeys enthält.</param>
        /// <returns>Eine Liste von SevDeskTransaktion.</returns>
        public async Task<List<SevDeskTransaktion>> GetSevDeskZahlungen(DateTime datumVon, DateTime datumBis, ApiClientKonfiguration konfiguration)
        {
            // Same window as GetTransactionAsync: local midnight of datumVon to 23:59:59 of
            // datumBis, fetched 500 per page.
            var basisUrl = konfiguration.ApiBaseUrl.TrimEnd('/');
            var startUnix = new DateTimeOffset(datumVon.Date).ToUnixTimeSeconds();
            var endUnix = new DateTimeOffset(datumBis.Date.AddDays(1).AddSeconds(-1)).ToUnixTimeSeconds();

            var transaktionsListe = new List<SevDeskTransaktion>();
            var offset = 0;

            using (var httpClient = ErzeugeHttpClient(konfiguration))
            {
                while (true)
                {
                    var url = $"{basisUrl}{_apiEndpointTransaktionen}" +
                              $"?startDate={startUnix}&endDate={endUnix}" +
                              $"&embed=contact" +
                              $"&limit={_seitenlimit}&offset={offset}";

                    var antwort = await httpClient.GetAsync(url).ConfigureAwait(false);
                    // Any non-success status throws after logging, and the pages already loaded
                    // are lost with it.
                    if (!antwort.IsSuccessStatusCode)
                    {
                        var fehlerInhalt = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                        Console.WriteLine($"SevDesk GET /CheckAccountTransaction Fehler {(int)antwort.StatusCode}: {fehlerInhalt}");
                        throw new HttpRequestException($"SevDesk GET /CheckAccountTransaction Fehler {(int)antwort.StatusCode}: {fehlerInhalt}");
                    }

                    var inhaltString = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                    var antwortObjekt = JsonConvert.DeserializeObject<SevDeskAntwort<SevDeskTransaktion>>(inhaltString, _jsonEinstellungen);

                    if (antwortObjekt?.Objects == null || antwortObjekt.Objects.Count == 0)
                        break;

                    // Unlike the invoice fetch, every transaction on the page is kept, with no
                    // status filter.
                    transaktionsListe.AddRange(antwortObjekt.Objects);

                    // Stops after a page shorter than 500. A full page leads to one more request,
                    // which ends the loop if it returns no objects.
                    if (antwortObjekt.Objects.Count < _seitenlimit)
                        break;

                    offset += _seitenlimit;
                }
            }

            return transaktionsListe;
        }

        /// <summary>
        /// Von SevDeskTransaktion zu SevDeskZahlungen konvertieren.
        /// </summary>
        /// <param name="daten">Die Liste von SevDeskTransaktion.</param>
        /// <returns>Eine neue Liste von SevDeskZahlungen.</returns>
        public List<SevDeskZahlungen> BefuelleZahlungenAusTransaktionen(List<SevDeskTransaktion> daten)
        {
            var ergebnis = new List<SevDeskZahlungen>();
            if (daten == null) return ergebnis;

            foreach (var item in daten)
            {
                if (item == null) continue;

                // Same sentinel handling as for invoices: an unparsable booking date becomes an
                // empty string.
                var buchungDatum = ParseSevDeskDatum(item.Buchungsdatum);

                // Contact fields come from the embedded contact requested with embed=contact and
                // are empty when it is absent.
                var zahlung = new SevDeskZahlungen
                {
                    Id = item.Id ?? string.Empty,
                    Buchungsdatum = buchungDatum != DateTime.MinValue ? buchungDatum.ToString("dd.MM.yyyy") : string.Empty,
                    Betrag = ParseBetrag(item.Betrag),
                    ZahlungsPartnerName = item.ZahlungsPartnerName ?? string.Empty,
                    Verwendungszweck = item.Verwendungszweck ?? string.Empty,
                    Status = item.Status ?? string.Empty,
                    KontaktId = item.Kontakt?.Id ?? string.Empty,
                    KontaktName = item.Kontakt?.Name ?? string.Empty
                };

                ergebnis.Add(zahlung);
            }

            return ergebnis;
        }

        /// <summary>
        /// Lädt das Beleg-PDF für eine SevDesk-Rechnung ({rechnungsId}/getPdf endpunkt).
        /// Speichert das Base64-dekodierte PDF im Ordner "Ausgangsbelege" unter dem Kundenpfad.
        /// </summary>
        /// <param name="rechnungsId">Die Id der Rechnung.</param>
        /// <param name="konfiguration">Die Konfiguration die die APIKeys enthält.</param>
        /// <param name="kundenPfad">Der Ordnerpfad der Kunden-Datenablage (z.B. D:\Datenablage).</param>
        /// <returns>Der gespeicherte Dateipfad, oder null bei Fehler.</returns>
        public async Task<string> GetBelegAsync(string rechnungsId, ApiClientKonfiguration konfiguration, string kundenPfad)
        {
            // A null base URL counts as empty, and trailing slashes are removed so the path joins
            // with exactly one slash.
            var basisUrl = (konfiguration.ApiBaseUrl ?? string.Empty).TrimEnd('/');
            var url = $"{basisUrl}/Invoice/{rechnungsId}/getPdf";

            using (var httpClient = ErzeugeHttpClient(konfiguration))
            {
                var antwort = await httpClient.GetAsync(url).ConfigureAwait(false);
                // Unlike the list fetches, an HTTP failure is reported by logging and returning
                // null, not by throwing.
                if (!antwort.IsSuccessStatusCode)
                {
                    Console.WriteLine($"SevDesk GET /Invoice/{rechnungsId}/getPdf Fehler: {(int)antwort.StatusCode} {antwort.ReasonPhrase}");
                    return null;
                }

                var json = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The PDF sits Base64-encoded in objects.content. Invalid JSON makes Parse throw,
                // and that exception propagates rather than producing null.
                var jObj = Newtonsoft.Json.Linq.JObject.Parse(json);
                var base64Content = jObj["objects"]?["content"]?.ToString();

                // A missing or blank content field returns null, the same result as an HTTP error.
                if (string.IsNullOrWhiteSpace(base64Content))
                {
                    Console.WriteLine($"SevDesk GET /Invoice/{rechnungsId}/getPdf: Kein PDF-Inhalt im Response.");
                    return null;
                }

                // FromBase64String throws FormatException on malformed data, and that exception
                // also propagates to the caller.
                var pdfBytes = Convert.FromBase64String(base64Content);
                var ausgangsBelegePfad = System.IO.Path.Combine(kundenPfad, "Ausgangsbelege");
                // CreateDirectory also creates missing parent folders, so kundenPfad itself need
                // not exist yet.
                if (!System.IO.Directory.Exists(ausgangsBelegePfad))
                    System.IO.Directory.CreateDirectory(ausgangsBelegePfad);

                // The file is named after the invoice id, so loading the same invoice again
                // targets the same file.
                var dateiPfad = System.IO.Path.Combine(ausgangsBelegePfad, $"{rechnungsId}.pdf");
                // FileMode.Create overwrites an existing file of that name instead of failing.
                using (var stream = new System.IO.FileStream(dateiPfad, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    await stream.WriteAsync(pdfBytes, 0, pdfBytes.Length).ConfigureAwait(false);
                }

                // The returned path is built from kundenPfad, so it is absolute only if kundenPfad
                // is.
                return dateiPfad;
            }
        }
    }
}
