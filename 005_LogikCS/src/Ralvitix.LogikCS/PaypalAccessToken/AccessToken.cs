/*
 * Fetches a PayPal OAuth token with client credentials when constructed, posting to the base URL
 * plus /v1/oauth2/token, and stores the parsed JSON reply in _tokenObject. eingeloggt reports
 * whether that POST returned a success status; on failure _tokenObject stays null.
 */
using System;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace PaypalAccessToken
{
    public class AccessToken
    {
        private string _url = "";
        private string _clientId;
        private string _clientSecret;

        public Ralvitix.ModelsCS.Tools.AccessToken.TokenReturn _tokenObject;
        public bool eingeloggt;

        public AccessToken(string url, string id, string secret)
        {
            _url = url;
            _clientId = id;
            _clientSecret = secret;

            eingeloggt = InnerAccessTokenAnfordern();
        }
        public bool InnerAccessTokenAnfordern()
        {
            using (HttpClient client = new HttpClient())
            {
                // Basic credentials are id and secret joined by a colon, encoded as ASCII, then
                // Base64.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(_clientId + ":" + _clientSecret)));

                StringContent datenSenden = new StringContent("grant_type=client_credentials", Encoding.UTF8, "application/x-www-form-urlencoded");
                // .Result blocks the calling thread until the reply arrives, so the constructor
                // performs network I/O.
                HttpResponseMessage antworten = client.PostAsync(_url + "/v1/oauth2/token", datenSenden).Result;

                if (antworten.IsSuccessStatusCode == true)
                {
                    string result = antworten.Content.ReadAsStringAsync().Result;
                    // The token_type and access_token fields of this object are later read by
                    // PaypalAPI to build its Authorization header.
                    _tokenObject = JsonConvert.DeserializeObject<Ralvitix.ModelsCS.Tools.AccessToken.TokenReturn>(result);
                }

                return antworten.IsSuccessStatusCode;
            }
        }
    }
}
