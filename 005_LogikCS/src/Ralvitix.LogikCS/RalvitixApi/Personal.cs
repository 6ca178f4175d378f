/*
 * Sends a person record to the API's SetPerson endpoint as a POST through the inherited generic
 * request helper and reports success as a boolean. If the status is not a success status, the
 * response body and numeric status code are copied into the inherited LastError object. Callers
 * check the return value first and then read LastError for details.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class Personal : Ralvitix.LogikCS.RalvitixApi.ApiBasis
    {
        /// <summary>
        /// Ctor mit den vorgegebenen Logindaten
        /// </summary>
        /// <param name="loginDaten"></param>

        public Personal(Ralvitix.ModelsCS.GlobalRalvitixApi.LoginDaten loginDaten) : base(loginDaten)
        {
        }
        /// <summary>
        /// Personaldaten Schreiben 
        /// </summary>
        /// <param name="person">Die Personaldaten</param>
        /// <returns>true, wenn die Person geschrieben wurde</returns>

        public async Task<Boolean> SetPersonAsync(Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.Person person)
        {
            String url = this.ApiUrl + "SetPerson";
            HttpResponseMessage erg = await this.GenerischerHttpRequest(url: url, 
                verb: "POST", obj: person).ConfigureAwait(false);
            if (erg.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                // The response body is read by blocking on the task's Result, and the status enum
                // is cast to its numeric value, for example 404 for NotFound.
                this.LastError.Message = erg.Content.ReadAsStringAsync().Result;
                this.LastError.StatusCode = (decimal)erg.StatusCode;
                return false;
            }
            
        }

     
    }
}
