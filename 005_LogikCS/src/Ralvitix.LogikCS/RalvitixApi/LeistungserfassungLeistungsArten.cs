/*
 * Wraps the Leistungserfassung endpoints for LeistungsArt and LeistungsErfassung data in async
 * HTTP calls against ApiUrl. Each method builds a path from ApiUrl plus an endpoint name and ids,
 * creates and disposes its own HttpClient through InnerGetHttpClient, and attaches the current
 * ApiTokenReturn.Token as a Bearer header. Reads deserialize the JSON body with Newtonsoft, and
 * writes send the argument serialized as UTF-8 JSON. On a non-success status every method copies
 * the response body and numeric status into the inherited LastError and returns null, false or 0
 * instead of throwing.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Leistungserfassung;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Holds no state of its own; the base URL, token, client factory and LastError all come from
    /// ApiBasis, and the constructor only passes LoginDaten on to it.
    /// </summary>
    public class LeistungserfassungLeistungsArten : ApiBasis
    {
        public LeistungserfassungLeistungsArten (LoginDaten loginDaten) : base(loginDaten)
        {

        }

        /// <summary>
        /// Fetches all LeistungsArt entries for one firm with a GET, e.g. firmenId 7 gives ApiUrl +
        /// "GetAlleLeistungsArten/7". Returns null on failure, while a JSON [] body gives an empty
        /// list, so null and empty mean different things.
        /// </summary>
        public async Task<List<LeistungsArt>> GetAlleLeistungsartenAsync(long firmenId)
        {
            // The segment is appended directly to ApiUrl; no slash is inserted here.
            String url = ApiUrl + $"GetAlleLeistungsArten/{firmenId}";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                // The token is read on every call, so a token replaced between calls takes effect
                // on the next request.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<LeistungsArt>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        // The HttpStatusCode enum is cast to its numeric value, e.g. NotFound
                        // becomes 404.
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }

            // Reached only after a failed status; a successful response returns from inside the
            // using blocks, which still dispose the client.
            return null;
        }

        /// <summary>
        /// Lists the booked LeistungsErfassung records of one Objekt within a firm, with the ids in
        /// the order firmenId/objektId, e.g. 7 and 12 give GetGebuchteLeistungenZuObjekt/7/12.
        /// </summary>
        public async Task<List<LeistungsErfassung>> GetGebuchteLeistungenZuObjektAsync(long firmenId, long objektId)
        {
            String url = ApiUrl + $"GetGebuchteLeistungenZuObjekt/{firmenId}/{objektId}";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<LeistungsErfassung>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Firm-wide variant of the call above: every booked record for firmenId, or null on a
        /// failed status.
        /// </summary>
        public async Task<List<LeistungsErfassung>> GetAlleGebuchtenLeistungenZuFirmaAsync(long firmenId)
        {
            String url = ApiUrl + $"GetAlleGebuchtenLeistungenZuFirma/{firmenId}";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<LeistungsErfassung>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Posts the given LeistungsArt as JSON to the UpdateLeistung endpoint through PostAsync
        /// without a request message, so no explicit Accept header is added; returns whether the
        /// status was 2xx.
        /// </summary>
        public async Task<bool> UpdateObjektAsync(LeistungsArt la)
        {
            string url = ApiUrl + "UpdateLeistung";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(la), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                // LastError is written only on failure; a success leaves any earlier error values
                // in place.
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }

                return result.IsSuccessStatusCode;
            }
        }


        /// <summary>
        /// Creates a LeistungsArt through an explicit POST HttpRequestMessage so the Accept header
        /// and JSON body travel together; returns true only for a 2xx status.
        /// </summary>
        public async Task<bool> SetNeueLeistungsArtAsync(LeistungsArt la)
        {
            String url = ApiUrl + "SetNeueLeistungsArt";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(la), Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Returns the total value for one firm, Objekt and LeistungsArt, with the ids in the path
        /// order firmenId/objektId/leistungsArtId. The body must be a bare JSON number such as
        /// 125.50, which Newtonsoft reads as a decimal.
        /// </summary>
        public async Task<decimal> GetGesamtWertAsync(long firmenId, long objektId, long leistungsArtId)
        {
            String url = ApiUrl + $"GetGesamtWert/{firmenId}/{objektId}/{leistungsArtId}";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<decimal>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }

            // A failure also yields 0, so the result alone cannot tell a failed call from a
            // genuine zero total.
            return 0;
        }

        /// <summary>
        /// Books a single Leistung by POSTing it as JSON to SetLeistung; on success the response
        /// body is not read and only the status counts.
        /// </summary>
        public async Task<bool> SetLeistungAsync(Leistung leistung)
        {
            String url = ApiUrl + "SetLeistung";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(leistung), Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    return response.IsSuccessStatusCode;
                }
            }
        }
    }
}
