/*
 * Wraps three endpoints for personnel-form parameters: creating one by POST, listing all by GET
 * and changing one by PUT. Each method builds its URL from the inherited ApiUrl plus the endpoint
 * name, gets an HttpClient from InnerGetHttpClient, attaches the bearer token from ApiTokenReturn
 * and disposes the client when done. ApiTokenReturn must hold a token before any call, because
 * each method reads its Token property directly. A failed request stores its response body and
 * numeric status in the shared LastError, so a caller reads it after a false or null result.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;    
using Ralvitix.ModelsCS.GlobalRalvitixApi.Mitarbeiter;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class Personalbogen : Ralvitix.LogikCS.RalvitixApi.ApiBasis
    {
        /// <summary>
        /// Ctor mit den vorgegebenen Logindaten
        /// </summary>
        /// <param name="loginDaten"></param>

        public Personalbogen(Ralvitix.ModelsCS.GlobalRalvitixApi.LoginDaten loginDaten) : base(loginDaten)
        {
        }
       
        /// <summary>
        /// Posts the parameter, serialized with Newtonsoft.Json, as a UTF-8 JSON body and returns
        /// whether the server answered with a status in the 200 to 299 range.
        /// </summary>
        public async Task<Boolean> SetNeuenParameterAsync(Ralvitix.ModelsCS.GlobalRalvitixApi.Mitarbeiter.PersonalbogenParameter parameter)
        {
            String url = this.ApiUrl + "SetNeuenParameter";
            using (HttpClient httpClient = this.InnerGetHttpClient(url))
            {
                // A token placed in the client's default headers applies to every request sent
                // through this client instance, which here is only the one below.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(parameter), Encoding.UTF8, "application/json");//CONTENT-TYPE header

                    HttpResponseMessage erg = await httpClient.SendAsync(request).ConfigureAwait(false);
                    if (!erg.IsSuccessStatusCode)
                    {
                        this.LastError.Message = erg.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (decimal)erg.StatusCode;
                    }
                    return erg.IsSuccessStatusCode;
                }
            }       
        }

        /// <summary>
        /// Returns the deserialized list on success. On failure it fills LastError and returns
        /// null, so callers must tell null apart from an empty list, which a body of [] would
        /// produce.
        /// </summary>
        public async Task<List<PersonalbogenParameter>> GetAllePersonalbogenParameterAsync()
        {
            String url = this.ApiUrl + "GetAllePersonalbogenParameter";
            using (HttpClient httpClient = this.InnerGetHttpClient(url))
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage result = await httpClient.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<PersonalbogenParameter>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        this.LastError.Message = result.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Follows the same steps as SetNeuenParameterAsync, but sends a PUT to the UpdateParameter
        /// endpoint instead of a POST.
        /// </summary>
        public async Task<Boolean> UpdateParameterAsync(Ralvitix.ModelsCS.GlobalRalvitixApi.Mitarbeiter.PersonalbogenParameter parameter)
        {
            String url = this.ApiUrl + "UpdateParameter";
            using (HttpClient httpClient = this.InnerGetHttpClient(url))
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("PUT"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(parameter), Encoding.UTF8, "application/json");//CONTENT-TYPE header

                    HttpResponseMessage erg = await httpClient.SendAsync(request).ConfigureAwait(false);
                    if (!erg.IsSuccessStatusCode)
                    {
                        this.LastError.Message = erg.Content.ReadAsStringAsync().Result;
                        // Casting the HttpStatusCode enum gives its numeric code, for example 500
                        // for InternalServerError, which is stored as a decimal in LastError.
                        this.LastError.StatusCode = (decimal)erg.StatusCode;
                    }
                    return erg.IsSuccessStatusCode;
                }
            }
        }
    }
}
