/*
 * Calls a remote web API for price lists, for the standard price list of each PreislistenArt, and
 * for the price list assigned to a company per PreislistenArt. Each method appends an action name
 * to ApiUrl and puts its arguments either into the query string or, for add and update, into a
 * UTF-8 JSON body. It sends one request and turns a success response into a typed result. Most
 * methods build and dispose their own HttpClient with the bearer token from ApiTokenReturn; the
 * two standard-list getters hand the address and verb to GenerischerHttpRequest instead. On a
 * non-success status every method copies the body and numeric status into LastError and returns
 * null or false, and a successful call leaves LastError unchanged, so read it right after the
 * failed call.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.MinisterLiveSchnitte;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// All methods write failures into LastError on the instance, so concurrent calls on one
    /// Preislisten object can overwrite each other's message and status.
    /// </summary>
    public class Preislisten : Ralvitix.LogikCS.RalvitixApi.ApiBasis
    {
        /// <summary>
        /// Ctor mit den vorgegebenen Logindaten
        /// </summary>
        /// <param name="loginDaten"></param>

        public Preislisten(Ralvitix.ModelsCS.GlobalRalvitixApi.LoginDaten loginDaten) : base(loginDaten)
        {
        }

        /// <summary>
        /// Fetches one price list by id with a GET and deserializes the JSON body. It returns null
        /// on an error status, and also when the body is the JSON literal null.
        /// </summary>
        public async Task<Preisliste> GetPreisliste(long id)
        {
            var uri = new Uri(this.ApiUrl + "GetPreisliste");
            // The Uri returned by AddQuery replaces uri, so the id reaches InnerGetHttpClient
            // through uri.ToString() below.
            uri = this.AddQuery(uri, "id", id.ToString());
            using (HttpClient client = this.InnerGetHttpClient(uri.ToString()))
            {
                // A null ApiTokenReturn throws NullReferenceException here before anything is
                // sent, so a token must already be present.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                // The request gets no RequestUri, so HttpClient sends it to the client's
                // BaseAddress; the target therefore depends on the client built from uri.
                HttpRequestMessage request = new HttpRequestMessage();
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Method = HttpMethod.Get;

                HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                if (response.IsSuccessStatusCode)
                {
                    // Reads the whole body as a string and lets Newtonsoft map it onto Preisliste.
                    // Malformed JSON throws out of the task instead of setting LastError.
                    return JsonConvert.DeserializeObject<Preisliste>(response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                    // The cast keeps the numeric status, for example HttpStatusCode.NotFound
                    // becomes 404m.
                    this.LastError.StatusCode = (decimal)response.StatusCode;
                    return null;
                }
            }
        }

        /// <summary>
        /// Same GET pattern without query parameters. An empty JSON array yields an empty list,
        /// which differs from the null returned on an error status.
        /// </summary>
        public async Task<List<Preisliste>> GetAllePreislisten()
        {
            var uri = new Uri(this.ApiUrl + "GetAllePreislisten");
            using (HttpClient client = this.InnerGetHttpClient(uri.ToString()))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                HttpRequestMessage request = new HttpRequestMessage();
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Method = HttpMethod.Get;

                HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<Preisliste>>(response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                    this.LastError.StatusCode = (decimal)response.StatusCode;
                    return null;
                }
            }
        }

        /// <summary>
        /// Posts the price list as JSON; the response body is ignored on success, so the caller
        /// learns only success or failure.
        /// </summary>
        public async Task<Boolean> UpdatePreisliste(Preisliste neu)
        {
            var uri = new Uri(this.ApiUrl + "UpdatePreisliste");
            using (HttpClient client = this.InnerGetHttpClient(uri.ToString()))
            {

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                // Here the full address is passed to PostAsync. Newtonsoft serializes neu with
                // default settings, and a null neu is sent as the JSON literal null.
                HttpResponseMessage response = await client.PostAsync(uri.ToString(), new StringContent(JsonConvert.SerializeObject(neu), Encoding.UTF8,
                   "application/json")).ConfigureAwait(false);

                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
                else
                {
                    this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                    this.LastError.StatusCode = (decimal)response.StatusCode;
                    return false;
                }
            }
        }

        /// <summary>
        /// Creates a price list and returns the id that the server sends back as the response body.
        /// </summary>
        public async Task<long?> AddPreisliste(Preisliste neu)
        {
            var uri = new Uri(this.ApiUrl + "AddPreisliste");
            using (HttpClient client = this.InnerGetHttpClient(uri.ToString()))
            {

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                HttpResponseMessage response = await client.PostAsync(uri.ToString(), new StringContent(JsonConvert.SerializeObject(neu), Encoding.UTF8,
                   "application/json")).ConfigureAwait(false);

                if (response.IsSuccessStatusCode)
                {
                    // long.Parse needs a bare integer body: 42 gives 42, while a quoted JSON
                    // string such as "42" with its quotes, or an empty body, throws
                    // FormatException instead of returning null.
                    return long.Parse(response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                    this.LastError.StatusCode = (decimal)response.StatusCode;
                    return null;
                }
            }
        }

        /// <summary>
        /// Löscht eine Preisliste, wenn sie nicht verwendet wird
        /// </summary>
        /// <param name="id"></param>
        /// <returns>null Fehler beim Löschen, false nicht möglich zu löschen, true gelöscht</returns>
        public async Task<Boolean?> DeletePreisliste(long id)
        {
            var uri = new Uri(this.ApiUrl + "DeletePreisliste");
            uri = this.AddQuery(uri, "id", id.ToString());

            using (HttpClient client = this.InnerGetHttpClient(uri.ToString()))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                // DELETE with the id in the query string; this request message is disposed by its
                // using block.
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("DELETE"), uri.ToString()))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                    if (response.IsSuccessStatusCode)
                    {
                        // Boolean.Parse accepts true or false in any letter case with surrounding
                        // whitespace, so a JSON body of true maps to true; any other text throws
                        // FormatException. A parsed false comes from a success status, while null
                        // comes from an error status.
                        return Boolean.Parse(response.Content.ReadAsStringAsync().Result);
                    }
                    else
                    {
                        this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (decimal)response.StatusCode;
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the id of the standard price list for one PreislistenArt, which is sent as its
        /// integer value in preislistenArtId.
        /// </summary>
        public async Task<long?> GetStandardPreisliste(PreislistenArt preislistenArt)
        {
            var uri = new Uri(this.ApiUrl + "GetStandardPreisliste");
            uri = this.AddQuery(uri, "preislistenArtId", (int)preislistenArt);


            // No client, token or header is set in this method; the address, the verb GET and a
            // null body go to GenerischerHttpRequest, and its response is handled like the others.
            HttpResponseMessage response = await this.GenerischerHttpRequest(uri, "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                // As in AddPreisliste, the body must be a bare integer or long.Parse throws.
                return long.Parse(response.Content.ReadAsStringAsync().Result);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }
        /// <summary>
        /// Newtonsoft turns each JSON property name into a PreislistenArt key, so the body must be
        /// an object whose names match enum names or numbers; an unknown name fails deserialization
        /// with an exception.
        /// </summary>
        public async Task<Dictionary<PreislistenArt, Preisliste>> GetAlleStandardPreislisten()
        {
            var uri = new Uri(this.ApiUrl + "GetAlleStandardPreislisten");


            HttpResponseMessage response = await this.GenerischerHttpRequest(uri, "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<Dictionary< PreislistenArt, Preisliste>> (response.Content.ReadAsStringAsync().Result);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }


        /// <summary>
        /// Marks price list id as the standard for preislistenArt. Both values travel in the query
        /// of a POST that has no body and no Accept header.
        /// </summary>
        public async Task<Boolean> SetStandardPreisliste(long id, PreislistenArt preislistenArt)
        {
            var uri = new Uri(this.ApiUrl + "SetStandardPreisliste");
            uri = this.AddQuery(uri, "id", id.ToString());
            uri = this.AddQuery(uri, "preislistenArtId", (int)preislistenArt);
            using (HttpClient client = this.InnerGetHttpClient(uri.ToString()))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), uri.ToString()))
                {

                    // Only the status code decides the result; any success body is not read.
                    HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    else
                    {
                        this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (decimal)response.StatusCode;
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the price list id assigned to company firmenId for one PreislistenArt. The body
        /// must be a bare integer, as in AddPreisliste.
        /// </summary>
        public async Task<long?> GetPreislistenZuordnung(long firmenId, PreislistenArt preislistenArt)
        {
            var uri = new Uri(this.ApiUrl + "GetPreislistenZuordnung");
            uri = this.AddQuery(uri, "firmenId", firmenId.ToString());
            uri = this.AddQuery(uri, "preislistenArtId", (int)preislistenArt);

            using (HttpClient client = this.InnerGetHttpClient(uri.ToString()))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                HttpRequestMessage request = new HttpRequestMessage();
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // As in GetPreisliste, the request has no RequestUri and relies on the client's
                // BaseAddress.
                request.Method = HttpMethod.Get;

                HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                if (response.IsSuccessStatusCode)
                {
                    return long.Parse(response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                    this.LastError.StatusCode = (decimal)response.StatusCode;
                    return null;
                }
            }
        }

        /// <summary>
        /// Assigns preislistenId to firmenId for the given PreislistenArt. All three values go into
        /// the query string of a body-less POST.
        /// </summary>
        public async Task<Boolean> SetPreislistenZuordnung(long firmenId, long preislistenId, PreislistenArt preislistenArt)
        {
            var uri = new Uri(this.ApiUrl + "SetPreislistenZuordnung");
            uri = this.AddQuery(uri, "firmenId", firmenId.ToString());
            uri = this.AddQuery(uri, "preislistenId", preislistenId.ToString());
            uri = this.AddQuery(uri, "preislistenArtId", (int)preislistenArt);

            using (HttpClient client = this.InnerGetHttpClient(uri.ToString()))
            {

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), uri.ToString()))
                {

                    // A success status returns true without reading the body; an error status
                    // fills LastError and returns false.
                    HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    else
                    {
                        this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (decimal)response.StatusCode;
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the assignment for firmenId and preislistenArt. Unlike DeletePreisliste, the
        /// body is not read on success, so only the status decides between true and false.
        /// </summary>
        public async Task<Boolean> DeletePreislistenZuordnung(long firmenId, PreislistenArt preislistenArt)
        {
            var uri = new Uri(this.ApiUrl + "DeletePreislistenZuordnung");
            uri = this.AddQuery(uri, "firmenId", firmenId.ToString());
            uri = this.AddQuery(uri, "preislistenArtId", (int)preislistenArt);

            using (HttpClient client = this.InnerGetHttpClient(uri.ToString()))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("DELETE"), uri.ToString()))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    else
                    {
                        this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (decimal)response.StatusCode;
                        return false;
                    }
                }
            }
        }
    }
}
