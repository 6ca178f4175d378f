/*
 * Calls a Billbee API endpoint with Basic auth plus an API-key header when constructed, and keeps
 * the first element of the JSON array reply in _tokenObject. eingeloggt is true whenever the reply
 * has a success status, even if the array is empty, in which case _tokenObject is null. The public
 * fields hold the settings used to build the request.
 */
using Ralvitix.ModelsCS.Tools.Billbee;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.Tools.BillBee
{
    public class AccessToken
    {
        public string clientId;
        public string login;
        public string clientSecret;
        public string basisUrl;
        public string apiUrl;

        public Ralvitix.ModelsCS.Tools.Billbee.AccessToken _tokenObject;
        public bool eingeloggt;

        public AccessToken(string basisUrl, string apiUrl, string clientId, string login, string clientSecret)
        {
            this.clientId = clientId;
            this.login = login;
            this.clientSecret = clientSecret;
            this.basisUrl = basisUrl;
            this.apiUrl = apiUrl;
            // The constructor blocks on the async call with .Result, so it waits for the request
            // and wraps any failure in an AggregateException.
            eingeloggt = TransactionAsync().Result;
        }

        public async Task<bool> TransactionAsync()
        {
            using (var client = new HttpClient())
            {
                // The URL is basisUrl, a slash, then apiUrl, so a trailing slash on basisUrl or a
                // leading one on apiUrl yields a double slash.
                using (var request = new HttpRequestMessage(new HttpMethod("GET"), basisUrl + "/" + apiUrl))
                {
                    // Basic credentials are clientId and login joined with a colon and
                    // Base64-encoded as ASCII; clientSecret goes into the key header instead.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                        "Basic",
                        Convert.ToBase64String(Encoding.ASCII.GetBytes(clientId + ":" + login)));

                    request.Headers.TryAddWithoutValidation("accept", "application/json");
                    // A null clientSecret is sent as an empty key rather than throwing.
                    request.Headers.TryAddWithoutValidation("X-Billbee-Api-Key", clientSecret ?? "");

                    var response = await client.SendAsync(request);
                    if (response.IsSuccessStatusCode == true)
                    {
                        // The body must be a JSON array; ?. and FirstOrDefault give null for a
                        // null parse result or an empty array, and true is still returned.
                        _tokenObject = JsonConvert.DeserializeObject<List<Ralvitix.ModelsCS.Tools.Billbee.AccessToken>>(await response.Content.ReadAsStringAsync())?.FirstOrDefault();
                        return true;
                    }
                    else { return false; }
                }
            }
        }
    }
}
