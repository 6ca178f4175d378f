/*
 * Wraps the Objekt and bank account (Konto) endpoints of the Leistungserfassung API in async HTTP
 * calls. Each call builds its URL from ApiUrl, gets and disposes its own HttpClient through
 * InnerGetHttpClient, and sends the current ApiTokenReturn.Token as a Bearer header. Objekte and
 * Konten are created, updated and deleted by POSTing the whole object as UTF-8 JSON, and list
 * reads are GETs keyed by firm or Objekt id. On a non-success status the body text and numeric
 * status go into the inherited LastError, and the method returns null or false rather than
 * throwing.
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
    /// Carries no fields; the constructor only forwards LoginDaten to ApiBasis.
    /// </summary>
    public class LeistungserfassungObjekte : ApiBasis
    {
        public LeistungserfassungObjekte (LoginDaten loginDaten) : base(loginDaten)
        {

        }

        /// <summary>
        /// Fetches all Objekte for a firm, e.g. firmenId 3 gives ApiUrl + "GetAlleObjekte/3". Null
        /// means the request failed, while an empty JSON array gives an empty list.
        /// </summary>
        public async Task<List<Objekt>> GetAlleObjekteAsync(long firmenId)
        {
            String url = ApiUrl + $"GetAlleObjekte/{firmenId}";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<Objekt>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        // Stores the numeric value of the HttpStatusCode, e.g. Unauthorized
                        // becomes 401.
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sends the changed Objekt through PostAsync to UpdateObjekt; because no request message
        /// is built, no explicit Accept header is added.
        /// </summary>
        public async Task<bool> UpdateObjektAsync(Objekt objekt)
        {
            string url = ApiUrl + "UpdateObjekt";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(objekt), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }

                // True only for a 2xx status; no response body is read on success.
                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Creates an Objekt from its JSON body. On success the response body is not read, so the
        /// caller gets only true or false and no server-side data back.
        /// </summary>
        public async Task<bool> SetNewObjektAsync(Objekt objekt)
        {
            String url = ApiUrl + "SetNewObjekt";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(objekt), Encoding.UTF8, "application/json");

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
        /// Deletes by POSTing the full Objekt as JSON to DeleteObjekt instead of putting an id in
        /// the URL, so the server can identify the record only from the serialized body.
        /// </summary>
        public async Task<bool> DeleteObjektAsync(Objekt objekt)
        {
            String url = ApiUrl + "DeleteObjekt";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(objekt), Encoding.UTF8, "application/json");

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


        // Banken
        public async Task<List<Konto>> GetObjektBankenAsync(long objektId)
        {
            // Bank accounts are keyed by objektId alone, with no firm id in the path, e.g.
            // objektId 12 gives GetObjektBanken/12; returns null on failure.
            String url = ApiUrl + $"GetObjektBanken/{objektId}";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<Konto>>(result.Content.ReadAsStringAsync().Result);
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
        /// Adds a Konto with an explicit POST to SetNewBank that carries the JSON body and Accept
        /// header; true only for a 2xx status.
        /// </summary>
        public async Task<bool> SetNewBankAsync(Konto konto)
        {
            String url = ApiUrl + "SetNewBank";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(konto), Encoding.UTF8, "application/json");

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
        /// Updates a Konto through PostAsync to UpdateBank; like UpdateObjektAsync it uses POST
        /// rather than PUT and leaves LastError untouched on success.
        /// </summary>
        public async Task<bool> UpdateBankAsync(Konto konto)
        {
            string url = ApiUrl + "UpdateBank";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(konto), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }

                return result.IsSuccessStatusCode;
            }
        }
    }
}
