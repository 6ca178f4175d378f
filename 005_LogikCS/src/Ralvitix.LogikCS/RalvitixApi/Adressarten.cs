/*
 * Fetches all address types through the base class's generic request helper and deserializes the
 * JSON body into a list. On a non-success status it stores the body and the status code in
 * LastError and returns null.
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
    /// Klasse um Adressarten zu bearbeiten
    /// </summary>
    public class Adressarten : ApiBasis
    {
        /// <summary>
        /// Konstruktor von der Adressarten-Klasse
        /// </summary>
        /// <param name="loginDaten">Zugangsdaten</param>
        public Adressarten(LoginDaten loginDaten) : base(loginDaten)
        {

        }
        /// <summary>
        /// Alle vorhandenen Adressarten
        /// </summary>
        /// <returns></returns>
        public async Task<List<AdressArt>> GetAlleAdressArtenAsync()
        {
            Uri uri = new Uri(ApiUrl + @"GetAlleAdressArten/");

            HttpResponseMessage response = await this.GenerischerHttpRequest(uri, "GET", null).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                var responsewert = response.Content.ReadAsStringAsync().Result;
                return JsonConvert.DeserializeObject<List<AdressArt>>(responsewert);
            }
            else
            {
                this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                // Stores the numeric HTTP status, for example 404 for Not Found.
                this.LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }
    }
}
