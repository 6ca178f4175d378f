/*
 * Sends JSON requests to two base addresses and returns the answer as a JToken: GET goes to ApiUrl
 * and POST to SdnUrl, each carrying the current bearer from OneClickPortalSession. Both public
 * calls go through SendeAsync, which asks the session for the bearer again on every attempt. After
 * a first 401 it invalidates the session cache and tries once more, so a new login can supply a
 * fresh token. Any other failing status, or a second 401, becomes a OneClickHttpException that
 * keeps the status code and the raw body.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ralvitix.LogikCS.AddisonOneClickApi
{
    /// <summary>
    /// JSON-Aufrufe an die OneClick-Api und die SDN-Rest-Api mit dem Bearer der Portal-Sitzung.
    /// Ein 401 (Token abgelaufen oder entzogen) führt einmal zu einer neuen Anmeldung.
    /// </summary>
    public class OneClickHttpApi
    {
        /// <summary>
        /// All instances share one HttpClient, so connections are reused. The Authorization header
        /// is therefore set on each HttpRequestMessage and not on the client.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient();
        private readonly OneClickConfig _config;
        private readonly OneClickPortalSession _session;

        public OneClickHttpApi(OneClickConfig config, OneClickPortalSession session)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>Startadresse des Portals für Verweise auf einzelne Einträge.</summary>
        public string PortalBaseUrl => Uri.TryCreate(_config.PortalUrl, UriKind.Absolute, out var uri) ? uri.GetLeftPart(UriPartial.Authority) : null;

        public Task<JToken> GetJsonAsync(string url, CancellationToken ct) => SendeAsync(HttpMethod.Get, _config.ApiUrl, url, null, ct);

        public Task<JToken> PostSdnJsonAsync(string url, object body, CancellationToken ct) => SendeAsync(HttpMethod.Post, _config.SdnUrl, url, body, ct);

        private async Task<JToken> SendeAsync(HttpMethod methode, string basis, string url, object body, CancellationToken ct)
        {
            for (int versuch = 0; ; versuch++)
            {
                string bearer = await _session.GetCurrentBearerAsync(ct).ConfigureAwait(false);
                // The Uri(base, relative) constructor resolves url against basis. If basis has no
                // trailing slash, its last path segment is replaced. A url that starts with "/"
                // replaces the whole path.
                using var request = new HttpRequestMessage(methode, new Uri(new Uri(basis), url));
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);
                if (body != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                using var response = await _client.SendAsync(request, ct).ConfigureAwait(false);
                // The body is read before the status check so that the exception for an error
                // status can carry it.
                string text = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
                // Only attempt 0 retries. A 401 on attempt 1 falls through to the throw below, so
                // there are at most two requests.
                if (response.StatusCode == HttpStatusCode.Unauthorized && versuch == 0)
                {
                    _session.InvalidateCache();
                    continue;
                }
                if (!response.IsSuccessStatusCode)
                    throw new OneClickHttpException((int)response.StatusCode, text);
                // An empty or whitespace-only body gives null instead of a parse error.
                return string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
            }
        }
    }

    /// <summary>Die OneClick-Api antwortete mit einem Fehlerstatus.</summary>
    public class OneClickHttpException : Exception
    {
        public int StatusCode { get; }
        public string ResponseBody { get; }

        public OneClickHttpException(int statusCode, string responseBody) : base("OneClick-Api: HTTP " + statusCode)
        {
            StatusCode = statusCode;
            ResponseBody = responseBody;
        }
    }

    /// <summary>Die Anmeldung am OneClick-Portal schlug fehl; das Bildschirmfoto der Seite liegt unter <see cref="ScreenshotPath"/>.</summary>
    public class OneClickPortalLoginException : Exception
    {
        public string ScreenshotPath { get; }

        public OneClickPortalLoginException(string message, string screenshotPath) : base(message)
        {
            ScreenshotPath = screenshotPath;
        }

        public OneClickPortalLoginException(string message, string screenshotPath, Exception innerException) : base(message, innerException)
        {
            ScreenshotPath = screenshotPath;
        }
    }
}
