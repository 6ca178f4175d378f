/*
 * Reads all branches and posts a new one to the API. The read works like the other list calls: a
 * GET, deserialization on success, otherwise LastError is filled and null returned. SetBranche
 * sends the branch as UTF-8 JSON with a bearer token from ApiTokenReturn and returns success as a
 * bool, recording the error body and status on failure.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Klasse um Branchen zu bearbeiten
    /// </summary>
    public class Branchen : ApiBasis
    {
        /// <summary>
        /// Konstruktor von der Ralvitix.LogikCS.RalvitixApi.Branchen
        /// </summary>
        /// <param name="loginDaten">Zugangsdaten</param>
        public Branchen(LoginDaten loginDaten) : base(loginDaten)
        {

        }
        /// <summary>
        /// Alle vorhandenen Branchen
        /// </summary>
        /// <returns></returns>
        public async Task<List<Branche>> GetAlleBranchen()
        {
            var url = ApiUrl + @"GetAlleBranchen";
            using (var client = InnerGetHttpClient(url))
            using (var request = new HttpRequestMessage())
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // No bearer header is set here, unlike in SetBranche.
                HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<List<Branche>>(result.Content.ReadAsStringAsync().Result);
                else
                {
                    this.LastError.Message = result.Content.ReadAsStringAsync().Result;
                    this.LastError.StatusCode = (decimal)result.StatusCode;
                }
            }
            return null;
        }
        /// <summary>
        /// Methode zum speichern einer neuen Branche
        /// </summary>
        /// <param name="branche"></param>
        /// <returns>Gibt bei erfolgreicher Anlage true zurück</returns>
        public async Task<bool> SetBranche(Branche branche)
        {
            var url = ApiUrl + @"SetNeueBranche";
            using (var client = InnerGetHttpClient(url))
            {
                // The token is read from ApiTokenReturn at call time, so it must be obtained
                // before this call; if ApiTokenReturn is null, this line throws.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // Serialized with Newtonsoft defaults and sent as application/json in UTF-8.
                    request.Content = new StringContent(JsonConvert.SerializeObject(branche), Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        // On failure the response body becomes the error message, and the numeric
                        // status is kept alongside it.
                        this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (decimal)response.StatusCode;
                    }
                    // True for any 2xx status; the body of a successful response is not read.
                    return response.IsSuccessStatusCode;
                }
            }
        }
    }
}
