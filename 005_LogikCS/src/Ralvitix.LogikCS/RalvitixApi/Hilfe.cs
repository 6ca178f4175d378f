/*
 * Reads help texts from the server in several forms: all of them, one by numeric id, those for a
 * keyword, or a single text by key and language. It also reads a parser's documentation and posts
 * new help texts. Each method builds its URL from ApiUrl plus an endpoint name and sends one
 * request on a client from InnerGetHttpClient. A success status yields the JSON body deserialized.
 * Any other status writes the body and numeric status to LastError and returns null, an empty
 * string or false. Only the parser documentation and new-text methods set a bearer header from
 * ApiTokenReturn themselves.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class Hilfe : ApiBasis
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="loginDaten"></param>
        public Hilfe(LoginDaten loginDaten) : base(loginDaten) { }

        /// <summary>
        /// Holt alle Hilfetext
        /// </summary>
        /// <returns></returns>
        public async Task<List<HilfeText>> GetAlleHilfeSchluesselAsync()
        {
            // Endpoint without parameters; the whole list comes back in one response.
            string Url = ApiUrl + "GetAlleHilfeSchluessel";
            using (HttpClient Client = InnerGetHttpClient(Url)) 
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage result = await Client.GetAsync(Url).ConfigureAwait(false);
                    // IsSuccessStatusCode covers 200 to 299; every other status, including
                    // redirects that were not followed, takes the error branch.
                    if (result.IsSuccessStatusCode)
                    {
                        string Ret = result.Content.ReadAsStringAsync().Result;
                        // Returns null both on an error status and when a successful body is the
                        // JSON literal null, so null alone does not prove a failure; LastError
                        // tells them apart only if it was checked fresh.
                        return JsonConvert.DeserializeObject<List<HilfeText>>(Ret);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                        return null;
                    }
                }
            } 
        }

        /// <summary>
        /// Holt einen Hilfetext auf Grund seiner Id aus dem Serverbestand
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<HilfeText> GetHilfeSchluesselAsync(long Id)
        {
            // The id becomes its own path segment, e.g. Id 42 gives ApiUrl +
            // "GetHilfeSchluessel/42".
            string Url = ApiUrl + "GetHilfeSchluessel" + string.Format("/{0}", Id);
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage result = await Client.GetAsync(Url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        string Ret = result.Content.ReadAsStringAsync().Result;
                        // A single object is deserialized here, whereas the keyword overload below
                        // expects a JSON array.
                        return JsonConvert.DeserializeObject<HilfeText>(Ret);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Holt die Hilfetexte auf Grus des Schluesselbegriffs
        /// </summary>
        /// <param name="thema"></param>
        /// <returns></returns>
        public async Task<List<HilfeText>> GetHilfeSchluesselAsync(string thema)
        {
            // thema goes into the path as given, with no URL encoding, so characters such as '/'
            // or '?' in it change the path or begin a query string.
            string Url = ApiUrl + "GetHilfeSchluesselMitSchluessel/" + thema;
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage result = await Client.GetAsync(Url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        string Ret = result.Content.ReadAsStringAsync().Result;
                        // Several texts can share one keyword, hence a list; an empty JSON array
                        // yields an empty list rather than null.
                        return JsonConvert.DeserializeObject<List<HilfeText>>(Ret);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Holt einen einzelnen Hilfetext als Rückgabe des Textes
        /// </summary>
        /// <param name="schluessel"></param>
        /// <param name="iso"></param>
        /// <returns></returns>
        public async Task<string> GetHilfeTextAsync(string schluessel, string iso = "de")
        {
            // Language comes before key, with a trailing slash: schluessel "Start" with the
            // default iso "de" gives ApiUrl + "GetHilfeText/de/Start/".
            string Url = ApiUrl + "GetHilfeText/" + $"{iso}/{schluessel}/";
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage result = await Client.GetAsync(Url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        // The body is returned as raw text without JSON deserialization, so
                        // whatever the server writes, quotes included, reaches the caller
                        // unchanged.
                        return result.Content.ReadAsStringAsync().Result;
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                        // Failure returns string.Empty instead of null, so a caller can only tell
                        // an error from an empty help text through LastError.
                        return string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Holt eine Parserdokumentation von Server
        /// </summary>
        /// <param name="parserId"></param>
        /// <returns></returns>
        public async Task<KonverterDokumentation> GetParserDokumentationAsync(long parserId)
        {
            // parserId 7 gives ApiUrl + "GetParserDokumentation/7".
            string Url = ApiUrl + string.Format("GetParserDokumentation/{0}", parserId);
            using (HttpClient Client = InnerGetHttpClient(Url)) 
            {
                // The token is read from ApiTokenReturn at call time, so one has to be present
                // before this call; the header lives only on this client, which is disposed
                // afterwards.
                Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage result = await Client.GetAsync(Url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        string Ret = result.Content.ReadAsStringAsync().Result;
                        return JsonConvert.DeserializeObject<KonverterDokumentation>(Ret);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Speichert einen neuen Hilfetext
        /// </summary>
        /// <param name="hilfeText"></param>
        /// <returns></returns>
        public async Task<bool> SetNewHilfeAsync(HilfeText hilfeText)
        {
            // The endpoint is "SetNewHilfeText", which differs from the method name.
            string Url = ApiUrl + "SetNewHilfeText";
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                // The help text is sent as a UTF-8 JSON body, and the bearer header set above
                // travels with this POST.
                HttpResponseMessage result = await Client.PostAsync(Url, new StringContent(JsonConvert.SerializeObject(hilfeText), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                // True for any 2xx status; the response body is not inspected on success.
                return result.IsSuccessStatusCode;
            }
        }
    }
}
