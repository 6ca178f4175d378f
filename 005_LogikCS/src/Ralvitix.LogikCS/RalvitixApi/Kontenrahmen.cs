using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi;


namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Client for the chart-of-accounts endpoints. It uses the same failure convention as Konten:
    /// null, 0 or false is returned, with the body and status in LastError.
    /// </summary>
    public class Kontenrahmen : ApiBasis
    {
        public Kontenrahmen(LoginDaten loginDaten) : base(loginDaten)
        {

        }

        /// <summary>
        /// Liefert die Liste aller Kontenrahmen
        /// </summary>
        /// <returns>Die Liste aller Kontenrahmen</returns>
        public async Task<List<ModelsCS.GlobalRalvitixApi.Kontenrahmen>> AsyncGetAlleKontenrahmen()
        {
            // This request adds no Bearer header itself, and ApiTokenReturn is not read here.
            var requestUrl = ApiUrl + "GetAlleKontenrahmen/";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                using (var result = await client.GetAsync(requestUrl).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<ModelsCS.GlobalRalvitixApi.Kontenrahmen>>(result.Content.ReadAsStringAsync().Result);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Legt einen neuen, bisher nicht in der Datenbank bekannten Kontenrahmen an
        /// </summary>
        /// <param name="kontenrahmen">Die Kontenrahmen-Daten</param>
        /// <returns>Die ID des neus angelegten Kontenrahmens</returns>
        public async Task<long> AsyncSetKontenrahmen(ModelsCS.GlobalRalvitixApi.Kontenrahmen kontenrahmen)
        {
            // Returns 0 when creation fails, so 0 must not be taken as a valid chart-of-accounts
            // ID.
            var requestUrl = ApiUrl + "SetKontenrahmen/";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var result = await client.PostAsync(requestUrl, new StringContent(JsonConvert.SerializeObject(kontenrahmen), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<long>(result.Content.ReadAsStringAsync().Result);
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)result.StatusCode;

            }
            return 0;
        }

        /// <summary>
        /// Entfernt einen existierenden Kontenrahmen. Existieren Konten des Kontenrahmen bei Mandanten, so wird die Löschung in der Datenbank durchgeführt, in den Unternehmen ist der Kontenrahmen allerdings dann in der SKR-Liste nicht mehr vorhanden.
        /// Der Vorgang empfiehlt sich daher nur für den Admin.
        /// </summary>
        /// <param name="kontenrahmenId">Die ID des zu entfernenden Kontenrahmens</param>
        /// <returns></returns>
        public async Task<bool> AsyncRemoveKontenrahmen(long kontenrahmenId)
        {
            // The ID is part of the path. Per the summary, accounts already held by clients stay
            // in the database, but the chart no longer appears in their SKR lists.
            var requestUrl = ApiUrl + $"RemoveKontenrahmen/{kontenrahmenId}";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(HttpMethod.Delete, requestUrl))
                {
                    // The Accept header is set on this request message only, not on the client
                    // defaults.
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {

                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (int)response.StatusCode;
                    }
                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Löscht den Kontenrahmen komplett löschen - Achtung: alle Daten, die diesen SKR referenzieren, werden auch unauflöslich gelöscht, die Änderungen sind nicht rückgängig zu machen.
        /// </summary>
        /// <param name="kontenrahmenId">Die ID des zu löschenden Kontenrahmens</param>
        /// <returns>True bei Erfolg, ansonsten false. Im Fehlerfall Details in LastError prüfen</returns>
        public async Task<bool> AsyncRemoveKontenrahmenKomplett(long kontenrahmenId)
        {
            // Cascades irreversibly to all data that references this chart. It differs from
            // AsyncRemoveKontenrahmen only in the endpoint called, so the two must not be swapped.
            var requestUrl = new Uri(ApiUrl + $"RemoveKontenrahmenKomplett/{kontenrahmenId}");
            var response = await GenerischerHttpRequest(requestUrl, "DELETE").ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {

                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
            }
            return response.IsSuccessStatusCode;
        }


        /// <summary>
        /// Aktualisiert einen existierenden Kontenrahmen in der Datenbank
        /// </summary>
        /// <param name="skr">Das Kontenrahmenobjekt</param>
        /// <returns>True bei Erfolg sonst False</returns>
        public async Task<bool> AsyncUpdateKontenrahmen(ModelsCS.GlobalRalvitixApi.Kontenrahmen skr)
        {
            // The URL carries no ID, so the chart of accounts to update is identified only by the
            // data inside skr.
            var requestUrl = ApiUrl + "UpdateKontenrahmen/";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                HttpResponseMessage result = await client.PostAsync(requestUrl, new StringContent(JsonConvert.SerializeObject(skr), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)result.StatusCode;
                }
                return result.IsSuccessStatusCode;
            }
        }

    }
}
