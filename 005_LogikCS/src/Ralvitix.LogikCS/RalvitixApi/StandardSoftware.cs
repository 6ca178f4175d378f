/*
 * Wraps three standard-software API calls: reading the full list, and posting an assignment either
 * directly or through the admin endpoint with a company id. Each call sends its own request. On
 * failure it returns null or false after it copies the response body and numeric status code into
 * the inherited LastError, which is left untouched on success.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class StandardSoftware : ApiBasis
    {
        public StandardSoftware(LoginDaten loginDaten) : base(loginDaten) { }

        public async Task<List<StandardProgramm>> GetAlleStandardSoftware()
        {
            string url = ApiUrl + "GetAlleStandardSoftware";

            using (var client = InnerGetHttpClient(url))
            {
                // The bearer value is whatever ApiTokenReturn holds at the time of the call, and
                // it is set on the client made for this url only.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<StandardProgramm>>(result.Content.ReadAsStringAsync().Result);

                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }

            return null;
        }

        public async Task<bool> SetZuweisungAsync(StandardProgramm standardSoftware)
        {
            string url = ApiUrl + "SetZuweisung";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                // The assignment is serialized to JSON and sent as a UTF-8 application/json body;
                // the returned flag is the HTTP success status itself.
                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(standardSoftware), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                return result.IsSuccessStatusCode;
            }
        }

        public async Task<bool> SetZuweisungAdminAsync(long firmenId, StandardProgramm standardSoftware)
        {
            var uri = new Uri($"{ApiUrl}SetZuweisungAdmin");
            // The company id goes through AddQuery under the name firmenId, kept apart from the
            // software object, which GenerischerHttpRequest sends as the POST payload.
            uri = AddQuery(uri, "firmenId", firmenId);
            HttpResponseMessage response = await GenerischerHttpRequest(uri, "POST", standardSoftware).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                return true;
            }

            LastError.Message = response.Content.ReadAsStringAsync().Result;
            LastError.StatusCode = (decimal)response.StatusCode;
            return false;
        }
    }
}
