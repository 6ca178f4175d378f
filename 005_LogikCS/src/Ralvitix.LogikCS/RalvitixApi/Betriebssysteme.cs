/*
 * Fetches all operating-system entries with a GET on the client that InnerGetHttpClient builds for
 * the URL. A success status yields the deserialized list. Otherwise LastError receives the
 * response body and the numeric status code, and the method returns null.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Klasse um Betriebssysteme zu bearbeiten
    /// </summary>
    public class Betriebssysteme : ApiBasis
    {
        /// <summary>
        /// Konstruktor von der Betriebssysteme-Klasse
        /// </summary>
        /// <param name="loginDaten">Zugangsdaten</param>
        public Betriebssysteme(LoginDaten loginDaten) : base(loginDaten)
        {

        }
        /// <summary>
        /// Alle vorhandenen Betriebssysteme
        /// </summary>
        /// <returns></returns>
        public async Task<List<Betriebssystem>> GetAlleBetriebssysteme()
        {
            var url = ApiUrl + @"GetAlleBetriebssysteme";
            using (var client = InnerGetHttpClient(url))
            using (var request = new HttpRequestMessage())
            {
                request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<List<Betriebssystem>>(result.Content.ReadAsStringAsync().Result);
                else
                {
                    this.LastError.Message = result.Content.ReadAsStringAsync().Result;
                    this.LastError.StatusCode = (decimal)result.StatusCode;
                }
            }
            // Reached only on the error path, after the client and request are disposed.
            return null;
        }
    }
}
