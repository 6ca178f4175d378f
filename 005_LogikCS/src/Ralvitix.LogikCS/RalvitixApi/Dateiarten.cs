/*
 * Requests the list of file endings from the API with a bearer-authenticated GET and deserializes
 * the JSON body into DateiArtenApiReturn objects. On a non-success status it records the body and
 * numeric status code in LastError and returns null.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class Dateiarten : ApiBasis
    {
        public Dateiarten(LoginDaten loginDaten) : base(loginDaten)
        {
        }

        /// <summary>
        /// Gibt eine Liste aller verfügbaren Dateiendungen vom Ralvitix-API zurück. 
        /// </summary>
        public async Task<List<DateiArtenApiReturn>> GetAlleDateiartenAsync()
        {
            string url = ApiUrl + "GetAlleDateiEndungen";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                // Unlike the Buchungsschluessel calls, the bearer token here comes from
                // ApiTokenReturn.Token rather than from the login data.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);

                    if (result.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<DateiArtenApiReturn>>(result.Content.ReadAsStringAsync().Result);
                    }

                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    // The status is stored as its number, e.g. Unauthorized becomes 401, and the
                    // method then falls through to return null.
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }
            
            return null;
        }


    }
}
