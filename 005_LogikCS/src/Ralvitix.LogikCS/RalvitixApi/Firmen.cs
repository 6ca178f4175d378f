/*
 * Wraps a remote HTTP API for company (Firmen) data: login, company records, addresses, billing
 * data, license modules, storage paths, notes, log archives and several sync timestamps. Most
 * methods follow the same path: append an endpoint name and escaped path segments to ApiUrl, get a
 * client from InnerGetHttpClient, attach the bearer token held in ApiTokenReturn, send the
 * request, and on success turn the body into a model with Newtonsoft.Json. A few methods call
 * GenerischerHttpRequest from the base class instead of building their own client. On failure
 * every method writes the response body and numeric status code into the shared LastError and
 * returns a neutral value such as null, false, 0 or an empty list. GetLogin fills ApiTokenReturn,
 * which every method that sets an Authorization header then reads.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Company client built on ApiBasis, which supplies ApiUrl, the HTTP client factory, the token
    /// store and LastError. Inside this class the bare name Firmen means this class, so the model
    /// type of the same name must be written fully qualified.
    /// </summary>
    public class Firmen : ApiBasis, IManuellerAbrufFirmenZugriff
    {
        /// <summary>
        /// Hands the login data to ApiBasis. No request is sent here, so no token exists until
        /// GetLogin succeeds.
        /// </summary>
        public Firmen(LoginDaten loginDaten) : base(loginDaten) { }

        /// <summary>
        /// Posts the credentials as JSON to GetApiToken. On success it stores the parsed token in
        /// ApiTokenReturn, sets LoginOk and returns a parsed copy of the same body. On failure it
        /// fills LastError, leaves LoginOk and the stored token unchanged, and returns null.
        /// </summary>
        public async Task<ApiTokenReturn> GetLogin(ApiLogin loginDaten)
        {
            // The endpoint name is appended to ApiUrl with no separator of its own, so ApiUrl
            // already has to end at a path boundary. The same holds for every URL in this class.
            string url = ApiUrl + "GetApiToken";

            // This call has no Authorization header, because the token is what it fetches.
            using (var client = InnerGetHttpClient(url))
            {
                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(loginDaten), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                {
                    // Every later authenticated call reads the token from this stored object, so a
                    // successful login has to come before them.
                    ApiTokenReturn = JsonConvert.DeserializeObject<ApiTokenReturn>(result.Content.ReadAsStringAsync().Result);
                    LoginOk = true;

                    return JsonConvert.DeserializeObject<ApiTokenReturn>(result.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    // LastError is written only on failure and never cleared on success. It
                    // therefore keeps the most recent failure of any method on this instance.
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    // HttpStatusCode is cast to its numeric value, for example NotFound becomes
                    // 404.
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches every company as a list. Parsing goes through ParseResponseAs from the base
        /// class rather than a direct JsonConvert call. Returns null on failure.
        /// </summary>
        public async Task<List<Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen>> GetAlleFirmenAsync()
        {
            string url = ApiUrl + "GetFirmen";

            using (var client = InnerGetHttpClient(url))
            {
                // Reading ApiTokenReturn.Token throws if no token object has been stored yet. The
                // same applies to every method that sets this header.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return ParseResponseAs<List<Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen>>(result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Fetches one company by id, with the id placed as a path segment, for example
        /// GetFirma/42. Returns null on failure.
        /// </summary>
        public async Task<Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen> GetFirmaAsync(long firmenId)
        {
            string url = $"{ApiUrl}GetFirma/{firmenId}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage() { Method = HttpMethod.Get })
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Posts a company as JSON and reads the response body as a long, which callers receive as
        /// the company id. A failed request returns 0, so 0 means failure rather than an id.
        /// </summary>
        public async Task<long> SetFirmaAsync(Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen firmenDaten)
        {
            string url = ApiUrl + "SetFirma";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(firmenDaten), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<long>(result.Content.ReadAsStringAsync().Result);
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }
            return 0;
        }

        /// <summary>
        /// Posts the changed company data to UpdateFirmenDaten/. The result is just the success
        /// flag, and the details of a failure are in LastError.
        /// </summary>
        public async Task<bool> UpdateFirmenDatenAsync(Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen firmenDaten)
        {
            string url = ApiUrl + $"UpdateFirmenDaten/";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(firmenDaten), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Sends login credentials for a company's standard software as URL path segments. Before
        /// sending, the password is replaced by the result of Encryption.EncryptString. When the
        /// caller passes no master password, a fixed built-in key is used instead.
        /// </summary>
        public async Task<bool> UpdateLoginParameterFuerStandardsoftwareAsync(long firmenId, string login, string passwort, string masterPasswort = "")
        {
            // The default value of masterPasswort is the empty string, so leaving the argument out
            // takes the built-in key. Passing null is not equal to string.Empty, so null is handed
            // to EncryptString as it is.
            passwort = Encryption.EncryptString(passwort, masterPasswort == string.Empty ? "<MASTER_PASSWORD>" : masterPasswort);
            // Both login and the encrypted password are escaped so each stays one path segment
            // whatever it contains, for example "a/b" becomes "a%2Fb". The request has no body, so
            // all data travels in the URL.
            string url = ApiUrl + $"UpdateLoginParameterFuerStandardsoftware/{firmenId}/{Uri.EscapeDataString(login)}/{Uri.EscapeDataString(passwort)}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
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
        /// Sends a company's local storage location as an escaped path segment in a bodiless POST.
        /// A path such as C:\Daten becomes C%3A%5CDaten, so slashes and colons cannot split the
        /// route.
        /// </summary>
        public async Task<bool> UpdateLokalenSpeicherortAsync(long firmenId, string speicherort)
        {
            string url = $"{ApiUrl}UpdateLokalenSpeicherort/{firmenId}/{Uri.EscapeDataString(speicherort)}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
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
        /// Posts the root path as a JSON string body, so a value like C:\x is sent as the quoted,
        /// backslash-escaped JSON text "C:\\x". The success flag is returned.
        /// </summary>
        public async Task<bool> SetAocRootPfadAsync(string rootpfad)
        {
            string url = ApiUrl + "SetAocRootPfad";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // The body is sent with PostAsync to the same URL, and the failure handling
                    // that follows reads this result.
                    var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(rootpfad), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                    if (!result.IsSuccessStatusCode)
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }

                    return result.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Fetches all portal areas of a company's customers for the given company id. Returns the
        /// deserialized list, or null on failure.
        /// </summary>
        public async Task<List<Portalbereich>> GetFirmenKundenAllePortalbereicheAsync(long firmenId)
        {
            string url = ApiUrl + $"GetFirmenKundenAllePortalbereiche/{firmenId}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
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
                    return null;
                }
            }
        }

        /// <summary>
        /// Fetches the customer numbers as a JSON string array. Null means failure; a successful
        /// response that holds an empty array gives an empty array, not null.
        /// </summary>
        public async Task<string[]> GetKundenNummernAsync()
        {
            string url = ApiUrl + "GetKundenNummern/";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage() { Method = HttpMethod.Get })
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<string[]>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Sends an HTTP DELETE with no body to remove the license module assignments of one
        /// company. Only the success flag comes back.
        /// </summary>
        public async Task<bool> DeleteLizenzModulZuweisungenZuFirmaAsync(long firmenId)
        {
            string url = $"{ApiUrl}DeleteLizenzModulZuweisungenZuFirma/{firmenId}";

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
        /// Assigns one license module to a company. Both ids travel as path segments, for example
        /// SetLizenzModulZuweisungenZuFirma/7/3, in a bodiless POST.
        /// </summary>
        public async Task<bool> SetLizenzModulZuweisungenZuFirmaAsync(long firmenId, long lizenzModulId)
        {
            string url = $"{ApiUrl}SetLizenzModulZuweisungenZuFirma/{firmenId}/{lizenzModulId}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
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
        /// Posts account credentials as JSON and returns the response body as raw text without JSON
        /// parsing. This is the only request besides GetLogin that sends no bearer header, so it
        /// works before login. Returns null on failure.
        /// </summary>
        public async Task<string> GetWorkerLizenzAsync(ApiLogin firmenaccout)
        {
            string url = ApiUrl + "GetWorkerLizenz";

            using (var client = InnerGetHttpClient(url))
            {
                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(firmenaccout), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                    return result.Content.ReadAsStringAsync().Result;
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends the worker storage path as one escaped path segment in a bodiless POST and returns
        /// the success flag.
        /// </summary>
        public async Task<bool> SetWorkerSpeicherPfadAsync(string pfad)
        {
            string url = ApiUrl + $"SetWorkerSpeicherPfad/" + Uri.EscapeDataString(pfad);

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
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
        /// Posts client master data, which arrives as an Addison Mandant model, as JSON to
        /// SetFirmenStammdaten. Only the success flag is returned.
        /// </summary>
        public async Task<bool> SetFirmenStammdatenAsync(Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.Mandant mandant)
        {
            string url = ApiUrl + "SetFirmenStammdaten";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(mandant), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Fetches a contact e-mail for one company customer and one department number, both as
        /// path segments. The body is returned as raw text, not parsed as JSON, and null means
        /// failure.
        /// </summary>
        public async Task<string> GetAnsprechpartnerMailAsync(long firmenKundenId, int fachbereich)
        {
            string url = $"{ApiUrl}GetAnsprechpartnerMail/{firmenKundenId}/{fachbereich}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage() { Method = HttpMethod.Get })
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Asks the server whether the given timestamp calls for an update. The date is written
        /// with the invariant "s" pattern, yyyy-MM-ddTHH:mm:ss, which keeps the segment independent
        /// of the machine's culture and has no time zone part. A false result can mean either "no"
        /// or a failed request, and only LastError tells them apart.
        /// </summary>
        public async Task<bool> CheckUpdateDatumAsync(DateTime datum)
        {
            string url = ApiUrl + "CheckUpdateDatum/" + datum.ToString("s", System.Globalization.CultureInfo.InvariantCulture);

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage() { Method = HttpMethod.Get })
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<bool>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Same check as CheckUpdateDatumAsync, but against the personnel timestamp endpoint. Same
        /// date format, and false can again mean a "no" answer or a failure.
        /// </summary>
        public async Task<bool> CheckUpdateDatumPersonalAsync(DateTime datum)
        {
            string url = ApiUrl + "CheckUpdateDatumPersonal/" + datum.ToString("s", System.Globalization.CultureInfo.InvariantCulture);

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage() { Method = HttpMethod.Get })
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<bool>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the given timestamp on the server with a bodiless POST. It uses the same "s"
        /// format, so its value matches what the check endpoints compare against.
        /// </summary>
        public async Task<bool> SetUpdateDatumAsync(DateTime datum)
        {
            string url = ApiUrl + "SetUpdateDatum/" + datum.ToString("s", System.Globalization.CultureInfo.InvariantCulture);

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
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
        /// Personnel counterpart of SetUpdateDatumAsync. It sends the timestamp in the same
        /// invariant format and returns the success flag.
        /// </summary>
        public async Task<bool> SetUpdateDatumPersonalAsync(DateTime datum)
        {
            string url = ApiUrl + "SetUpdateDatumPersonal/" + datum.ToString("s", System.Globalization.CultureInfo.InvariantCulture);

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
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
        /// Fetches a company's notes as raw response text, without JSON parsing. Returns null on
        /// failure.
        /// </summary>
        public async Task<string> GetFirmenNotizenAsync(long firmenId)
        {
            string url = $"{ApiUrl}GetFirmenNotizen/{firmenId}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage() { Method = HttpMethod.Get })
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Posts the note as a JSON string body, so quotes and line breaks inside it arrive
        /// escaped. The company id is a path segment, and the success flag is returned.
        /// </summary>
        public async Task<bool> SetFirmenNotizenAsync(long firmenId, string notiz)
        {
            string url = $"{ApiUrl}SetFirmenNotizen/{firmenId}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(notiz), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Reads a boolean flag from the server as JSON. A failed request returns false, the same
        /// value as a server "false", and the difference shows only in LastError.
        /// </summary>
        public async Task<bool> CheckLoggingDateienAngefordertAsync()
        {
            string url = ApiUrl + "CheckLoggingDateienAngefordert";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var result = await client.GetAsync(url).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                    return false;
                }
                else
                {
                    var body = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<bool>(body);
                }
            }
        }

        /// <summary>
        /// Posts with no body to the matching Unset endpoint and returns the success flag.
        /// </summary>
        public async Task<bool> UnsetLoggingDateienAngefordertAsync()
        {
            string url = ApiUrl + "UnsetLoggingDateienAngefordert";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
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
        /// Uploads a local file as multipart form data to EmpfangeServiceLogArchiv. The whole file
        /// is read into memory first, so a missing or unreadable path throws from File.ReadAllBytes
        /// before any request is sent.
        /// </summary>
        public async Task<bool> SendeServiceLogArchivAsync(string PfadUndDateiName)
        {
            string url = ApiUrl + "EmpfangeServiceLogArchiv";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    var formData = new MultipartFormDataContent();
                    var fileContent1 = new ByteArrayContent(System.IO.File.ReadAllBytes(PfadUndDateiName));
                    // The part is labeled text/csv whatever the file actually holds.
                    fileContent1.Headers.Add("Content-Type", "text/csv");
                    // The form field is named logArchiv. Only the file name, without its
                    // directory, is sent as the upload's file name, for example C:\logs\a.zip is
                    // sent as a.zip.
                    formData.Add(fileContent1, "logArchiv", System.IO.Path.GetFileName(PfadUndDateiName));

                    request.Content = formData;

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
        /// Fetches all addresses of a company through GenerischerHttpRequest. The method string and
        /// Uri are passed in, and this method builds no client of its own. Returns null on failure.
        /// </summary>
        public async Task<List<FirmenAdresse>> GetFirmenadressen(long firmenId)
        {
            Uri uri = new Uri($"{ApiUrl}GetFirmenAdressen/{firmenId}");

            // The response is read again below for success and error handling. Any token or header
            // handling for this path is done inside GenerischerHttpRequest, not here.
            var response = await GenerischerHttpRequest(uri, "GET").ConfigureAwait(false); //generischen Aufruf verwenden

            if (response.IsSuccessStatusCode)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<FirmenAdresse>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return null;
        }

        /// <summary>
        /// Fetches the billing address of a company through the generic request. Returns the parsed
        /// address, or null on failure.
        /// </summary>
        public async Task<FirmenAdresse> GetRechnungsadresse(long firmenId)
        {
            Uri uri = new Uri($"{ApiUrl}GetRechnungsadresse/{firmenId}");

            var response = await GenerischerHttpRequest(uri, "GET").ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<FirmenAdresse>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return null;
        }

        /// <summary>
        /// Adds an address by handing the FirmenAdresse object to GenerischerHttpRequest as the
        /// POST body. Returns true on success. Nothing from the response body is used on success.
        /// </summary>
        public async Task<bool> AddFirmenAdresse(long firmenId, FirmenAdresse adresse)
        {
            Uri uri = new Uri($"{ApiUrl}AddFirmenAdresse/{firmenId}");

            var response = await GenerischerHttpRequest(uri, "POST", adresse).ConfigureAwait(false);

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
        /// Removes an address with a DELETE that carries the address object as body, sent to the
        /// RemoveFirmenAdresse endpoint. The company id is in the path and the success flag is
        /// returned.
        /// </summary>
        public async Task<bool> DeleteFirmenAdresse(long firmenId, FirmenAdresse adresse)
        {
            Uri uri = new Uri($"{ApiUrl}RemoveFirmenAdresse/{firmenId}");

            var response = await GenerischerHttpRequest(uri, "DELETE", adresse).ConfigureAwait(false);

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
        /// Fetches the billing data of a company. The server can answer 204 No Content when none
        /// exists yet, and that case still counts as success.
        /// </summary>
        public async Task<FirmaAbrechnung> GetAbrechnungsdatenAsync(long firmenId)
        {
            Uri uri = new Uri($"{ApiUrl}GetAbrechnungsdaten/{firmenId}");

            var response = await GenerischerHttpRequest(uri, "GET").ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                // A 204 is a success status but has no body to parse. It is therefore turned into
                // a new object with only FirmaId set, so callers get a record they can fill in and
                // later save with SetAbrechnungsdatenAsync instead of null.
                if (response.StatusCode == HttpStatusCode.NoContent)
                {
                    return new FirmaAbrechnung { FirmaId = firmenId };
                }
                return ParseResponseAs<FirmaAbrechnung>(response);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return null;
        }

        /// <summary>
        /// Update check for the debtor and creditor timestamp. It uses the same "s" date segment as
        /// the other checks, and false means either "no" or a failed request.
        /// </summary>
        public async Task<bool> CheckUpdateDatumDebitorenKreditorenAsync(DateTime datum)
        {
            string url = ApiUrl + "CheckUpdateDatumDebitorenKreditoren/" + datum.ToString("s", System.Globalization.CultureInfo.InvariantCulture);

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage() { Method = HttpMethod.Get })
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<bool>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the debtor and creditor timestamp in the same invariant format that the matching
        /// check endpoint receives.
        /// </summary>
        public async Task<bool> SetUpdateDatumDebitorenKreditorenAsync(DateTime datum)
        {
            string url = ApiUrl + "SetUpdateDatumDebitorenKreditoren/" + datum.ToString("s", System.Globalization.CultureInfo.InvariantCulture);

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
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
        /// Update check for the office staff timestamp. A false result covers both a "no" answer
        /// and a failure, which LastError separates.
        /// </summary>
        public async Task<bool> CheckUpdateDatumKanzleiMitarbeiterAsync(DateTime datum)
        {
            string url = ApiUrl + "CheckUpdateDatumKanzleiMitarbeiter/" + datum.ToString("s", System.Globalization.CultureInfo.InvariantCulture);

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage() { Method = HttpMethod.Get })
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<bool>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the office staff timestamp with a bodiless POST and returns the success flag.
        /// </summary>
        public async Task<bool> SetUpdateDatumKanzleiMitarbeiterAsync(DateTime datum)
        {
            string url = ApiUrl + "SetUpdateDatumKanzleiMitarbeiter/" + datum.ToString("s", System.Globalization.CultureInfo.InvariantCulture);

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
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
        /// Posts the billing data object as the body through GenerischerHttpRequest and returns the
        /// success flag. It is the write counterpart of GetAbrechnungsdatenAsync.
        /// </summary>
        public async Task<bool> SetAbrechnungsdatenAsync(FirmaAbrechnung abrechnungsdaten)
        {
            Uri uri = new Uri($"{ApiUrl}SetAbrechnungsdaten");

            var response = await GenerischerHttpRequest(uri, "POST", abrechnungsdaten).ConfigureAwait(false);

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
        /// Fetches a company's service module schedule. Unlike the other list calls, a failure
        /// returns an empty list rather than null, so callers can loop over the result without a
        /// null check. Only LastError shows whether the list is empty because of a failure.
        /// </summary>
        public async Task<List<FirmenServiceModulZeitplanReturn>> GetServiceModulZeitplanAsync(long firmenId)
        {
            string url = $"{ApiUrl}GetServiceModulZeitplan/{firmenId}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                // Here the Accept header is set on the client's default headers, so it goes out
                // with the GetAsync call below.
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                var result = await client.GetAsync(url).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<List<FirmenServiceModulZeitplanReturn>>(result.Content.ReadAsStringAsync().Result);
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }
            return new List<FirmenServiceModulZeitplanReturn>();
        }
    }
}
