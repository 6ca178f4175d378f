/*
 * Wraps a remote configuration-parameter API. Each method builds an endpoint URL from ApiUrl, gets
 * an HttpClient from InnerGetHttpClient, sends one request and reads the body with
 * Newtonsoft.Json. Methods that set a bearer header read it from ApiTokenReturn.Token, so that
 * token must be set before they are called. On a non-success status, every method stores the
 * response body and numeric status code in the shared LastError and returns a fallback value
 * (null, 0, false, 10000 or "windows-1252") instead of throwing, so callers detect failure by that
 * value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class KonfigParameter : ApiBasis, Ralvitix.LogikCS.Tools.IManuellerAbrufKonfigZugriff
    {
        public KonfigParameter(LoginDaten loginDaten) : base(loginDaten){}

        /// <summary>
        /// Looks up one parameter by name. The name is appended directly as the last path segment
        /// after GetParameterMitName/.
        /// </summary>
        public async Task<GlobalConfig> GetKonfigParameter(string name) 
        {
            var url = ApiUrl + "GetParameterMitName/" + name;
            using (var client = InnerGetHttpClient(url)) 
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false)) 
                {
                    // Success is decided only by the status code, so a 2xx response with body
                    // "null" also yields null, just like a failure.
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<GlobalConfig>(result.Content.ReadAsStringAsync().Result);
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
        /// Same flow as the name lookup, but the numeric id forms the path segment after
        /// GetParameterMitId/.
        /// </summary>
        public async Task<GlobalConfig> GetKonfigParameter(long id)
        {
            var url = $"{ApiUrl}GetParameterMitId/{id}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<GlobalConfig>(result.Content.ReadAsStringAsync().Result);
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
        /// Returns the whole parameter list. Null means the request failed, while an empty list
        /// means the server returned no parameters.
        /// </summary>
        public async Task<List<GlobalConfig>> GetAlleParameterAsync()
        {
            var url = ApiUrl + "GetAlleParameter";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<GlobalConfig>>(result.Content.ReadAsStringAsync().Result);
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
        /// Creates a parameter by POSTing it serialized as UTF-8 JSON and returns the long that the
        /// server sends back as the response body.
        /// </summary>
        public async Task<long> SetNewConfigParameterAsync(GlobalConfig param) 
        {
            var url = ApiUrl + "SetNewConfigParameter";
           
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(param), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                // A failed request falls through to return 0, so 0 is the failure signal and
                // LastError then holds the details.
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<long>(result.Content.ReadAsStringAsync().Result);
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }
            return 0;
        }

        /// <summary>
        /// Sends the changed parameter with PUT and reports only whether the status was 2xx. Any
        /// response body on success is ignored.
        /// </summary>
        public async Task<bool> UpdateParameterAsync(GlobalConfig param) 
        {
            var url = ApiUrl + "UpdateParameter";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                // A per-request message is used so the Accept header and JSON content belong to
                // this call only and do not change the client's default headers.
                using (var request = new HttpRequestMessage(new HttpMethod("PUT"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(param), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(request).ConfigureAwait(false);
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
        /// Fetches the worker service interval from the server and scales it by 1000 before
        /// returning it.
        /// </summary>
        public async Task<int> GetWorkerServiceTimeAsync()
        {
            var url = ApiUrl + "GetWorkerServiceTime";

            using (var client = InnerGetHttpClient(url))
            {
                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    // The body is parsed as an int and multiplied, so a body of 30 gives 30000. A
                    // non-numeric body makes DeserializeObject throw.
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<int>(result.Content.ReadAsStringAsync().Result) * 1000;
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            // The failure fallback 10000 equals what a server body of 10 would produce.
            return 10000;
        }

        /// <summary>
        /// Resolves the server's configured encoding name to an Encoding object.
        /// </summary>
        public async Task<Encoding> GetGlobalEncoding()
        {
            var url = ApiUrl + "GetGlobalEncoding";

            using (var client = InnerGetHttpClient(url))
            {
                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    // The body is read before the status is checked, so the name is already in
                    // hand on success. On failure the body is read again for LastError.
                    var kodierungsName = result.Content.ReadAsStringAsync().Result;
                    if (result.IsSuccessStatusCode)
                    {
                        try
                        {
                            // Registering CodePagesEncodingProvider makes code-page encodings such
                            // as windows-1252 resolvable on .NET Core. Registering it again on
                            // each call is allowed.
                            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                            // An unknown or empty name makes GetEncoding throw, and the catch
                            // below then falls back to windows-1252. For example, an empty body
                            // ends in that fallback.
                            return Encoding.GetEncoding(kodierungsName);
                        }
                        catch (Exception e)
                        {
                            return Encoding.GetEncoding("windows-1252");
                        }
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            return Encoding.GetEncoding("windows-1252");
        }

        /// <summary>
        /// Returns the raw encoding name from the same endpoint without resolving or checking it,
        /// leaving resolution to the caller.
        /// </summary>
        public async Task<string> GetGlobalEncodingAsStringAync()
        {
            var url = ApiUrl + "GetGlobalEncoding";

            using (var client = InnerGetHttpClient(url))
            {
                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        try
                        {
                            // On success the body string is returned as it is, so any text the
                            // server sends, including an empty string, reaches the caller.
                            return result.Content.ReadAsStringAsync().Result;
                        }
                        catch (Exception e)
                        {
                            // Reached only if reading the body throws. The catch records the
                            // status and returns the same default name as the failure path below.
                            LastError.Message = result.Content.ReadAsStringAsync().Result;
                            LastError.StatusCode = (decimal)result.StatusCode;
                            return "windows-1252";
                        }
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            // Used after a non-2xx response, and matches the default that GetGlobalEncoding
            // resolves.
            return "windows-1252";
        }

    }
}
