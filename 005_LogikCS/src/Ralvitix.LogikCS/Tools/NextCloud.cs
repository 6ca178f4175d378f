/*
 * Talks to a Nextcloud server's OCS API using the server URL and credentials held in a
 * WebClientKonfiguration. GetUserFromGroupAsync creates a fresh HttpClient whose base address is
 * the group endpoint. It sends a GET request built by InnerInitClient, which adds Basic
 * authentication and OCS headers. It then reads the user names from ocs.data.users in the JSON
 * reply. The HttpClient is kept in a field, replaced on each call and disposed only by the
 * finalizer.
 */
using Ralvitix.ModelsCS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.Tools
{
    public class NextCloud
    {
        private WebClientKonfiguration _config = new();

        private HttpClient? _client;

        private readonly string _baseUrlCloud  = "ocs/v1.php/cloud/";

        public Uri? ServerUrl { get; set; }

        private readonly HttpMethod PROPFIND = new ("PROPFIND");

        private readonly HttpMethod MKCOL    = new ("MKCOL");

        private readonly HttpMethod MOVE     = new ("MOVE");

        private readonly HttpMethod COPY     = new ("COPY");

        private readonly HttpMethod PROPPATCH = new ("PROPPATCH");

        private readonly HttpMethod REPORT   = new ("REPORT");

        private readonly HttpMethod SEARCH   = new ("SEARCH");

        private readonly HttpMethod PROPGET  = new ("PROPGET");

        private readonly HttpMethod DELETE   = new ("DELETE");

        private readonly HttpMethod POST     = new ("POST");

        public NextCloud(WebClientKonfiguration config)
        {
            _config = config;
            // Rebuilding from AbsoluteUri gives ServerUrl its own Uri instance rather than sharing
            // the config's.
            ServerUrl = new Uri(_config.ServerUrl.AbsoluteUri);
        }

        public async Task<string[]?> GetUserFromGroupAsync(string gruppenName)
        {
            _client            = new HttpClient();
            _client.BaseAddress = new Uri(_config.ServerUrl.AbsoluteUri + _baseUrlCloud + "groups/" + gruppenName);

            // The request carries no RequestUri, so it goes to BaseAddress, which already names
            // the group.
            var msgResponse    = await _client.SendAsync(this.InnerInitClient(HttpMethod.Get)).ConfigureAwait(false);

            if (!msgResponse.IsSuccessStatusCode)
                return null;

            // Any occurrence of "404" in the body is treated as not found, since OCS v1 reports
            // errors in the body while HTTP answers with success. Result blocks until the body is
            // read.
            if (msgResponse.Content.ReadAsStringAsync().Result.Contains("404"))
                return null;

            var o                = (JObject)JsonConvert.DeserializeObject(msgResponse.Content.ReadAsStringAsync().Result);
            // Expects the shape {"ocs":{"data":{"users":[...]}}}; the users array is deserialised
            // into a string array.
            var gruppenDaten     = o["ocs"]["data"]["users"];

            return JsonConvert.DeserializeObject<string[]>((gruppenDaten).ToString());
        }

        private HttpRequestMessage InnerInitClient(HttpMethod httpMethod, string? contentType = null)
        {
            var request = new HttpRequestMessage();

            // Basic credentials are "user:password" in UTF-8, Base64-encoded, e.g. "a:b" becomes
            // "YTpi".
            var byteArray = Encoding.UTF8.GetBytes(_config.User + ":" + _config.Passwort);
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));

            // A given content type replaces the default Accept list of JSON, HTML and any type.
            if (contentType is not null)
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(contentType));
            }
            else
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/html"));
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
            }

            request.Headers.Add("AcceptEncoding", "gzip, deflate;q=0.8");
            // Nextcloud's OCS endpoints require this header on API requests.
            request.Headers.Add("OCS-APIRequest", "true");

            request.Method = httpMethod;
            
            return request;
        }

        /// <summary>
        /// Disposes the last HttpClient when the object is collected, because the class has no
        /// Dispose method.
        /// </summary>
        ~NextCloud()
        {
            if(_client is null) return;
            _client.Dispose();
        }
    }
}
