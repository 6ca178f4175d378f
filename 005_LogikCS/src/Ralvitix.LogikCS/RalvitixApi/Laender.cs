/*
 * Wraps the remote API's country endpoints with four lookups and one authenticated update. The
 * lookups deserialize JSON into Land objects or key/value pairs. Each method builds its URL from
 * the inherited ApiUrl, gets a client from InnerGetHttpClient for that URL and disposes it
 * afterwards. The lookups signal failure by returning null and the update by returning false. In
 * both cases the response body and numeric status code are written to the inherited LastError, so
 * callers read LastError after such a result.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class Laender : ApiBasis
    {
        public Laender(LoginDaten loginDaten) : base(loginDaten)
        {

        }

        /// <summary>
        /// Ruft die 'komplette' Liste aller Länder nach WGS ab
        /// </summary>
        /// <returns>Die Liste der Länder oder NULL im Fehlerfall</returns>
        public async Task<List<Land>> GetAlleLaender()
        {
            // Read-only lookups send no Authorization header; only UpdateLandAsync attaches the
            // bearer token.
            var requestUrl = ApiUrl + "GetAlleLaender";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(requestUrl).ConfigureAwait(false);
                    // Only a success status is deserialized; anything else falls through to the
                    // LastError assignment and the null return after the using blocks.
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<Land>>(result.Content.ReadAsStringAsync().Result);
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)result.StatusCode;
                }
            }
            return null;
        }

        /// <summary>
        /// Ruft das Land mit der angegebenen (internen) ID ab
        /// </summary>
        /// <param name="landId">Die interne Datenbank-ID des gesuchten Landes</param>
        /// <returns>Das gesuchte Land bei Erfolg, sonst null</returns>
        public async Task<Land> GetLand(long landId)
        {
            // The numeric id becomes the last path segment, so landId 17 requests ApiUrl +
            // "GetLand/17".
            var requestUrl = ApiUrl + $"GetLand/{landId}";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(requestUrl).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<Land>(result.Content.ReadAsStringAsync().Result);
                    // Failure handling matches GetAlleLaender: the message and status go to
                    // LastError and the method returns null.
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)result.StatusCode;
                }
            }
            return null;
        }

        /// <summary>
        /// Liefert das Land anhand des ISO-2 Kürzels zurück
        /// </summary>
        /// <param name="landIso2">Das Landkürzel</param>
        /// <returns>Das Land bei Erfolg, sonst null</returns>
        public async Task<Land> GetLand(string landIso2)
        {
            // The code is appended unencoded. A null landIso2 concatenates as an empty string,
            // giving ApiUrl + "GetLandMitIso/", while "DE" gives "GetLandMitIso/DE".
            var requestUrl = ApiUrl + "GetLandMitIso/" + landIso2;
            using (var client = InnerGetHttpClient(requestUrl))
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(requestUrl).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<Land>(result.Content.ReadAsStringAsync().Result);
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)result.StatusCode;
                }
            }
            return null;
        }

        public async Task<bool> UpdateLandAsync(Land land)
        {
            var requestUrl = ApiUrl + "UpdateLand";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                // The token is set on the client's default headers, so it applies to the PUT sent
                // through this client below.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(HttpMethod.Put, requestUrl))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // The whole Land object is serialized with Newtonsoft defaults and sent as the
                    // UTF-8 JSON request body.
                    request.Content = new StringContent(JsonConvert.SerializeObject(land), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {

                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (int)response.StatusCode;
                    }
                    // The result reflects only the HTTP status; no response body is parsed on
                    // success.
                    return response.IsSuccessStatusCode;
                }
            }
        }


        /// <summary>
        /// Liefert das 'kompakte' Liste der gültigen Länder, je nachdem ein reiner EU-Intern-Auswahlmodus oder alle Länder
        /// </summary>
        /// <param name="onlyEuLaender">Das Flag, ob die großen internen EU-Länder berücksichtigt werden oder auch Drittstaaten (auch Nicht-EU-Länder sind</param>
        /// <returns></returns>
        public async Task<List<KeyValuePair<long, string>>> GetAlleLaenderKurzAsync(bool onlyEuLaender = true)
        {
            // The flag is interpolated through bool.ToString, so the default true requests
            // "GetAlleLaenderKurz/True" and false requests "GetAlleLaenderKurz/False".
            var requestUrl = ApiUrl + $"GetAlleLaenderKurz/{onlyEuLaender}";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(requestUrl).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        // Newtonsoft's KeyValuePair handling expects each array element as an
                        // object with Key and Value properties; the key must fit a long.
                        return JsonConvert.DeserializeObject<List<KeyValuePair<long, string>>>(result.Content.ReadAsStringAsync().Result);
                    }
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)result.StatusCode;
                }
            }
            // This line is reached only after a non-success status, once LastError has been
            // filled.
            return null;
        }
    }
}
