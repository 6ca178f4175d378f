/*
 * Requests an OAuth client-credentials token from the sandbox token URL as soon as an instance is
 * built, and records whether the POST succeeded. On success it keeps the sent request's headers as
 * text in _tokenObject, which EbayAPI later splits to pull out a credential.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;

namespace EbayAccessToken
{
    public class AccessToken
    {
        private string _ebaySandboxTokenUrl = "";
        private string _ebayLiveTokenUrl = "";
        private string _clientId;
        private string _clientSecret;

        public string _tokenObject;
        public bool eingeloggt;
        public bool istSandbox;

        public AccessToken(string ebaySandboxTokenUrl, string ebayLiveTokenUrl, string appId, string certId)
        {
            _ebaySandboxTokenUrl = ebaySandboxTokenUrl;
            _ebayLiveTokenUrl = ebayLiveTokenUrl;
            _clientId = appId;
            _clientSecret = certId;

            // The request runs synchronously inside the constructor, so construction blocks until
            // the token endpoint answers; istSandbox is set only afterwards.
            eingeloggt = InnerAccessTokenAnfordern();
            istSandbox = true;

        }
        public bool InnerAccessTokenAnfordern()
        {
            using (HttpClient client = new HttpClient())
            {
                // Client id and secret are joined with a colon and Base64-encoded for the HTTP
                // Basic scheme.
                string credenials = _clientId + ":" + _clientSecret;
                string encodeAuth = Convert.ToBase64String(Encoding.UTF8.GetBytes(credenials));
                client.DefaultRequestHeaders.Add("Authorization", "Basic " + encodeAuth);

                StringContent datenSenden = new StringContent("grant_type=client_credentials", Encoding.UTF8, "application/x-www-form-urlencoded");
                HttpResponseMessage antworten = client.PostAsync(_ebaySandboxTokenUrl, datenSenden).Result;

                if (antworten.IsSuccessStatusCode == true)
                {
                    // The headers come from the request message, so the stored string starts with
                    // the Authorization line built above.
                    _tokenObject = antworten.RequestMessage.Headers.ToString();
                }

                return antworten.IsSuccessStatusCode;
            }

        }
    }
}
