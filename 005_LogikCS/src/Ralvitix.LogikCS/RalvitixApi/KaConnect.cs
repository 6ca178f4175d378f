/*
 * Handles web logins and web user accounts on the server. The login methods post LoginDaten as
 * JSON and return a LoginDaten deserialized from the response, or null with LastError filled. The
 * two-factor variants build their URL from _loginDaten.Url and a "v2/KaConnect/" path instead of
 * ApiUrl. The user list and UpdateUserAsync send ApiTokenReturn.Token as bearer. The web-user read
 * and update send _loginDaten.WebToken only when IstJwt accepts it. Registration and the login
 * calls set no Authorization header here. Every failure copies the response body and numeric
 * status into LastError.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class KaConnect : ApiBasis
    {
        public KaConnect(LoginDaten loginDaten) : base(loginDaten)
        { }

        public async Task<LoginDaten> WebLoginAsync(LoginDaten loginDaten)
        {
            string Url = ApiUrl + "WebLogin";
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                // The argument is serialized as it stands, and the result is a new LoginDaten read
                // from the response, not the argument updated in place.
                HttpResponseMessage result = await Client.PostAsync(Url, new StringContent(JsonConvert.SerializeObject(loginDaten), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                {
                    string Ret = result.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<LoginDaten>(Ret);
                }
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                    return null;
                }
            }
        }

        // Login mit Zwei-Faktor (v2)
        public async Task<LoginDaten> WebLoginV2Async(LoginDaten loginDaten)
        {
            // No separator is inserted, so _loginDaten.Url has to end with a slash: a Url of "X/"
            // gives "X/v2/KaConnect/WebLogin", while "X" would give "Xv2/KaConnect/WebLogin".
            string url = _loginDaten.Url + "v2/KaConnect/WebLogin";
            using (HttpClient Client = InnerGetHttpClient(url))
            {
                HttpResponseMessage result = await Client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(loginDaten), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                {
                    string Ret = result.Content.ReadAsStringAsync().Result;
                    // A successful answer is read into a fresh LoginDaten; whatever fields the
                    // server fills, such as a pending token for a second step, come only from that
                    // response.
                    return JsonConvert.DeserializeObject<LoginDaten>(Ret);
                }
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                    return null;
                }
            }
        }

        // Login ohne Einrichtung der Zwei-Faktor-Anmeldung
        public async Task<LoginDaten> UeberspringeZweifaktorEinrichtungAsync(string pendingToken)
        {
            // Same base and slash rule as WebLoginV2Async, under a different action name.
            string url = _loginDaten.Url + "v2/KaConnect/UeberspringeZweifaktorEinrichtung";
            using (HttpClient Client = InnerGetHttpClient(url))
            {
                // The anonymous object serializes to a JSON object with the single property
                // PendingToken; a null pendingToken is sent as {"PendingToken":null} with
                // Newtonsoft's default settings.
                HttpResponseMessage result = await Client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(new { PendingToken = pendingToken }), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                {
                    string Ret = result.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<LoginDaten>(Ret);
                }
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                    return null;
                }
            }
        }

        // Prueft, ob das Token die Form eines JWT hat (drei durch Punkte getrennte Teile)
        private static bool IstJwt(string token)
            => !string.IsNullOrEmpty(token) && token.Split('.').Length == 3;

        /// <summary>
        /// Registriert einen neuen FirmenServiceWebUser
        /// </summary>
        /// <param name="loginDaten"></param>
        /// <returns></returns>
        public async Task<bool> RegisterNewWebUserAsync(LoginDatenWeb loginDaten)
        {
            string Url = ApiUrl + "RegisterNewWebUser";
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                // Posts the LoginDatenWeb without setting a bearer header here and reports success
                // by status code alone.
                HttpResponseMessage result = await Client.PostAsync(Url, new StringContent(JsonConvert.SerializeObject(loginDaten), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                // True for any 2xx status; LastError is written only when this is false.
                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Holt alle FirmenServiceWebUser
        /// </summary>
        /// <returns></returns>
        public async Task<System.Collections.Generic.List<LoginDatenWeb>> GetAlleWebUserAsync()
        {
            string Url = ApiUrl + "GetAlleWebUser";
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                // Authenticates with the API token from ApiTokenReturn, not with the web token
                // that GetWebUserAsync and UpdateUserFromWebAsync use.
                Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage result = await Client.GetAsync(Url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        string Ret = result.Content.ReadAsStringAsync().Result;
                        // A successful JSON null body also returns null, the same value as an
                        // error status.
                        return JsonConvert.DeserializeObject<System.Collections.Generic.List<LoginDatenWeb>>(Ret);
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
        /// Updatet einen FirmenServiceWebUser
        /// </summary>
        /// <param name="daten"></param>
        /// <returns></returns>
        public async Task<bool> UpdateUserAsync(LoginDatenWeb daten)
        {
            // This URL ends with a slash, e.g. ApiUrl + "UpdateUser/", unlike RegisterNewWebUser
            // and GetAlleWebUser.
            string Url = ApiUrl + "UpdateUser/";
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                // The whole LoginDatenWeb is posted as JSON; the result is true for any 2xx
                // status.
                HttpResponseMessage result = await Client.PostAsync(Url, new StringContent(JsonConvert.SerializeObject(daten), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Updatet einen User 
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public async Task<bool> UpdateUserFromWebAsync(KaConnectWebUser user)
        {
            string Url = ApiUrl + "UpdateUserFromWeb/";
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                // The null-conditional yields null when _loginDaten is null, and IstJwt(null) is
                // false, so the header is skipped. A token "a.b.c" passes because it splits into
                // three parts, while "abc" or "a.b" fail and the request goes without an
                // Authorization header set here.
                if (IstJwt(_loginDaten?.WebToken)) Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _loginDaten.WebToken);
                // The KaConnectWebUser is posted as a JSON body whether or not the header was set
                // above.
                HttpResponseMessage result = await Client.PostAsync(Url, new StringContent(JsonConvert.SerializeObject(user), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                // The return value only reflects the status code; the response body of a success
                // is not read.
                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Holt einen KaConnect Web-User
        /// </summary>
        /// <param name="kaConnectUserId"></param>
        /// <returns></returns>
        public async Task<KaConnectWebUser> GetWebUserAsync(long kaConnectUserId)
        {
            // kaConnectUserId 15 gives ApiUrl + "GetWebUserDaten/15".
            string Url = ApiUrl + $"GetWebUserDaten/{kaConnectUserId}";
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                // Same JWT shape check as in UpdateUserFromWebAsync; a token that fails it sends
                // the GET without this header.
                if (IstJwt(_loginDaten?.WebToken)) Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _loginDaten.WebToken);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage result = await Client.GetAsync(Url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        string Ret = result.Content.ReadAsStringAsync().Result;
                        // The user is deserialized from the body; a JSON null body also returns
                        // null, just as an error status does.
                        return JsonConvert.DeserializeObject<KaConnectWebUser>(Ret);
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
    }
}
