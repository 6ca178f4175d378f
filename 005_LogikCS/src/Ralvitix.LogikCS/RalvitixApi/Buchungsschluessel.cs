/*
 * Fetches a list of Buchungsschluessel records from the API with a bearer-authenticated GET, and
 * sends a replacement list back with a JSON POST. Both methods build the endpoint from ApiUrl and
 * authorize with the token held in _loginDaten. On a non-success status they copy the response
 * body and numeric status code into LastError instead of throwing, so callers check for a null or
 * false return and then read LastError.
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
    public class Buchungsschluessel: ApiBasis
    {
        public Buchungsschluessel(LoginDaten loginDaten) : base(loginDaten)
        {
        }

        /// <summary>
        /// Gibt die für die Firma verfügbaren Buchungsschlüssel zurück. 
        /// </summary>
        /// <returns>Die Liste der verfügbaren Buchungsschlüssel</returns>
        public async Task<List<ModelsCS.GlobalRalvitixApi.Buchungsschluessel>> GetBuchungsschluesselFuerFirmaAsync()
        {
            string url = ApiUrl + "GetBuchungsschluesselFuerFirma/";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _loginDaten.ApiToken);

                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        // A success body of the JSON literal null also yields null here, so a null
                        // return alone does not prove failure; LastError is only written on a
                        // non-success status.
                        return JsonConvert.DeserializeObject<List<ModelsCS.GlobalRalvitixApi.Buchungsschluessel>>(result.Content.ReadAsStringAsync().Result);
                    }

                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    // The HttpStatusCode enum value is stored as its number, e.g. NotFound becomes
                    // 404.
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }

            return null;
        }


        /// <summary>
        /// Setzt die verfügbaren Buchungsschlüssel für die Firma. 
        /// </summary>
        public async Task<bool> SetBuchungsschluesselFuerFirmaAsync(List<ModelsCS.GlobalRalvitixApi.Buchungsschluessel> updateListe)
        {
            string url = ApiUrl + "SetBuchungsschluesselFuerFirma/";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _loginDaten.ApiToken);

                // The whole list is serialized into one UTF-8 JSON body, and the method's bool
                // result mirrors only the HTTP status.
                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(updateListe), Encoding.UTF8, "application/json")).ConfigureAwait(false);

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
