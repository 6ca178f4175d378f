/*
 * Sends a GET with fixed eBay SOA headers and a bearer value taken from an eBay AccessToken,
 * prints the body, and returns a status text containing that body. The token object must hold the
 * header string stored after a successful token request; if that request failed, _tokenObject is
 * null and the split below throws.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace EbayTransaction
{
    public class EbayAPI
    {
        public async Task<string> GetEbaySandboxTransactions(string url, string appId, string certId, EbayAccessToken.AccessToken authToken)
        {
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(url);

                client.DefaultRequestHeaders.Add("X-EBAY-SOA-GLOBAL-ID", "EBAY-US");
                client.DefaultRequestHeaders.Add("X-EBAY-SOA-OPERATION-NAME", "getOrders");
                client.DefaultRequestHeaders.Add("X-EBAY-SOA-SERVICE-NAME", "GlobalDataService");
                client.DefaultRequestHeaders.Add("X-EBAY-SOA-SERVICE-VERSION", "1.0.0");

                // Splitting on spaces and colons turns "Authorization: Basic X" into
                // "Authorization", an empty piece, "Basic" and X, so index 3 is X; a string with
                // fewer than four pieces throws IndexOutOfRangeException.
                string[] authorization = authToken._tokenObject.Split(new[] { ' ', ':' });
                string acessCredenials = authorization[3];
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + acessCredenials);

                HttpResponseMessage antworten = await client.GetAsync(url);
                string transaktion = await antworten.Content.ReadAsStringAsync();

                Console.WriteLine("transaktion: " + transaktion + "\r\n");

                if (antworten.IsSuccessStatusCode == true)
                {
                    // GetAsync buffers the body by default, so this second read yields the same
                    // text as transaktion.
                    string ausgabe = antworten.Content.ReadAsStringAsync().Result;

                    Console.WriteLine("ausgabe: " + ausgabe);
                    // Pauses here only while a debugger is attached.
                    if (Debugger.IsAttached) Debugger.Break();
                }

                // The result carries the login flag and raw body whether or not the status was a
                // success.
                return $"AccessToken erhalten. {authToken.eingeloggt} {transaktion}";
            }
        }
    }
}
