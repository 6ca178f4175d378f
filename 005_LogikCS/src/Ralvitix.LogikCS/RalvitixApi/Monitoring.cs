/*
 * Client for the monitoring endpoints of a REST API. Three reads fetch a firm's machines, one
 * machine or the monitoring services by GET, and three writes post a machine, a service status
 * report or a machine to delete as JSON. Every method gets a client from InnerGetHttpClient and
 * sends ApiTokenReturn.Token, read at call time, as a Bearer header. On a non-success status it
 * copies the response body and numeric status into LastError, and reads then return null while
 * writes return false. None of these methods resets LastError after a success, so it may still
 * hold an earlier error.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class Monitoring : ApiBasis
    {
        /// <summary>
        /// Forwards the login data to ApiBasis and keeps no state of its own.
        /// </summary>
        public Monitoring(LoginDaten loginDaten) : base(loginDaten) { }

        public async Task<List<MonitoringRechner>> GetAlleRechnerAsync(long firmenId)
        {
            // Ids go into the path, not the query. With firmenId 42 the URL is ApiUrl followed by
            // GetAlleRechner/42, so ApiUrl must already end in a separator.
            string restUrl = string.Format("{0}GetAlleRechner/{1}", ApiUrl, firmenId);

            using (HttpClient client = InnerGetHttpClient(restUrl))
            using (HttpRequestMessage request = new HttpRequestMessage())
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The token sits on this client's default headers, so it goes with the GetAsync
                // call below.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var result = await client.GetAsync(restUrl).ConfigureAwait(false);

                // Only a 2xx status is deserialized, and malformed JSON in the body makes
                // DeserializeObject throw instead of returning null.
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<List<MonitoringRechner>>(result.Content.ReadAsStringAsync().Result);

                LastError.Message = result.Content.ReadAsStringAsync().Result;
                // The status enum is cast to its number, so NotFound is stored as 404.
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            // Reached only after a failed status, so null tells the caller to look at LastError.
            return null;
        }
        public async Task<MonitoringRechner> GetRechnerAsync(long firmenId, long rechnerId)
        {
            // With firmenId 42 and rechnerId 7 this gives ApiUrl plus GetRechner/42/7.
            string restUrl = string.Format("{0}GetRechner/{1}/{2}", ApiUrl, firmenId, rechnerId);

            using (HttpClient client = InnerGetHttpClient(restUrl))
            using (HttpRequestMessage request = new HttpRequestMessage())
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var result = await client.GetAsync(restUrl).ConfigureAwait(false);

                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<MonitoringRechner>(result.Content.ReadAsStringAsync().Result);

                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            return null;
        }

        public async Task<List<MonitoringDienst>> GetAlleDiensteAsync()
        {
            // Takes no firm id, so the caller cannot narrow the service list.
            string restUrl = ApiUrl + $"GetAlleMonitoringDienste";

            using (HttpClient client = InnerGetHttpClient(restUrl))
            using (HttpRequestMessage request = new HttpRequestMessage())
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var result = await client.GetAsync(restUrl).ConfigureAwait(false);

                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<List<MonitoringDienst>>(result.Content.ReadAsStringAsync().Result);

                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            return null;
        }

        public async Task<bool> SetRechner(MonitoringRechner rechner)
        {
            string url = ApiUrl + "SetRechner";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                // The whole machine object is sent as a UTF-8 JSON body, using Newtonsoft's
                // serialization of MonitoringRechner.
                var httpContent = new StringContent(JsonConvert.SerializeObject(rechner), Encoding.UTF8, "application/json");

                var result = await client.PostAsync(url, httpContent).ConfigureAwait(false);

                // Any 2xx status counts as saved, and the response body is not read.
                if (result.IsSuccessStatusCode)
                    return true;

                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            return false;
        }
        public async Task<bool> SetServiceStatusAsync(ServiceStatusReport report)
        {
            string url = ApiUrl + "SetServiceStatus";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var httpContent = new StringContent(JsonConvert.SerializeObject(report), Encoding.UTF8, "application/json");
                var result = await client.PostAsync(url, httpContent).ConfigureAwait(false);

                if (result.IsSuccessStatusCode)
                    return true;

                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            return false;
        }
        public async Task<bool> DeleteRechnerAsync(MonitoringRechner rechner)
        {
            // Deletion also uses POST with the full machine as the body rather than an HTTP
            // DELETE, so the server receives the object and not just an id.
            string url = ApiUrl + "DeleteRechner";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var httpContent = new StringContent(JsonConvert.SerializeObject(rechner), Encoding.UTF8, "application/json");

                var result = await client.PostAsync(url, httpContent).ConfigureAwait(false);

                if (result.IsSuccessStatusCode)
                    return true;

                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            return false;
        }

    }
}
