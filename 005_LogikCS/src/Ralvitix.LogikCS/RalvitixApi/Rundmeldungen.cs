/*
 * Requests the GetRundmeldung resource for one company id by GET from the API base address. It
 * returns the response body parsed as a JSON string, or null after it copies the error body and
 * numeric status code into the inherited LastError.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class Rundmeldungen : ApiBasis
    {
        public Rundmeldungen(LoginDaten loginDaten) : base(loginDaten) 
        {
        }

        public async Task<string> GetRundmeldungAsync(long firmaId)
        {
            string url = $"{ApiUrl}GetRundmeldung/{firmaId}";
            using (var client = InnerGetHttpClient(url))
            {
                using (var result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<string>(result.Content.ReadAsStringAsync().Result);

                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }

            return null;
        }
    }
}
