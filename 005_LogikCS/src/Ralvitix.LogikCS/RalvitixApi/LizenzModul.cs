/*
 * Wraps the license module endpoints in async HTTP calls: listing all modules or those of one
 * firm, loading one by id, and creating, updating and deleting modules. Every method builds its
 * URL from ApiUrl, creates and disposes an HttpClient through InnerGetHttpClient, and sends
 * ApiTokenReturn.Token as a Bearer header. Unlike the Objekt calls, updates here use PUT and
 * deletes use DELETE with the id in the path. On a non-success status the response text and
 * numeric status land in the inherited LastError, and the method returns null or false.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Has no state of its own; the constructor only passes LoginDaten to ApiBasis.
    /// </summary>
    public class LizenzModule : ApiBasis
    {
        public LizenzModule(LoginDaten loginDaten) : base(loginDaten)
        {

        }

        /// <summary>
        /// Loads every module without a firm filter; the endpoint is named GetAlleModule, which
        /// differs from the method name, so search for that string when tracing server calls.
        /// </summary>
        public async Task<List<LizenzModul>> GetAlleLizenzModuleAsync()
        {
            String url = ApiUrl + "GetAlleModule"; 

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<LizenzModul>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        // Stores the numeric HttpStatusCode, e.g. Forbidden becomes 403.
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Loads only the modules assigned to one firm, e.g. firmaId 5 gives GetModuleFuerFirma/5;
        /// returns null on failure and an empty list for a JSON [] body.
        /// </summary>
        public async Task<List<LizenzModul>> GetLizenzModuleFuerFirmaAsync(long firmaId)
        {
            String url = $"{ApiUrl}GetModuleFuerFirma/{firmaId}";


            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<LizenzModul>>(result.Content.ReadAsStringAsync().Result);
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
        /// Loads one module by id and is awaited like the other calls even though its name has no
        /// Async suffix. It returns null on failure and also when the body is JSON null, so a null
        /// result does not by itself prove an HTTP error.
        /// </summary>
        public async Task<LizenzModul> GetLizenzModul(long id)
        {
            String url = $"{ApiUrl}GetLizenzModul/{id}";


            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<LizenzModul>(result.Content.ReadAsStringAsync().Result);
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
        /// Creates a module with an explicit POST request that carries the JSON body and Accept
        /// header; the response body is not read on success.
        /// </summary>
        public async Task<bool> SetLizenzModulAsync(LizenzModul modul)
        {
            String url = ApiUrl + "SetLizenzModul";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(modul), Encoding.UTF8, "application/json");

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
        /// Replaces a module with a PUT to UpdateLizenzModul; the URL carries no id, so only the
        /// JSON body can identify the module.
        /// </summary>
        public async Task<bool> UpdateLizenzModulAsync(LizenzModul modul)
        {
            string url = ApiUrl + "UpdateLizenzModul";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("PUT"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(modul), Encoding.UTF8, "application/json");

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
        /// Deletes by id through a DELETE with no body, e.g. modulId 9 gives DeleteLizenzModul/9;
        /// returns true only for a 2xx status.
        /// </summary>
        public async Task<bool> DeleteLizenzModulAsync(long modulId)
        {
            string url = $"{ApiUrl}DeleteLizenzModul/{modulId}";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("DELETE"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    // LastError is written only on failure, so after a success it still holds the
                    // values of any earlier failed call.
                    return response.IsSuccessStatusCode;
                }
            }
        }



    }
}
