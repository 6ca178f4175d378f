/*
 * Wraps a Kanboard JSON-RPC endpoint. It sends one POST per call, authenticated with HTTP Basic
 * credentials built from the stored user and password, and turns the "result" member of each reply
 * into model objects. The constructor fixes the endpoint URL and runs a login probe, so every
 * later call depends on that construction step. Most methods return null, or 0 for SetKarte, when
 * the HTTP status is not a success or the result has an unexpected shape. Each call creates and
 * disposes its own HttpClient.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ralvitix.ModelsCS.KanBoard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Stellt Methoden für den Zugriff auf das KanBoard zur Verfügung
    /// </summary>
    public class KanboardApi
    {

        /// <summary>
        /// After construction, _url holds the full endpoint address ending in "jsonrpc.php". _user
        /// and _passwort are joined into the Basic header of every request.
        /// </summary>
        private string _user = null;
        private string _passwort = null;
        private string _url = null;

        /// <summary>
        /// Zeigt an ob der Login erfolgreich war
        /// </summary>
        public bool IstLogin { get; set; } = false;

        /// <summary>
        /// Stellt einen Konstruktor zur Verfügung
        /// </summary>
        /// <param name="url">Die Adresse des Boards</param>
        /// <param name="login">Der Benutzername</param>
        /// <param name="passwort">Das Passwort</param>
        public KanboardApi(string url, string login, string passwort)
        {
            // A trailing slash is added only when missing, so "board" and "board/" both become
            // "board/jsonrpc.php".
            _url = url;
            if (!_url.EndsWith("/"))
                _url += "/";
            _url += "jsonrpc.php";
            _user = login;
            _passwort = passwort;
            // These ServicePointManager settings are process-wide. Assigning Tls12 replaces any
            // protocol set elsewhere in the process, not just for this class.
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            // The constructor blocks on the async probe, so constructing this class waits for a
            // network round trip. IstLogin reflects only the HTTP status of that probe.
            IstLogin = InnerCheckLogin().Result;
        }

        /// <summary>
        /// Sends getAllProjects as a probe and ignores the reply body. A successful status code
        /// counts as a valid login, whatever the JSON-RPC result contains.
        /// </summary>
        private async Task<bool> InnerCheckLogin(int id = 1)
        {
            var anfrage = new Anfrage() { id = id, method = "getAllProjects" };
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                using (var request = new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod("POST"), _url.ToString()))
                {
                    // The header value is base64 of "user:password" in ASCII. Any non-ASCII
                    // character in either value is encoded as '?', which changes the credentials
                    // sent.
                    request.Headers.TryAddWithoutValidation("Authorization", $"Basic {Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes($"{_user}:{_passwort}"))}");
                    request.Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(anfrage));
                    request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");

                    // SendAsync failures such as an unreachable host are not caught here, so they
                    // surface from the constructor through .Result.
                    var response = await httpClient.SendAsync(request).ConfigureAwait(false);
                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Gibt eine Liste der auf dem Board angelegten user zurück
        /// </summary>
        /// <returns></returns>
        public async Task<List<Ralvitix.ModelsCS.KanBoard.User>> GetAlleUser()
        {
            // No params are sent, so the server receives a request with only a method and an id.
            var anfrage = new Anfrage() { id = 1, method = "getAllUsers" };
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                using (var request = new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod("POST"), _url.ToString()))
                {
                    request.Headers.TryAddWithoutValidation("Authorization", $"Basic {Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes($"{_user}:{_passwort}"))}");
                    request.Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(anfrage));
                    request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");

                    var response = await httpClient.SendAsync(request).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        return null;
                    // The "as" cast yields null for a body that is not a JSON object. The
                    // null-conditional on the next line then leads to a null return instead of an
                    // exception.
                    JObject obj = JsonConvert.DeserializeObject(response.Content.ReadAsStringAsync().Result) as JObject;
                    var result = obj?["result"];
                    // An empty array still passes this check and produces an empty list rather
                    // than null.
                    if (result == null || result.Type != JTokenType.Array)
                        return null;
                    return JsonConvert.DeserializeObject<List<Ralvitix.ModelsCS.KanBoard.User>>(result.ToString());
                }
            }
        }

        /// <summary>
        /// Gibt die Projekte incl. ihrer Spalten an
        /// </summary>
        /// <returns></returns>
        public async Task<List<Projekt>> GetAlleProjekteAsync()
        {
            var anfrage = new Anfrage() { id = 1, method = "getAllProjects" };
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                using (var request = new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod("POST"), _url.ToString()))
                {
                    request.Headers.TryAddWithoutValidation("Authorization", $"Basic {Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes($"{_user}:{_passwort}"))}");
                    request.Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(anfrage));
                    request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");

                    var response = await httpClient.SendAsync(request).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        // Unlike GetAlleUser, this uses a hard cast, so a reply whose top level is
                        // not an object throws InvalidCastException.
                        JObject obj = (JObject)JsonConvert.DeserializeObject(response.Content.ReadAsStringAsync().Result);
                        if (obj?["result"]?.Type != JTokenType.Array)
                            return null;
                        var projekte = JsonConvert.DeserializeObject<List<Projekt>>(obj["result"].ToString());
                        // Columns are fetched with one extra request per project, one after
                        // another, each blocking on .Result. A project whose column request fails
                        // keeps Spalten set to null.
                        projekte.ForEach(delegate (Projekt projekt)
                        {
                            projekt.Spalten = GetSpaltenZuProjekt(projekt.Id).Result;
                        });
                        return projekte;
                    }
                    else
                        return null;
                }
            }
        }

        /// <summary>
        /// The userId is passed only as the JSON-RPC request id, not as a parameter.
        /// </summary>
        public async Task<List<UserProjekt>> GetProjektListeFuerUser(int userId)
        {
            var anfrage = new Anfrage() { id = userId, method = "getMyProjectsList" };
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                using (var request = new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod("POST"), _url.ToString()))
                {
                    request.Headers.TryAddWithoutValidation("Authorization", $"Basic {Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes($"{_user}:{_passwort}"))}");
                    request.Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(anfrage));
                    request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");

                    var response = await httpClient.SendAsync(request).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        return null;
                    JObject obj = (JObject)JsonConvert.DeserializeObject(response.Content.ReadAsStringAsync().Result);
                    var result = obj["result"];
                    // An empty "result" returns null rather than an empty list. A missing "result"
                    // also returns null.
                    if (result != null && result.Count() > 0)
                    {
                        List<UserProjekt> l = new List<UserProjekt>();
                        // The result is expected to be an object mapping ids to names. For
                        // example, {"3":"Alpha"} yields Id 3 and Name "Alpha". A non-numeric key
                        // makes int.Parse throw. A non-empty array makes the JProperty cast throw.
                        foreach (JProperty item in result)
                        {
                            l.Add(new UserProjekt() { Id = int.Parse(item.Name), Name = item.Value.ToString() });
                        }
                        return l;
                    }
                    else
                        return null;
                }
            }
        }

        /// <summary>
        /// Gibt die Spalten für eine gegebenes Projekt zurück
        /// </summary>
        /// <param name="projektId"></param>
        /// <returns></returns>
        public async Task<List<Spalte>> GetSpaltenZuProjekt(int projektId)
        {
            // The project id serves both as the request id and as the single positional parameter
            // in the parameter array.
            var anfrage = new Anfrage() { id = projektId, method = "getColumns", parameter = new long[] { projektId } };
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                using (var request = new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod("POST"), _url.ToString()))
                {
                    request.Headers.TryAddWithoutValidation("Authorization", $"Basic {Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes($"{_user}:{_passwort}"))}");
                    // The serialized JSON is edited as text, renaming the "parameter" key to
                    // "params". The replacement applies to every occurrence of that text in the
                    // string.
                    request.Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(anfrage).Replace("parameter", "params"));
                    request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");

                    var response = await httpClient.SendAsync(request).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        JObject obj = (JObject)JsonConvert.DeserializeObject(response.Content.ReadAsStringAsync().Result);
                        // A non-array result, such as false or an error reply without a result,
                        // gives null. Only an array is deserialized into Spalte objects.
                        if (obj?["result"]?.Type != JTokenType.Array)
                            return null;
                        return JsonConvert.DeserializeObject<List<Spalte>>(obj["result"].ToString());
                    }
                    else
                        return null;
                }
            }
        }

        /// <summary>
        /// Sends a caller-built Anfrage unchanged. Unlike GetSpaltenZuProjekt, this call does no
        /// "parameter" to "params" renaming.
        /// </summary>
        public async Task<int> SetKarte(Anfrage anfrage)
        {
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                using (var request = new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod("POST"), _url.ToString()))
                {
                    request.Headers.TryAddWithoutValidation("Authorization", $"Basic {Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes($"{_user}:{_passwort}"))}");
                    request.Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(anfrage));
                    request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");

                    var response = await httpClient.SendAsync(request).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        JObject obj = (JObject)JsonConvert.DeserializeObject(response.Content.ReadAsStringAsync().Result);
                        // Only an integer result is returned, for example 42 gives 42. A false,
                        // null or missing result, or any other type, gives 0. This makes 0
                        // indistinguishable from a failed HTTP status.
                        return obj["result"]?.Type == JTokenType.Integer ? obj["result"].Value<int>() : 0;
                    }
                    else
                        return 0;
                }
            }
        }

    }
}
