/*
 * Fetches PayPal transactions for a date range from the reporting transactions endpoint, page by
 * page, then turns them into flat payment rows for import. GetTransactionAsync reads a JSON token
 * from the configuration, checks its scope, sends authorized requests and collects each page's
 * entries. BefuelleZahlungen then maps each collected entry to a PaypalZahlungen row with a local
 * date, amounts and a readable event name. AbbruchToken must be set before the fetch starts for it
 * to stop; on cancellation the method returns the entries read so far.
 */
using Newtonsoft.Json;
using System.Threading;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using Ralvitix.ModelsCS;
using static Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.PaypalApi;
using Ralvitix.LogikCS.RalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json.Linq;

namespace Ralvitix.LogikCS.Tools
{
    public class PaypalApi
    {   
        /// <summary>
        /// Paging starts at page 1, and the first successful response supplies the current page and
        /// the total page count. For example, with total_pages 3 it requests pages 1, 2 and 3, and
        /// stops when the counter reaches 4. With total_pages 0 it stops after the first request.
        /// </summary>
        public async Task<List<Transaction_Details>> GetTransactionAsync(DateTime datumVon, DateTime datumBis, ApiClientKonfiguration configuration)
        {
            string strDatumVon = datumVon.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
            string strDatumBis = datumBis.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
            long aktuelleSeite = 1;
            long seitenGesamt = 0;
            string url = string.Empty;
            List<Transaction_Details> kombinierteDaten = new List<Transaction_Details>();
            List<string> gefundeneEventCodes = new List<string>();
            // ApiToken must be a JSON object carrying scope, token_type and access_token; any
            // other string makes Parse throw before a request is sent.
            JObject apiToken = JObject.Parse(configuration.ApiToken);
            string gewaehrteScopes = apiToken["scope"]?.ToString() ?? string.Empty;
            // This is a substring test on the whole scope string, so the short path matches the
            // full URI form named in the message.
            if (!gewaehrteScopes.Contains("reporting/search/read"))
            {
                throw new InvalidOperationException(
                    "PayPal-Token enthaelt nicht den Scope 'https://uri.paypal.com/services/reporting/search/read'. "
                    + "Die Berechtigung 'Transaction Search' ist im PayPal-Konto/der App nicht freigegeben. "
                    + "Gewaehrte Scopes: '" + gewaehrteScopes + "'.");
            }
            using (HttpClient client = new HttpClient())
            {
                // When the token fires, any GetAsync in flight is aborted. The registration is
                // disposed before the client, so the callback cannot run against a disposed
                // client. The empty catch keeps a failure inside the callback from escaping.
                using (System.Threading.CancellationTokenRegistration abbruchRegistrierung = AbbruchToken.Register(() =>
                {
                    try { client.CancelPendingRequests(); } catch { }
                }))
                {
                    // The scheme comes from token_type, and a missing key throws here.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(apiToken["token_type"].ToString(), apiToken["access_token"].ToString());
                    // The result looks like
                    // base/v1/reporting/transactions?start_date=…&end_date=…&fields=all&page_size=500&page=1.
                    // The dates are inserted without URL encoding.
                    url = configuration.ApiBaseUrl + _apiQuery_Reporting + _apiQuery_Orders + "?" + _apiQuery_minString + "=" + strDatumVon + "&" + String.Format("{0}={1}&{2}&page={3}", _apiQuery_maxString, strDatumBis, _apiQuery_page_size, aktuelleSeite);
                    // The filter swallows every exception, including HTTP errors and the
                    // cancellation raised by CancelPendingRequests, but only while cancellation is
                    // requested. Otherwise the exception reaches the caller and the collected
                    // pages are lost.
                    try
                    {
                        do
                        {
                            // Checking before each request lets a cancel between pages end the
                            // loop cleanly with the pages already read.
                            if (AbbruchToken.IsCancellationRequested)
                                break;
                            HttpResponseMessage antwort = await client.GetAsync(url).ConfigureAwait(false);
                            if (antwort.IsSuccessStatusCode)
                            {
                                string transaktion = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                                Paypal antworten = JsonConvert.DeserializeObject<Paypal>(transaktion);
                                kombinierteDaten.AddRange(antworten.TransaktionsDetails);
                                gefundeneEventCodes.AddRange(antworten.TransaktionsDetails.Select(td => td.TransaktionsInfo.transaction_event_code));
                                // Only the first page sets the counters, so later pages cannot
                                // change the loop bound.
                                if (seitenGesamt == 0)
                                {
                                    aktuelleSeite = antworten.page;
                                    seitenGesamt = antworten.total_pages;
                                }
                                // The pre-increment both builds the next page's URL and advances
                                // the value the while condition tests.
                                url = configuration.ApiBaseUrl + _apiQuery_Reporting + _apiQuery_Orders + "?" + _apiQuery_minString + "=" + strDatumVon + "&" + String.Format("{0}={1}&{2}&page={3}", _apiQuery_maxString, strDatumBis, _apiQuery_page_size, ++aktuelleSeite);
                            }
                            else
                            {
                                // The response body is added to the exception text to show
                                // PayPal's reason for the failure.
                                string fehlerBody = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                                throw new InvalidOperationException(
                                    $"PayPal-Reporting-Abfrage fehlgeschlagen: HTTP {(int)antwort.StatusCode} ({antwort.StatusCode}). "
                                    + "URL: " + url + " Antwort: " + fehlerBody);
                            }
                        } while (aktuelleSeite <= seitenGesamt);
                    }
                    catch (Exception) when (AbbruchToken.IsCancellationRequested)
                    {
                        // Cancel durch Benutzer — bisherige Daten zurueckgeben
                    }
                    return kombinierteDaten;
                }
            }
        }

