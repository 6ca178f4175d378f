/*
 * Sends authenticated JSON requests for company-customer records and their related data, with one
 * public method per remote endpoint below ApiUrl. The methods follow two request paths. Many build
 * a client through InnerGetHttpClient, put a Bearer header from ApiTokenReturn.Token on it and
 * send the request themselves. The others hand the url, the HTTP verb and the payload to
 * GenerischerHttpRequest and read typed results through ParseResponseAs. On both paths a success
 * status yields true, an id or the deserialized body, while a failure copies the response text and
 * numeric status into the shared LastError and yields false, null, 0 or an empty collection.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// ApiUrl, ApiTokenReturn, LastError and the helper methods are used here without being
    /// declared in this class. The methods in this class write LastError only when a call fails, so
    /// its contents describe the latest failed call, not the latest call; read it right after a
    /// false, null or 0 result.
    /// </summary>
    public class FirmenKunden : ApiBasis
    {
        /// <summary>
        /// Only forwards the login data to ApiBasis; this class adds no setup and keeps no fields
        /// of its own.
        /// </summary>
        public FirmenKunden(Ralvitix.ModelsCS.GlobalRalvitixApi.LoginDaten loginDaten) : base(loginDaten)
        {
        }

        /// <summary>
        /// Serializes the whole FirmenKundenApiReturn with Newtonsoft defaults into a UTF-8 JSON
        /// body and POSTs it to SetFirmenKunde; the result is true exactly when the status is in
        /// the 200–299 range.
        /// </summary>
        public async Task<bool> SetFirmenKundeAsync(FirmenKundenApiReturn firmenKunde)
        {
            var url = ApiUrl + "SetFirmenKunde";
            // A fresh client is created for each call and disposed when the using block ends, so
            // header changes made on it do not carry over to other calls.
            using (var client = InnerGetHttpClient(url))
            {
                // The token is read when the call starts, so a token replaced on ApiTokenReturn
                // between calls is used by the next request; the header sits on the client's
                // defaults and therefore goes out with the request sent below.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(firmenKunde), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    // On a non-success status the body text is kept as the error message and the
                    // status enum is cast to its number, e.g. HttpStatusCode.BadRequest becomes
                    // 400.
                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Same request shape as SetFirmenKundeAsync, also sent as POST, but aimed at the
        /// UpdateFirmenKundeFromWeb endpoint.
        /// </summary>
        public async Task<bool> UpdateFirmenKundeAsync(FirmenKundenApiReturn firmenKunde)
        {
            var url = ApiUrl + "UpdateFirmenKundeFromWeb";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(firmenKunde), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Unlike the two methods above, this one leaves client creation, headers and payload
        /// encoding to GenerischerHttpRequest and only inspects the returned status.
        /// </summary>
        public async Task<bool> UpdateFirmenKundeAdminAsync(FirmenKundenApiReturn firmenKunde)
        {
            var url = ApiUrl + "UpdateFirmenKundeAdmin";
            HttpResponseMessage response;

            // The customer object is passed as the payload with the verb as a plain string; the
            // call is awaited before the status check below can run.
            response = await GenerischerHttpRequest(url, "POST", firmenKunde).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                // The failure branch records the error and falls through to the final return
                // false; the success branch returns before reaching it.
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return false;
        }

        /// <summary>
        /// GETs every customer for one firmenId, e.g. firmenId 12 ends the address in
        /// GetFirmenKundenMitFirmenId/12. A failed call returns null. A JSON body of [] gives an
        /// empty list, and a body of null also gives null, so null does not by itself prove
        /// failure.
        /// </summary>
        public async Task<List<FirmenKundenApiReturn>> GetAlleFirmenKundenAsync(long firmenId)
        {
            var url = ApiUrl + $"GetFirmenKundenMitFirmenId/{firmenId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // GetAsync builds and sends its own GET from the url, with the Bearer header
                    // coming from the client's defaults.
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<FirmenKundenApiReturn>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Synchronous wrapper that waits for GetAlleFirmenKundenAsync and turns the result into
        /// Id-to-Kurzbezeichnung pairs, for example for a selection list with an optional leading
        /// entry.
        /// </summary>
        public Dictionary<long, string> GetAlleFirmenKundenKurz(long firmenId, string firstText = "", long firstValue = 0)
        {
            var list = GetAlleFirmenKundenAsync(firmenId).Result;
            // A failed call (null) and an empty result both end in an empty dictionary; firstText
            // is then not added either.
            if (list != null && list.Any())
            {
                // Sorts by Kurzbezeichnung with the default string comparer, which puts null names
                // before all others.
                list = list.OrderBy(x => x.Kurzbezeichnung).ToList();

                // The placeholder is inserted after sorting, so it stays first whatever its text.
                if (!string.IsNullOrEmpty(firstText))
                    list.Insert(0, new FirmenKundenApiReturn() { Id = firstValue, Kurzbezeichnung = firstText });

                var ret = new Dictionary<long, string>();

                // Example: customers {3,"Beta"} and {5,"Alpha"} with firstText "Bitte wählen" and
                // firstValue 0 are added in the order 0, 5, 3. Ids must be distinct, and
                // firstValue must differ from every customer Id, because Dictionary.Add throws
                // ArgumentException on a repeated key.
                list.ToList().ForEach(x => ret.Add(x.Id, x.Kurzbezeichnung));

                return ret;
            }

            return new Dictionary<long, string>();
        }

        /// <summary>
        /// Looks up one customer by its customer number. The number is placed into the path as
        /// given, e.g. "K100" gives GetFirmenKundenMitKundenNummer/K100. Returns null on failure or
        /// when the body is JSON null.
        /// </summary>
        public async Task<FirmenKundenApiReturn> GetFirmenKundenMitKundenNummerAsync(string kundenNummer)
        {
            var url = ApiUrl + $"GetFirmenKundenMitKundenNummer/{kundenNummer}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<FirmenKundenApiReturn>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same GET pattern as the lookup by number, but keyed by the numeric customer id in the
        /// path.
        /// </summary>
        public async Task<FirmenKundenApiReturn> GetFirmenKundeMitFirmenKundenIdAsync(long firmenKundenId)
        {
            var url = ApiUrl + $"GetFirmenKundeMitFirmenKundenId/{firmenKundenId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<FirmenKundenApiReturn>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Both keys go into the path in this order, e.g. firmenId 2 and number "K100" give
        /// GetFirmenKundeStammdaten/2/K100. The body is read as FirmenKundenStammdatenReturn, and a
        /// failure returns null.
        /// </summary>
        public async Task<FirmenKundenStammdatenReturn> GetFirmenKundeStammdatenAsync(long firmenId, string firmenKundenNummer)
        {
            var url = ApiUrl + $"GetFirmenKundeStammdaten/{firmenId}/{firmenKundenNummer}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<FirmenKundenStammdatenReturn>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// POSTs the master-data request as JSON to SetFirmenKundeStammdaten. The outgoing message
        /// is named httpRequest because the parameter already uses the name request.
        /// </summary>
        public async Task<bool> SetFirmenKundeStammdatenAsync(FirmenKundenStammdatenRequest request)
        {
            var url = ApiUrl + "SetFirmenKundeStammdaten";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var httpRequest = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    httpRequest.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    httpRequest.Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(httpRequest).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Reads the visibility settings for one customer through the generic helper.
        /// ParseResponseAs turns the successful response into the return type, and a failure
        /// returns null after LastError is set.
        /// </summary>
        public async Task<FirmenKundenStammdatenSichtbarkeitReturn> GetStammdatenSichtbarkeitAsync(long firmenKundenId)
        {
            var response = await GenerischerHttpRequest($"{ ApiUrl }GetStammdatenSichtbarkeit/{firmenKundenId}", "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return ParseResponseAs<FirmenKundenStammdatenSichtbarkeitReturn>(response);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// POSTs the visibility settings object and reports only success or failure; no body is
        /// read on success.
        /// </summary>
        public async Task<bool> SetStammdatenSichtbarkeitAsync(FirmenKundenStammdatenSichtbarkeitReturn sichtbarkeit)
        {
            var response = await GenerischerHttpRequest($"{ ApiUrl }SetStammdatenSichtbarkeit", "POST", sichtbarkeit).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return false;
            }
        }

        /// <summary>
        /// No id is sent, so which record comes back is decided by the server, presumably from the
        /// bearer token; a failure returns null.
        /// </summary>
        public async Task<MeineStammdatenReturn> GetMeineStammdatenAsync()
        {
            var response = await GenerischerHttpRequest($"{ ApiUrl }GetMeineStammdaten", "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return ParseResponseAs<MeineStammdatenReturn>(response);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Counterpart to GetMeineStammdatenAsync: POSTs the request object and returns true on a
        /// success status.
        /// </summary>
        public async Task<bool> SetMeineStammdatenAsync(MeineStammdatenRequest request)
        {
            var response = await GenerischerHttpRequest($"{ ApiUrl }SetMeineStammdaten", "POST", request).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return false;
            }
        }

        /// <summary>
        /// GETs one customer from the GetKunde endpoint with the id in the path, using the same
        /// deserialization and null-on-failure rules as the other single-customer lookups.
        /// </summary>
        public async Task<FirmenKundenApiReturn> GetKundeAsync(long firmenKundenId)
        {
            var url = ApiUrl + $"GetKunde/{firmenKundenId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<FirmenKundenApiReturn>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the portal areas of one customer as a list, or null when the call fails.
        /// </summary>
        public async Task<List<Portalbereich>> GetFirmenKundenPortalBereicheAsync(long firmenKundenId)
        {
            var url = ApiUrl + $"GetFirmenKundenPortalBereiche/{firmenKundenId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<Portalbereich>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// POSTs one Portalbereich as JSON to SetPortalBereich and returns whether the status was a
        /// success.
        /// </summary>
        public async Task<bool> SetPortalBereichAsync(Portalbereich bereich)
        {
            var url = ApiUrl + "SetPortalBereich";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(bereich), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Same shape as SetPortalBereichAsync but sent to UpdatePortalBereich; despite the missing
        /// Async suffix it is awaitable like the others.
        /// </summary>
        public async Task<bool> UpdatePortalBereich(Portalbereich bereich)
        {
            var url = ApiUrl + "UpdatePortalBereich";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(bereich), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Sends a DELETE with the id in the path and no body, e.g. DeletePortalBereich/8; only the
        /// status decides the result.
        /// </summary>
        public async Task<bool> DeletePortalBereichAsync(long portalBereichId)
        {
            var url = ApiUrl + $"DeletePortalBereich/{portalBereichId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("DELETE"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Sends all three values as query parameters on a POST without a body, so the server gets
        /// them from the address rather than from JSON.
        /// </summary>
        public async Task<bool> SetLandUstId(long firmenKundenId, long laenderId, string ustId)
        {
            // Each AddQuery call receives the Uri from the step before and returns the next one,
            // so the three parameters are added one after another under the names firmenKundenId,
            // laenderId and ustId.
            var uri = new Uri(ApiUrl + "SetLandUstId/");
            uri = AddQuery(uri, "firmenKundenId", firmenKundenId);
            uri = AddQuery(uri, "laenderId", laenderId);
            uri = AddQuery(uri, "ustId", ustId);
            // The finished Uri is turned back into a string because GenerischerHttpRequest takes
            // the address as text.
            var response = await GenerischerHttpRequest(uri.ToString(), "POST", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return false;
        }

        /// <summary>
        /// Reads the VAT id entry for one customer and one country, with both keys passed as query
        /// parameters; a failure returns null.
        /// </summary>
        public async Task<FirmenKundenLaender> GetLandUstId(long firmenKundenId, long laenderId)
        {
            var uri = new Uri(ApiUrl + "GetLandUstId/");
            uri = AddQuery(uri, "firmenKundenId", firmenKundenId);
            uri = AddQuery(uri, "laenderId", laenderId);

            var response = await GenerischerHttpRequest(uri.ToString(), "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return ParseResponseAs<FirmenKundenLaender>(response);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return null;
        }

        /// <summary>
        /// Same query style with only firmenKundenId, returning the set of country entries for that
        /// customer, or null on failure.
        /// </summary>
        public async Task<FirmenKundenLaenderReturn> GetAllLandUstId(long firmenKundenId)
        {
            var uri = new Uri(ApiUrl + "GetAllLandUstId/");
            uri = AddQuery(uri, "firmenKundenId", firmenKundenId);

            var response = await GenerischerHttpRequest(uri.ToString(), "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return ParseResponseAs<FirmenKundenLaenderReturn>(response);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return null;
        }

        /// <summary>
        /// Removes the entry for one customer and country by sending DELETE with both keys as query
        /// parameters and no body.
        /// </summary>
        public async Task<bool> DeleteLandUstId(long firmenKundenId, long laenderId)
        {
            var uri = new Uri(ApiUrl + "DeleteLandUstId/");
            uri = AddQuery(uri, "firmenKundenId", firmenKundenId);
            uri = AddQuery(uri, "laenderId", laenderId);

            var response = await GenerischerHttpRequest(uri.ToString(), "DELETE", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return false;
        }

        /// <summary>
        /// GETs the selection options of one customer as a FirmenKundenAusleseOptionenReturn, or
        /// null when the call fails.
        /// </summary>
        public async Task<FirmenKundenAusleseOptionenReturn> GetAusleseOptionenAsync(long firmenKundenId)
        {
            var url = $"{ApiUrl}GetAusleseOptionen/{firmenKundenId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<FirmenKundenAusleseOptionenReturn>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the customers of one firm from the GetFirmenKundenMitDebitorenKreditoren
        /// endpoint.
        /// </summary>
        public async Task<List<FirmenKundenApiReturn>> GetFirmenKundenMitDebitorenKreditorenAsync(long firmenId)
        {
            var url = $"{ApiUrl}GetFirmenKundenMitDebitorenKreditoren/{firmenId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<FirmenKundenApiReturn>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            // Unlike GetAlleFirmenKundenAsync, a failed call here ends in an empty list instead of
            // null. Callers can only tell a failure from an empty result through LastError.
            return new List<FirmenKundenApiReturn>();
        }

        /// <summary>
        /// Creates the selection options by POSTing the object; it is paired with
        /// UpdateAusleseOptionenAsync below, which sends the same type with PUT.
        /// </summary>
        public async Task<bool> SetAusleseOptionenAsync(FirmenKundenAusleseOptionenReturn optionen)
        {
            var response = await GenerischerHttpRequest($"{ApiUrl}SetAusleseOptionen", "POST", optionen).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return false;
            }
        }

        /// <summary>
        /// This is the one method in the file that uses PUT; the other update methods all POST.
        /// </summary>
        public async Task<bool> UpdateAusleseOptionenAsync(FirmenKundenAusleseOptionenReturn optionen)
        {
            var response = await GenerischerHttpRequest($"{ApiUrl}UpdateAusleseOptionen", "PUT", optionen).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return false;
            }
        }

        /// <summary>
        /// Deletes the selection options of a customer with the id in the path and no body.
        /// </summary>
        public async Task<bool> DeleteAusleseOptionenAsync(long firmenKundenId)
        {
            var response = await GenerischerHttpRequest($"{ApiUrl}DeleteAusleseOptionen/{firmenKundenId}", "DELETE", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return false;
            }
        }

        /// <summary>
        /// POSTs the request and returns the id the server sends back, or 0 when the call fails or
        /// no id can be read, so 0 means no record was created.
        /// </summary>
        public async Task<long> SetWirtschaftsjahrAsync(WirtschaftsjahrRequest wj)
        {
            var url = ApiUrl + "SetWirtschaftsjahr";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(wj), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    if (response.IsSuccessStatusCode)
                    {
                        // Read with await here, unlike the failure branches, because the id is
                        // needed before returning.
                        var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // The anonymous template { Id = 0L } tells Newtonsoft to read only an Id
                        // property as a long. Example: the body {"Id":42} gives 42, and other
                        // properties are ignored.
                        var ret = JsonConvert.DeserializeAnonymousType(body, new { Id = 0L });

                        // A body of JSON null gives a null object, and the ?? then turns it into
                        // 0; a body without an Id property keeps the template default of 0.
                        return ret?.Id ?? 0;
                    }
                    else
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    return 0;
                }
            }
        }

        /// <summary>
        /// Same JSON POST as SetWirtschaftsjahrAsync, but to UpdateWirtschaftsjahr, and it returns
        /// only whether the status was a success.
        /// </summary>
        public async Task<bool> UpdateWirtschaftsjahrAsync(WirtschaftsjahrRequest wj)
        {
            var url = ApiUrl + "UpdateWirtschaftsjahr";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(wj), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Both keys go into the path, customer first, e.g. firmenKundenId 4 and id 9 give
        /// DeleteWirtschaftsjahr/4/9.
        /// </summary>
        public async Task<bool> DeleteWirtschaftsjahrAsync(long firmenKundenId, long id)
        {
            var url = ApiUrl + $"DeleteWirtschaftsjahr/{firmenKundenId}/{id}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("DELETE"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }

                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Lists the Wirtschaftsjahr entries of one customer, or null when the call fails.
        /// </summary>
        public async Task<List<WirtschaftsjahrReturn>> GetWirtschaftsjahreAsync(long firmenKundenId)
        {
            var url = ApiUrl + $"GetWirtschaftsjahre/{firmenKundenId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<WirtschaftsjahrReturn>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the SachkontoStamm list for one customer through the generic helper; a failure
        /// returns null.
        /// </summary>
        public async Task<List<SachkontoStamm>> GetSachkontenAsync(long firmenKundenId)
        {
            var response = await GenerischerHttpRequest($"{ApiUrl}GetSachkonten/{firmenKundenId}", "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return ParseResponseAs<List<SachkontoStamm>>(response);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Sends the whole FirmenKundenApiReturn as the payload to UpdateDatevKonfig, so the
        /// configuration travels inside the customer object.
        /// </summary>
        public async Task<bool> UpdateDatevKonfigAsync(FirmenKundenApiReturn konfig)
        {
            var response = await GenerischerHttpRequest($"{ApiUrl}UpdateDatevKonfig", "POST", konfig).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return false;
            }
        }
        
        /// <summary>
        /// POSTs a single SachkontoStamm to UpdateSachkontoZielKonto; only the status decides the
        /// result.
        /// </summary>
        public async Task<bool> UpdateSachkontoZielKontoAsync(SachkontoStamm stamm)
        {
            var response = await GenerischerHttpRequest($"{ApiUrl}UpdateSachkontoZielKonto", "POST", stamm).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return false;
            }
        }

        /// <summary>
        /// The customer number goes into the path and the whole list is the payload, e.g. "K100"
        /// gives SetDebitorenKreditoren/K100.
        /// </summary>
        public async Task<bool> SetDebitorenKreditorenAsync(string kundenNummer, List<DebitorKreditor> liste)
        {
            var url = $"{ApiUrl}SetDebitorenKreditoren/{kundenNummer}";
            var response = await GenerischerHttpRequest(url, "POST", liste).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return false;
        }

        /// <summary>
        /// Same pattern as SetDebitorenKreditorenAsync, but sends a list of SachkontoStamm to
        /// SetSachkonten.
        /// </summary>
        public async Task<bool> SetSachkontenAsync(string kundenNummer, List<SachkontoStamm> liste)
        {
            var url = $"{ApiUrl}SetSachkonten/{kundenNummer}";
            var response = await GenerischerHttpRequest(url, "POST", liste).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return false;
        }

        /// <summary>
        /// Both the customer number and the year value go into the path, e.g. "K1" and 3 give
        /// SetKontenSuSa/K1/3, and the KontoSuSa list is sent as the payload.
        /// </summary>
        public async Task<bool> SetKontenSuSaAsync(string kundenNummer, short wirtschaftsJahr, List<KontoSuSa> liste)
        {
            var url = $"{ApiUrl}SetKontenSuSa/{kundenNummer}/{wirtschaftsJahr}";
            var response = await GenerischerHttpRequest(url, "POST", liste).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return false;
        }

        /// <summary>
        /// Returns the DebitorKreditor list for one customer id, or null on failure.
        /// </summary>
        public async Task<List<DebitorKreditor>> GetDebitorenKreditorenAsync(long firmenKundenId)
        {
            var response = await GenerischerHttpRequest($"{ApiUrl}GetDebitorenKreditoren/{firmenKundenId}", "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return ParseResponseAs<List<DebitorKreditor>>(response);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Same as GetDebitorenKreditorenAsync, but keyed by firmenId and sent to the
        /// GetDebitorenKreditorenFuerFirma endpoint; a failure returns null.
        /// </summary>
        public async Task<List<DebitorKreditor>> GetDebitorenKreditorenFuerFirmaAsync(long firmenId)
        {
            var response = await GenerischerHttpRequest($"{ApiUrl}GetDebitorenKreditorenFuerFirma/{firmenId}", "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return ParseResponseAs<List<DebitorKreditor>>(response);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }
    }
}
