/*
 * Queries a PayPal transaction-reporting endpoint for a date range using a token from
 * PaypalAccessToken.AccessToken, and returns the raw JSON body or a text describing the failure. A
 * successful body is also handed to SpeicherErgebnisseInJsonListeAsync, which deserializes it into
 * a PaypalJsonKonto field. Without a login the method returns at once and makes no request.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using PaypalAccessToken;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Collections.Generic;

namespace PaypalTransaction
{
    public class PaypalAPI
    {
        /// <summary>
        /// Holds the body last deserialized by SpeicherErgebnisseInJsonListeAsync on this instance.
        /// </summary>
        private Ralvitix.ModelsCS.Tools.PaypalAPI.PaypalJsonKonto _PaypalJsonKonto;
        /// <summary>
        /// Abruf der Transaktion
        /// </summary>
        /// <param name="basisUrl"></param>
        /// <param name="reporting"></param>
        /// <param name="page"></param>
        /// <param name="IsLogin"></param>
        /// <param name="paypalAccess"></param>
        /// <param name="datumVon"></param>
        /// <param name="datumBis"></param>
        /// <returns></returns>
        public async Task<string> TransaktionAbrufenAsync(string basisUrl, string reporting, string page, bool IsLogin, AccessToken paypalAccess, DateTime datumVon, DateTime datumBis)
        {
            // Only the day is kept: any time of day becomes its yyyy-MM-dd date followed by
            // T00:00:00-0700 here and T23:59:59-0700 on the next line, so the range covers whole
            // days at offset -0700; ':' in a custom format is the culture's time separator.
            string _datumVon = datumVon.ToString("yyyy-MM-ddT00:00:00-0700");
            string _datumBis = datumBis.ToString("yyyy-MM-ddT23:59:59-0700");

            // page is appended right after end_date, so any extra query parameter it carries needs
            // its own leading '&'.
            string url = $"{basisUrl}{reporting}transactions?start_date={_datumVon}&end_date={_datumBis}{page}";

            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(url);

            using (client)
            {
                // paypalAccess._tokenObject is set only after a successful token request; passing
                // true otherwise makes the header line below throw on null.
                if (IsLogin == true)
                {
                    Console.WriteLine($"AccessToken erhalten.{IsLogin}");

                    // Scheme and credential are taken unchanged from the token reply's token_type
                    // and access_token.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(paypalAccess._tokenObject.token_type, paypalAccess._tokenObject.access_token);

                    HttpResponseMessage antworten = client.GetAsync(url).Result;
                    string transaktion = antworten.Content.ReadAsStringAsync().Result;
                    if (Debugger.IsAttached) Debugger.Break();
                    if (antworten.IsSuccessStatusCode == true)
                    {
                        // The parse runs on a fresh PaypalAPI, so its _PaypalJsonKonto field is
                        // set on that instance, not on this one.
                        PaypalAPI p = new PaypalAPI();

                        await p.SpeicherErgebnisseInJsonListeAsync(transaktion);

                        return transaktion;
                    }
                    else
                    {
                        // The failure text reports the status code, HTTP version and the request
                        // message that was sent.
                        return $"TRANSACTION-SEARCH:\r\nKein Zugriff auf API: {transaktion.GetType().Name} {antworten.GetType().Name}\r\n" +
                            $"Status: {antworten.StatusCode}\r\n" +
                            $"Version: {antworten.Version}\r\n" +
                            $"{antworten.RequestMessage}\r\n";
                    }
                }
                else
                {
                    return $"AccessToken erhalten.{IsLogin} ";
                }
            }
        }
        /// <summary>
        /// Speichert die überreichten Daten als Json Liste
        /// </summary>
        /// <param name="transaktion"></param>
        /// <returns></returns>
        public Task<List<Ralvitix.ModelsCS.Tools.PaypalAPI>> SpeicherErgebnisseInJsonListeAsync(string transaktion)
        {
            // Newtonsoft throws a JsonException if the text is not valid JSON for PaypalJsonKonto.
            _PaypalJsonKonto = JsonConvert.DeserializeObject<Ralvitix.ModelsCS.Tools.PaypalAPI.PaypalJsonKonto>(transaktion);
            if (Debugger.IsAttached) Debugger.Break();

            // The returned task is already complete and carries null; the parsed data is reachable
            // only through the field.
            return Task.FromResult<List<Ralvitix.ModelsCS.Tools.PaypalAPI>>(null);
        }
    }
}
