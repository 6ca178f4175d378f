/*
 * Fetches Scalapay payouts for a date range together with their orders, and turns those orders
 * into flat payment records. GetTransactionAsync builds one HttpClient carrying the bearer token
 * and uses RelevantePayoutsAbrufen to page through payouts, keeping the tokens of those dated
 * inside the range. It then calls OrdersFuerPayoutAbrufen for each token to page through that
 * payout's orders, drop those dated outside the range, and stamp each kept order with the payout
 * token. BefuelleZahlungen is a separate step that the caller runs on the combined list.
 * AbbruchToken is shared by all the fetching methods: it is checked before every page and every
 * payout, and its registration cancels pending requests, so a cancellation returns whatever was
 * collected up to that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Ralvitix.ModelsCS;
using Ralvitix.LogikCS.Tools.Logger;
using Newtonsoft.Json;
using ScalapayBestellung = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.ScalapayApi;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Anbindung der Scalapay-Schnittstelle (REST-API mit Bearer-Token):
    /// Auszahlungen und zugehörige Bestellungen abrufen und in Zahlungen überführen.
    /// </summary>
    public class ScalapayApi
    {
        /// <summary>
        /// The same value is sent as pageSize and used as the short-page threshold, so a page with
        /// fewer items than this is taken as the last page.
        /// </summary>
        private const int SEITEN_GROESSE = 200;
        private readonly string _apiQuery_reportingPayouts = "/v1/reporting/payouts";

        /// <summary>
        /// Optional; every call goes through ?., so a null logger simply means nothing is logged.
        /// </summary>
        public ILogger Logger { get; set; }

        /// <summary>
        /// Abbruch-Token des Hosts.
        /// Default: <see cref="CancellationToken.None"/>.
        /// </summary>
        public CancellationToken AbbruchToken { get; set; } = CancellationToken.None;

        /// <summary>
        /// Ruft die relevanten Auszahlungen im Zeitraum und deren Bestellungen ab.
        /// Ein Abbruch über <see cref="AbbruchToken"/> bricht laufende HTTP-Anfragen ab.
        /// </summary>
        public async Task<List<ScalapayBestellung>> GetTransactionAsync(DateTime datumVon, DateTime datumBis, ApiClientKonfiguration configuration)
        {
            List<ScalapayBestellung> kombinierteDaten = new List<ScalapayBestellung>();
            // Falls back to ApiBaseUrl with trailing slashes trimmed, so that paths starting with
            // "/" are appended without producing "//".
            if (string.IsNullOrWhiteSpace(configuration.baseAddress)) configuration.baseAddress = configuration.ApiBaseUrl?.TrimEnd('/');

            // ToUniversalTime leaves DateTimeKind.Utc values unchanged and treats Local or
            // Unspecified values as local time, so callers passing local dates are converted here.
            DateTime vonUtc = datumVon.ToUniversalTime();
            DateTime bisUtc = datumBis.ToUniversalTime();

            Logger?.Log($"GetTransactionAsync (Scalapay): Start. Zeitraum {datumVon:yyyy-MM-dd HH:mm:ss} bis {datumBis:yyyy-MM-dd HH:mm:ss}.", FehlerArten.Hinweis);

            // One client is used per call. The usings dispose the registration before the client,
            // so the cancel callback can no longer run against a disposed client.
            using (HttpClient httpClient = ErzeugeHttpClient())
            using (CancellationTokenRegistration registrierung = AbbruchToken.Register(() =>
            {
                // Exceptions are swallowed here because a registered callback that throws would
                // surface in the code that cancels the token.
                try { httpClient.CancelPendingRequests(); } catch { }
            }))
            {
                httpClient.DefaultRequestHeaders.Clear();
                // TryAddWithoutValidation skips header format checks, so whatever is in token is
                // sent verbatim after "Bearer ".
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", "Bearer " + configuration.token);
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Accept", "application/json");

                try
                {
                    // Schritt 1: relevante Auszahlungen abrufen (über alle Seiten).
                    List<string> relevantePayouts = await RelevantePayoutsAbrufen(httpClient, configuration, vonUtc, bisUtc).ConfigureAwait(false);
                    Logger?.Log($"GetTransactionAsync (Scalapay): {relevantePayouts.Count} relevante Auszahlung(en) im Zeitraum gefunden.", FehlerArten.Hinweis);

                    // Schritt 2: Orders je relevanter Auszahlung abrufen (über alle Seiten).
                    foreach (string payoutToken in relevantePayouts)
                    {
                        // Cancellation is checked between payouts, and the orders already added to
                        // kombinierteDaten are kept and returned.
                        if (AbbruchToken.IsCancellationRequested)
                        {
                            break;
                        }

                        // Every page request shares the same default headers, so the order in
                        // which pages are fetched has no effect on authentication.
                        List<ScalapayBestellung> bestellungen = await OrdersFuerPayoutAbrufen(httpClient, configuration, payoutToken, vonUtc, bisUtc).ConfigureAwait(false);
                        kombinierteDaten.AddRange(bestellungen);
                    }
                }
                catch (Exception) when (AbbruchToken.IsCancellationRequested)
                {
                    // This point is reached only if an exception occurs while cancellation is
                    // requested. Any other exception leaves the method after both usings have been
                    // disposed.
                    Logger?.Log($"GetTransactionAsync (Scalapay): HTTP-Anfrage durch Benutzer abgebrochen. Gesammelt: {kombinierteDaten.Count}.", FehlerArten.Hinweis);
                }
            }

            Logger?.Log($"GetTransactionAsync (Scalapay): Ende. {kombinierteDaten.Count} Bestellung(en) insgesamt.", FehlerArten.Hinweis);
            return kombinierteDaten;
        }

        private async Task<List<string>> RelevantePayoutsAbrufen(HttpClient httpClient, ApiClientKonfiguration configuration, DateTime vonUtc, DateTime bisUtc)
        {
            List<string> tokenListe = new List<string>();

            // The upper bound is formatted with invariant culture and milliseconds, e.g.
            // 2024-03-31 23:59:59.999, so the server-side filter uses the exact bisUtc instant
            // regardless of the machine's culture.
            string lt = bisUtc.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);

            int aktuellerOffset = 0;
            // A value of -1 means the total is not yet known. It makes the loop condition true
            // until the first page has been read.
            int gesamt = -1;
            int erhalten = 0;

            // The loop ends on cancellation, once the total from the first page has been reached,
            // or on any of the break conditions below.
            while (!AbbruchToken.IsCancellationRequested && (gesamt < 0 || erhalten < gesamt))
            {
                string uri = $"{configuration.baseAddress}{_apiQuery_reportingPayouts}?offset={aktuellerOffset}&pageSize={SEITEN_GROESSE}&processingTime.lt={lt}";

                HttpResponseMessage antwort;
                try
                {
                    // The filter only catches exceptions that occur while cancellation is
                    // requested. Network errors without cancellation propagate up to
                    // GetTransactionAsync.
                    antwort = await httpClient.GetAsync(uri).ConfigureAwait(false);
                }
                catch (Exception ex) when (AbbruchToken.IsCancellationRequested)
                {
                    Logger?.Log($"RelevantePayoutsAbrufen (Scalapay): HTTP-Fehler bei Offset {aktuellerOffset}: {ex.Message}.", FehlerArten.Hinweis);
                    break;
                }

                string json = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);

                // A non-success status stops paging, and the tokens collected from earlier pages
                // are still returned.
                if (!antwort.IsSuccessStatusCode)
                {
                    Logger?.Log($"RelevantePayoutsAbrufen (Scalapay): Antwort mit Status {(int)antwort.StatusCode} bei Offset {aktuellerOffset}.", FehlerArten.Hinweis);
                    break;
                }

                ScalapaySeite<ScalapayPayout> seite;
                try
                {
                    seite = JsonConvert.DeserializeObject<ScalapaySeite<ScalapayPayout>>(json);
                }
                catch (Exception ex)
                {
                    // A page that cannot be parsed ends paging quietly instead of throwing.
                    Logger?.Log($"RelevantePayoutsAbrufen (Scalapay): JSON-Deserialisierung fehlgeschlagen bei Offset {aktuellerOffset}: {ex.Message}.", FehlerArten.Hinweis);
                    break;
                }

                if (seite == null)
                {
                    break;
                }

                if (gesamt < 0)
                {
                    // Only the first page sets the total. Later changes on the server side do not
                    // move the stop condition.
                    gesamt = seite.Gesamt;
                }

                List<ScalapayPayout> items = seite.Items ?? new List<ScalapayPayout>();
                erhalten += items.Count;

                Logger?.Log($"RelevantePayoutsAbrufen (Scalapay): Offset {aktuellerOffset} — {items.Count} Payout(s), gesamt {seite.Gesamt}, erhalten {erhalten}.", FehlerArten.Hinweis);

                // Nur Auszahlungen, deren paidAt im Zeitraum liegt, werden übernommen.
                foreach (ScalapayPayout payout in items)
                {
                    if (payout == null || payout.TransaktionsDatum == null)
                    {
                        continue;
                    }

                    // Both bounds are inclusive, and payouts without a date are skipped above.
                    // Because the server already limits processingTime to before bisUtc, this is a
                    // second filter on the payout's own date.
                    if (payout.TransaktionsDatum < vonUtc || payout.TransaktionsDatum > bisUtc)
                    {
                        continue;
                    }

                    if (!String.IsNullOrWhiteSpace(payout.MerchantPayoutToken))
                    {
                        tokenListe.Add(payout.MerchantPayoutToken);
                    }
                }

                // Worked example: with a total of 450 and a page size of 200, the pages return
                // 200, 200 and 50 items. After the third page, 50 < 200 ends the loop, with
                // offsets 0, 200 and 400 requested.
                if (items.Count < SEITEN_GROESSE)
                {
                    break;
                }

                aktuellerOffset += SEITEN_GROESSE;
            }

            return tokenListe;
        }

        private async Task<List<ScalapayBestellung>> OrdersFuerPayoutAbrufen(HttpClient httpClient, ApiClientKonfiguration configuration, string payoutToken, DateTime vonUtc, DateTime bisUtc)
        {
            List<ScalapayBestellung> bestellungen = new List<ScalapayBestellung>();

            int aktuellerOffset = 0;
            int gesamt = -1;
            int erhalten = 0;

            while (!AbbruchToken.IsCancellationRequested && (gesamt < 0 || erhalten < gesamt))
            {
                // No date filter is sent for orders. The range is applied on the client side
                // below, to every order of the payout.
                string uri = $"{configuration.baseAddress}{_apiQuery_reportingPayouts}/{payoutToken}/orders?offset={aktuellerOffset}&pageSize={SEITEN_GROESSE}";

                HttpResponseMessage antwort;
                try
                {
                    antwort = await httpClient.GetAsync(uri).ConfigureAwait(false);
                }
                catch (Exception ex) when (AbbruchToken.IsCancellationRequested)
                {
                    Logger?.Log($"OrdersFuerPayoutAbrufen (Scalapay): HTTP-Fehler bei Offset {aktuellerOffset} für Payout {payoutToken}: {ex.Message}.", FehlerArten.Hinweis);
                    break;
                }

                string json = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);

                if (!antwort.IsSuccessStatusCode)
                {
                    Logger?.Log($"OrdersFuerPayoutAbrufen (Scalapay): Antwort mit Status {(int)antwort.StatusCode} für Payout {payoutToken} bei Offset {aktuellerOffset}.", FehlerArten.Hinweis);
                    break;
                }

                ScalapaySeite<ScalapayBestellung> seite;
                try
                {
                    seite = JsonConvert.DeserializeObject<ScalapaySeite<ScalapayBestellung>>(json);
                }
                catch (Exception ex)
                {
                    Logger?.Log($"OrdersFuerPayoutAbrufen (Scalapay): JSON-Deserialisierung fehlgeschlagen für Payout {payoutToken} bei Offset {aktuellerOffset}: {ex.Message}.", FehlerArten.Hinweis);
                    break;
                }

                if (seite == null)
                {
                    break;
                }

                if (gesamt < 0)
                {
                    gesamt = seite.Gesamt;
                }

                List<ScalapayBestellung> items = seite.Items ?? new List<ScalapayBestellung>();
                erhalten += items.Count;

                // Bestellungen mit Transaktionsdatum außerhalb des Zeitraums werden verworfen.
                int verworfen = 0;
                foreach (ScalapayBestellung bestellung in items)
                {
                    if (bestellung == null)
                    {
                        continue;
                    }

                    // Orders without a TransaktionsDatum are kept; only dated orders outside the
                    // inclusive range are counted as discarded.
                    if (bestellung.TransaktionsDatum.HasValue && (bestellung.TransaktionsDatum.Value < vonUtc || bestellung.TransaktionsDatum.Value > bisUtc))
                    {
                        verworfen++;
                        continue;
                    }

                    // The token is written onto the order because BefuelleZahlungen copies
                    // MerchantPayoutToken from each order.
                    bestellung.MerchantPayoutToken = payoutToken;
                    bestellungen.Add(bestellung);
                }

                Logger?.Log($"OrdersFuerPayoutAbrufen (Scalapay): Payout {payoutToken}, Offset {aktuellerOffset} — {items.Count} Bestellung(en), gesamt {seite.Gesamt}, erhalten {erhalten}, verworfen {verworfen}.", FehlerArten.Hinweis);

                // The same short-page rule as for payouts applies, per payout token.
                if (items.Count < SEITEN_GROESSE)
                {
                    break;
                }

                aktuellerOffset += SEITEN_GROESSE;
            }

            return bestellungen;
        }

        /// <summary>
        /// Maps each order to a record of display strings and amounts. Null text fields become
        /// empty strings, missing amounts become 0, and a missing currency becomes "EUR". Dates use
        /// the fixed pattern dd.MM.yyyy, in which '.' is a literal and not a culture separator. A
        /// null or empty input returns an empty list.
        /// </summary>
        public List<ScalapayZahlungen> BefuelleZahlungen(List<ScalapayBestellung> kombinierteDaten)
        {
            List<ScalapayZahlungen> zahlungsliste = new List<ScalapayZahlungen>();

            if (kombinierteDaten == null || kombinierteDaten.Count == 0)
            {
                return zahlungsliste;
            }

            foreach (ScalapayBestellung bestellung in kombinierteDaten)
            {
                ScalapayZahlungen neueZahlung = new ScalapayZahlungen
                {
                    Bestellreferenz = bestellung.Bestellreferenz ?? String.Empty,
                    BestellDatum = bestellung.BestellDatum.HasValue ? bestellung.BestellDatum.Value.ToString("dd.MM.yyyy") : String.Empty,
                    TransaktionsDatum = bestellung.TransaktionsDatum.HasValue ? bestellung.TransaktionsDatum.Value.ToString("dd.MM.yyyy") : String.Empty,
                    OrderStatus = bestellung.OrderStatus ?? String.Empty,
                    ErfassungsStatus = bestellung.ErfassungsStatus ?? String.Empty,
                    Produkt = bestellung.Produkt ?? String.Empty,
                    ErfassterBetrag = bestellung.ErfassterBetrag?.Betrag ?? 0m,
                    Waehrung = bestellung.ErfassterBetrag?.Waehrung ?? "EUR",
                    ScalapayGebuehr = bestellung.Details?.ScalapayGebuehr?.Betrag ?? 0m,
                    Bankreferenz = bestellung.Bankreferenz ?? String.Empty,
                    MerchantPayoutToken = bestellung.MerchantPayoutToken ?? String.Empty,
                    OrderTokenLetzte4 = bestellung.OrderTokenLetzte4 ?? String.Empty
                };

                zahlungsliste.Add(neueZahlung);
            }

            return zahlungsliste;
        }

        /// <summary>
        /// The handler decompresses gzip and deflate responses transparently. Because HttpClient is
        /// built from it with the default ownership, disposing the client also disposes the
        /// handler.
        /// </summary>
        private static HttpClient ErzeugeHttpClient()
        {
            HttpClientHandler handler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };

            return new HttpClient(handler);
        }

        /// <summary>
        /// Logging-Hilfe: kürzt einen Text auf höchstens <paramref name="max"/> Zeichen.
        /// </summary>
        private static string Kuerze(string text, int max)
        {
            // A null or empty text gives an empty string. Otherwise, for example, text "abcdef"
            // with max 4 gives "abcd…", which has five characters because the ellipsis is added
            // after the cut.
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return text.Length <= max ? text : text.Substring(0, max) + "…";
        }
    }
}
