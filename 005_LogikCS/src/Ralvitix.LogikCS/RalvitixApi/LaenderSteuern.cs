using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Client for the country tax endpoints. Authentication and LastError come from ApiBasis.
    /// </summary>
    public class LaenderSteuern : ApiBasis
    {
        public LaenderSteuern(LoginDaten loginDaten) : base(loginDaten)
        {
            // Keine weitere Initialisierung nötig
        }

        /// <summary>
        /// Löscht alle Steuerdefinitionen für ein bestimmtes Land.
        /// </summary>
        /// <param name="landId">Die ID des Landes, dessen Steuerdefinitionen gelöscht werden sollen.</param>
        /// <returns>True bei Erfolg, False bei Fehler.</returns>
        public async Task<bool> DeleteSteuernFuerLandAsync(long landId)
        {
            // ApiUrl is joined without a separator, so it must end with '/'. For example, landId 7
            // yields "DeleteSteuernFuerLand/7".
            string url = $"{ApiUrl}DeleteSteuernFuerLand/{landId}";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                // The token is read on every call and is not cached here.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                    // LastError is written only on failure. A successful call leaves the previous
                    // error in place.
                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (long)response.StatusCode;
                    }

                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Weist einem Land eine Steuer zu oder aktualisiert eine bestehende Zuordnung.
        /// </summary>
        /// <param name="steuer">Die Steuerdaten, die gesetzt oder aktualisiert werden sollen.</param>
        /// <returns>Die ID der Landsteuer oder 0, falls ein Fehler auftritt.</returns>
        public async Task<long> SetSteuerFuerLandAsync(LandSteuer steuer)
        {
            string url = $"{ApiUrl}SetSteuerFuerLand";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var content = new StringContent(JsonConvert.SerializeObject(steuer), Encoding.UTF8, "application/json");
                HttpResponseMessage result = await client.PostAsync(url, content).ConfigureAwait(false);

                // The body must be a bare JSON number; for example, "42" yields 42.
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<long>(result.Content.ReadAsStringAsync().Result);
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (long)result.StatusCode;
                }
            }

            // Reached only after a non-success status, when LastError holds the body text and the
            // status code.
            return 0;
        }

    }

}