        /// <summary>
        /// Null list entries are skipped. Every other entry must have TransaktionsInfo and
        /// PayerInfo set, because both are dereferenced directly.
        /// </summary>
        public List<Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.PaypalZahlungen> BefuelleZahlungen(List<Transaction_Details> kombinierteDaten)
        {
            List<Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.PaypalZahlungen> Zahlung = new List<Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.PaypalZahlungen>();            
            foreach(Transaction_Details detail in kombinierteDaten)
            {
                if (detail == null)
                    continue;
                ZahlungsartPaypal zahlungsart = new ZahlungsartPaypal();
                // UTC-Werte ins Lokalzeit-Datum uebersetzen, damit z.B. eine 22:14 Uhr PayPal-Zahlung ins richtige Tagesdatum faellt
                DateTime utcDatum = detail.TransaktionsInfo.transaction_initiation_date;
                // An Unspecified time is treated as UTC so ToLocalTime shifts it. The shift uses
                // the machine's zone, while Zeitzone below is a fixed label. For example, 23:30
                // UTC on a machine at UTC+2 becomes 01:30 the next day.
                if (utcDatum.Kind == DateTimeKind.Unspecified)
                    utcDatum = DateTime.SpecifyKind(utcDatum, DateTimeKind.Utc);
                DateTime datum = utcDatum.ToLocalTime();
                // Netto adds the fee to the gross amount, so a fee given as a negative value
                // lowers it: 100.00 with fee -3.20 gives 96.80. Missing amount objects count as 0.
                // Beschreibung falls back to the raw event code when no entry in Zahlungsmethoden
                // has that Id.
                Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.PaypalZahlungen d = new Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.PaypalZahlungen {
                    Netto = (detail.TransaktionsInfo.transaction_amount == null ? 0 : detail.TransaktionsInfo.transaction_amount.Transaktionsbetrag) + (detail.TransaktionsInfo.fee_amount == null ? 0 : detail.TransaktionsInfo.fee_amount.Entgelt),
                    Datum = datum.ToString("dd.MM.yyyy", System.Globalization.CultureInfo.GetCultureInfo("de-DE")),
                        Uhrzeit = datum,
                        Zeitzone = "Europe/Berlin",
                        Beschreibung = zahlungsart.Zahlungsmethoden().FirstOrDefault(za => za.Id == detail.TransaktionsInfo.transaction_event_code)?.Name ?? detail.TransaktionsInfo.transaction_event_code,
                        Waehrung = detail.TransaktionsInfo.transaction_amount == null ? null : detail.TransaktionsInfo.transaction_amount.Waehrung,
                        Brutto = detail.TransaktionsInfo.transaction_amount == null ? 0 : detail.TransaktionsInfo.transaction_amount.Transaktionsbetrag,
                        Gebuehr = detail.TransaktionsInfo.fee_amount == null ? 0 : detail.TransaktionsInfo.fee_amount.Entgelt,
                        Guthaben = detail.TransaktionsInfo.available_balance == null ? 0 : detail.TransaktionsInfo.available_balance.Guthaben,
                        Transaktionscode = detail.TransaktionsInfo.transaction_id,
                        AbsenderMail = detail.PayerInfo.email_address,
                        Name = detail.PayerInfo.payer_name == null ? "" : detail.PayerInfo.payer_name.alternate_full_name,
                        Bankname = detail.TransaktionsInfo.bank_reference_id ?? "",
                        Umsatzsteuer = detail.TransaktionsInfo.sales_tax_amount == null ? 0 : detail.TransaktionsInfo.sales_tax_amount.Steuerbetrag,
                        Rechnungsnummer = detail.TransaktionsInfo?.invoice_id ?? string.Empty,
                        ZugehoerigerAktionscode = detail.TransaktionsInfo.paypal_reference_id ?? ""
                };
                Zahlung.Add(d);
            }
            return Zahlung;
        }

        private readonly string _apiQuery_Reporting = "/v1/reporting/";
        private readonly string _apiQuery_Orders = "transactions";
        private readonly string _apiQuery_minString = "start_date";
        private readonly string _apiQuery_maxString = "end_date";
        /// <summary>
        /// This fragment is inserted verbatim between end_date and page, so it carries two
        /// parameters at once.
        /// </summary>
        private readonly string _apiQuery_page_size = "fields=all&page_size=500";
        /// <summary>
        /// With the default None, the fetch can never be cancelled.
        /// </summary>
        public CancellationToken AbbruchToken { get; set; } = CancellationToken.None; 
    }
}
