/*
 * Asks the Billbee API to create an invoice for one order, then downloads the returned PDF into
 * the customer's Ausgangsbelege folder and returns the file path. One HttpClient, carrying Basic
 * auth and the API key, serves both the POST and the PDF download. A token linked to AbbruchToken
 * limits both calls together to BELEG_TIMEOUT. Error responses, missing fields and exceptions
 * inside the try all return null.
 */
using Ralvitix.DataCS;
using Ralvitix.ModelsCS;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.BillbeeApi;

namespace Ralvitix.LogikCS.Tools
{
    public partial class BillbeeApi
    {
        public async Task<string> ErzeugeBelegFuerOrderNummerAsync(string billbeeOrderId, ApiClientKonfiguration parser, string kundenPfad)
        {
            string endpoint = parser.ApiBaseUrl + _apiQuery_OrdersCreateInvoice + billbeeOrderId + "?includeInvoicePdf=false";

            // Linking keeps outside cancellation working, while CancelAfter bounds both requests
            // together, not each one.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(this.AbbruchToken);
            using var client = new HttpClient { Timeout = BELEG_TIMEOUT };
            cts.CancelAfter(BELEG_TIMEOUT);

            // The credentials are "login:password" encoded as ASCII and then Base64, so non-ASCII
            // characters turn into '?'.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                "Basic",
                Convert.ToBase64String(Encoding.ASCII.GetBytes(parser.ApiLogin + ":" + parser.ApiPasswort))
            );
            client.DefaultRequestHeaders.TryAddWithoutValidation("accept", "application/json");
            client.DefaultRequestHeaders.TryAddWithoutValidation("X-Billbee-Api-Key", parser.ApiKey ?? "");


            try
            {
                RootobjectBelege rootObject;
                using (var request = new HttpRequestMessage(HttpMethod.Post, endpoint))
                {
                    request.Content = new StringContent(""); // leerer Body
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");
                    var response = await client.SendAsync(request, cts.Token).ConfigureAwait(false);
                    
                    if (!response.IsSuccessStatusCode) return null;
                    string responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    rootObject = JsonConvert.DeserializeObject<RootobjectBelege>(responseString);
                    // Both fields are needed because the invoice number names the local file.
                    if (rootObject?.Data?.PDFDOWNLOADURL == null || rootObject?.Data?.InvoiceNumber == null) return null; // Sicherheitsabfrage
                }

                //Lade PDF von der URL herunter
                var filePath = System.IO.Path.Combine(kundenPfad, "Ausgangsbelege", rootObject.Data.InvoiceNumber + ".pdf");
                // The download goes through the same client, so the auth headers are sent to the
                // PDF URL too.
                var pdfResponse = await client.GetAsync(rootObject.Data.PDFDOWNLOADURL, cts.Token).ConfigureAwait(false);
                if (!pdfResponse.IsSuccessStatusCode) return null;

                var pdfBytes = await pdfResponse.Content.ReadAsByteArrayAsync().ConfigureAwait(false);

                // An existing file with the same invoice number is overwritten, and a missing
                // Ausgangsbelege folder throws, which returns null.
                System.IO.File.WriteAllBytes(filePath, pdfBytes);
                return filePath;
            }
            catch (OperationCanceledException)
            {
                // Both timeouts and outside cancellation end here.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
