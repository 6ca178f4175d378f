/*
 * Fetches support topics from the API and posts support tickets to it, using the base class's URL,
 * HTTP client helper and bearer token. Each call builds its own client and exchanges JSON. On a
 * non-success status the response body and numeric status code go into LastError, and the caller
 * gets null or false, so callers check that result before reading LastError.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

using Newtonsoft.Json;
using System.Net.Http;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Supportfunktionen mit Verbindung zur API
    /// </summary>
    public class Support : ApiBasis
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="loginDaten"></param>
        public Support(LoginDaten loginDaten) : base(loginDaten) { }

        /// <summary>
        /// Lade SupportThemen aus API
        /// </summary>
        /// <returns>SupportThemen oder null</returns>
        public async Task<List<SupportTicketsThema>> GetSupportThemen()
        {
            string url = ApiUrl + $"GetSupportTicketsThemen";

            using var client = InnerGetHttpClient(url);
            // The token is read from ApiTokenReturn at call time, so ApiTokenReturn must already
            // be set before this method runs.
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
            using var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
            // Asks for JSON, which the success branch deserializes into the topic list.
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage result = await client.SendAsync(request).ConfigureAwait(false);
            if (result.IsSuccessStatusCode)
            {
                var content = result.Content.ReadAsStringAsync().Result;
                return JsonConvert.DeserializeObject<List<SupportTicketsThema>>(content);
            }
            else
            {
                // A 404 response, for example, stores 404 as StatusCode and the method returns
                // null.
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Ticketdaten in die API schreiben
        /// </summary>
        /// <returns>Ja/Nein</returns>
        public async Task<bool> SetSupportTicket(SupportTicket ticket)
        {
            string url = ApiUrl + $"SetSupportTicket";
            using var client = InnerGetHttpClient(url);
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);

            // The ticket is serialized into a UTF-8 JSON body and posted to the same URL the
            // client was built with.
            HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(ticket), System.Text.Encoding.UTF8, "application/json")).ConfigureAwait(false);
            if (!result.IsSuccessStatusCode)
            {
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }
            // Only the status flag is returned, and the body is not read on success.
            return result.IsSuccessStatusCode;
        }
    }
}
