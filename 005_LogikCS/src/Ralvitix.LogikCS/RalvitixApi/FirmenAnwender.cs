/*
 * Wraps the remote API's user endpoints for firms: login, registration, listing, updating,
 * assignment and id lookup. Every method builds its URL from the base class's ApiUrl, gets a
 * client from InnerGetHttpClient, sends or receives JSON through Newtonsoft.Json, and disposes the
 * client when the call ends. On a non-success status, each method copies the response body and
 * numeric status code into the shared LastError, then returns null, false or 0. Login and
 * registration send no bearer header. Every other call reads ApiTokenReturn.Token, so a token
 * should be in place before those calls.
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
    public class FirmenAnwender : ApiBasis
    {
        public FirmenAnwender(LoginDaten loginDaten) : base(loginDaten) { }

        /// <summary>
        /// Posts the user as JSON without an Authorization header. On success it returns the user
        /// object the server sends back. Otherwise it records the error and falls through to the
        /// null return.
        /// </summary>
        public async Task<FirmaAnwender> AnwenderLoginAsync(FirmaAnwender anwender)
        {
            string url = ApiUrl + "AnwenderLogin";

            using (var client = InnerGetHttpClient(url))
            {
                var requestBody = new StringContent(JsonConvert.SerializeObject(anwender), Encoding.UTF8, "application/json");
                var result = await client.PostAsync(url, requestBody).ConfigureAwait(false);

                if (result.IsSuccessStatusCode)
                {
                    // The body is read by blocking on Result after the awaited post. The JSON is
                    // turned into a fresh FirmaAnwender, not merged into the argument.
                    return JsonConvert.DeserializeObject<FirmaAnwender>(result.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    // The HTTP status enum is stored as its number, for example NotFound becomes
                    // 404.
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }

            return null;
        }

        /// <summary>
        /// Posts the new user without a bearer token and reports success as a bool. Any error
        /// details are left in LastError for the caller.
        /// </summary>
        public async Task<bool> RegisterNewAnwenderAsync(FirmaAnwender anwender)
        {
            string url = ApiUrl + "RegisterNewAnwender";

            using (var client = InnerGetHttpClient(url))
            {
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    // Accept is set on this request message because SendAsync sends exactly this
                    // message.
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    request.Content = new StringContent(JsonConvert.SerializeObject(anwender), Encoding.UTF8, "application/json");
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
        /// Fetches all users of one firm. For example, firmenId 42 requests ApiUrl plus
        /// "GetFirmenAnwenderMitFirmenId/42". It returns null on a non-success status, so null
        /// means failure rather than an empty firm.
        /// </summary>
        public async Task<List<FirmaAnwender>> GetAlleFirmenAnwenderAsync(long firmenId)
        {
            string url = ApiUrl + $"GetFirmenAnwenderMitFirmenId/{firmenId}";

            using (var client = InnerGetHttpClient(url))
            {
                // The token goes into the client's default headers, which apply to the GetAsync
                // call below. The client is disposed at the end of the using block.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);

                    if (result.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<FirmaAnwender>>(result.Content.ReadAsStringAsync().Result);
                    }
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
        /// Posts the changed user data with the bearer token. It returns the success flag, and
        /// LastError holds the details when the flag is false.
        /// </summary>
        public async Task<bool> UpdateAnwenderAsync(FirmaAnwender anwender)
        {
            string url = ApiUrl + "UpdateAnwenderDaten";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var requestBody = new StringContent(JsonConvert.SerializeObject(anwender), Encoding.UTF8, "application/json");
                var result = await client.PostAsync(url, requestBody).ConfigureAwait(false);

                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }

                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Same shape as RegisterNewAnwenderAsync, except that this call attaches the bearer token
        /// and targets the SetFirmenAnwender endpoint.
        /// </summary>
        public async Task<bool> SetNewFirmenAnwenderAsync(FirmaAnwender anwender)
        {
            string url = ApiUrl + "SetFirmenAnwender";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    request.Content = new StringContent(JsonConvert.SerializeObject(anwender), Encoding.UTF8, "application/json");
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
        /// Posts the user to the SetKanzleiMitarbeiter endpoint with the bearer token. It returns
        /// true only on a success status.
        /// </summary>
        public async Task<bool> SetKanzleiMitarbeiterAsync(FirmaAnwender anwender)
        {
            string url = ApiUrl + "SetKanzleiMitarbeiter";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var requestBody = new StringContent(JsonConvert.SerializeObject(anwender), Encoding.UTF8, "application/json");
                var result = await client.PostAsync(url, requestBody).ConfigureAwait(false);

                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }

                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Looks up a user's id by firm and name. The name is inserted into the path as given, so
        /// firmenId 7 with name "meier" requests ApiUrl plus "GetAnwenderId/7/meier".
        /// </summary>
        public async Task<long> GetAnwenderIdAsync(long firmenId, string anwenderName)
        {
            string url = ApiUrl + $"GetAnwenderId/{firmenId}/{anwenderName}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);

                    if (result.IsSuccessStatusCode)
                    {
                        // The response body is parsed as a bare JSON number into a long.
                        return JsonConvert.DeserializeObject<long>(result.Content.ReadAsStringAsync().Result);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }

            // Reached only when the status was not a success. The 0 result therefore has to be
            // told apart from a real id by checking LastError.
            return 0;
        }
    }
}
