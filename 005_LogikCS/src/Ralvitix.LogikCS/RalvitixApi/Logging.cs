/*
 * Wraps the logging endpoints of a remote HTTP API: it reads logging topics, application names and
 * log entries, writes a new entry, and deletes one entry or all entries. Every method builds its
 * address from the inherited ApiUrl plus an endpoint name and sends one request. On a success
 * status it returns the deserialized JSON, true, or a parsed paged result. On a failure status
 * most methods copy the response text and numeric status into the shared LastError and return null
 * or false. Authentication uses the bearer token held in ApiTokenReturn, which every call except
 * the POST attaches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// The methods share no state of their own. They only write LastError, which a failing call
    /// overwrites and a successful call leaves untouched, so it should be read right after a null
    /// or false result.
    /// </summary>
    public class Logging : ApiBasis
    {
        public Logging(ModelsCS.GlobalRalvitixApi.LoginDaten loginDaten) : base(loginDaten)
        {

        }
        /// <summary>
        /// Gibt eine Liste der Themen aus der LoggingsThemen zurück
        /// </summary>
        /// <returns></returns>
        public  async Task<List<LoggingsThemen>> GetLoggingThemenAsync()
        {
            // The endpoint name is appended to ApiUrl without a separator, so ApiUrl has to end
            // with one for the path to come out right.
            string url = ApiUrl + "GetLoggingThemen";

            using (var client = InnerGetHttpClient(url))
            {
                // The token is read from ApiTokenReturn on every call, so a token replaced between
                // calls is used by the next request.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                };
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        // The body is read as a string and deserialized into the topic list; a
                        // literal JSON null body yields null here as well.
                        return JsonConvert.DeserializeObject<List<LoggingsThemen>>(result.Content.ReadAsStringAsync().Result);
                    }
                    else
                    {
                        // The raw error body is kept as text and the status enum is cast to its
                        // number, e.g. NotFound becomes 404.
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            // Reached only when the status was not a success, after LastError has been filled.
            return null;

        }

        /// <summary>
        /// Die Anwendungen, die in der Datenbank protokolliert wurden
        /// </summary>
        /// <returns></returns>
        public  async Task<List<string>> GetAnwendungenAsync()
        {
            string url = ApiUrl + "GetAnwendungen";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                };
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        // Same flow as the topic query, with the body deserialized into plain
                        // strings.
                        return JsonConvert.DeserializeObject<List<string>>(result.Content.ReadAsStringAsync().Result);
                    }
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
        /// Secretkey wird ignoriert! Wird vom Server gesetzt!
        /// </summary>
        /// <param name="logEintrag"></param>
        /// <returns></returns>
        public  async Task<bool> SetLoggingAsync(ModelsCS.GlobalRalvitixApi.Logging logEintrag)
        {
            string url = ApiUrl + "SetLogging";
            using (var client = InnerGetHttpClient(url))
            {
                // The entry is serialized to JSON and posted as UTF-8 with content type
                // application/json; the response is not disposed here.
                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(logEintrag), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                // Hat es geklappt ? Wenn nicht, Infos in der Property  LastError
                if (result.IsSuccessStatusCode)
                {
                    // Success only reports true; the response body is not read.
                    return true;
                }
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }
            // False comes with LastError describing the failed status.
            return false;

        }

        /// <summary>
        /// Gibt eine Liste der Einträge der Loggings aus
        /// </summary>
        /// <returns></returns>
        public  async Task<List<LoggingsApiReturn>> GetLoggings(DateTime start = new DateTime(), DateTime ende = new DateTime())
        {
            string url = ApiUrl + "GetLoggings";


            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                };
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));


                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        // All entries are fetched and filtered on the client. The default start is
                        // DateTime.MinValue, so an unset start excludes nothing, and a default
                        // ende drops the upper bound. Example: start set, ende unset keeps every
                        // entry with Datum at or after start; with both set, both bounds are
                        // inclusive.
                        return JsonConvert.DeserializeObject<List<LoggingsApiReturn>>(result.Content.ReadAsStringAsync().Result)?.Where(l => l.Datum >= start && (ende == default || l.Datum <= ende)).ToList();
                    }

                }
            }
            // Returned for a non-success status; unlike the other queries this path does not write
            // LastError.
            return null;

        }

        /// <summary>
        /// Loggings gefiltert und paginiert abrufen
        /// </summary>
        public async Task<PagedResult<LoggingsApiReturn>> GetLoggingsGefiltert(
            DateTime? startTime = null,
            DateTime? endTime = null,
            long? firmenId = null,
            long? themaId = null,
            string appName = null,
            int? pageSize = null,
            int? pageNumber = null)
        {
            // Unlike the other methods, this one builds a Uri and adds each filter as a query
            // parameter only when it carries a value.
            var uri = new Uri(ApiUrl + "GetLoggingsGefiltert");

            // Dates are formatted with the invariant culture so the query text does not change
            // with the machine's regional settings.
            if (startTime.HasValue) uri = AddQuery(uri, "startTime", startTime.Value.ToString(CultureInfo.InvariantCulture));
            if (endTime.HasValue) uri = AddQuery(uri, "endTime", endTime.Value.ToString(CultureInfo.InvariantCulture));
            // Zero counts as "not set" for the numeric filters. Example: firmenId 0 and themaId 5
            // adds only themaId=5, so the server applies no company filter.
            if (firmenId.HasValue && firmenId.Value != 0) uri = AddQuery(uri, "firmenId", firmenId.Value);
            if (themaId.HasValue && themaId.Value != 0) uri = AddQuery(uri, "themaId", themaId.Value);
            // Both null and an empty string leave the application filter out.
            if (!string.IsNullOrEmpty(appName)) uri = AddQuery(uri, "appName", appName);
            if (pageSize.HasValue && pageSize.Value != 0) uri = AddQuery(uri, "pageSize", pageSize.Value);
            if (pageNumber.HasValue && pageNumber.Value != 0) uri = AddQuery(uri, "pageNumber", pageNumber.Value);

            // The request goes through the inherited generic helper with GET and no body.
            HttpResponseMessage response = await GenerischerHttpRequest(uri, "GET", null).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                // On success the body is parsed as one page of log entries.
                return ParseResponseAs<PagedResult<LoggingsApiReturn>>(response);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }
            return null;

        }


        /// <summary>
        /// Löschen aller Einträge in der DB. GGF Erstellung eines Backups vorher sinnvoll! Prüft auf Adminrechte
        /// </summary>
        /// <returns></returns>
        public  async Task<bool> DeleteAlles()
        {
            string url = ApiUrl + "DeleteAlles";

            using (var client = InnerGetHttpClient(url))
            {
                // Deleting everything is sent as an authenticated DELETE to the DeleteAlles
                // endpoint.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Delete,
                };
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));


                using (HttpResponseMessage result = await client.SendAsync(request).ConfigureAwait(false))
                {
                    // Only a failure writes LastError; the same status flag is then returned.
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
        /// Löscht einen gezielten Eintrag in der DB.
        /// </summary>
        /// <param name="loggingEntryId">Die ID des Eintrags aus der DB.</param>
        /// <returns>Gibt true zurück, wenn der Eintrag gelöscht wurde, sonst false.</returns>
        public async Task<bool> DeleteLoggingEintragAsync(long loggingEntryId)
        {
            // The entry id becomes a path segment, e.g. 42 gives ApiUrl +
            // "DeleteLoggingEintrag/42".
            string url = $"{ApiUrl}DeleteLoggingEintrag/{loggingEntryId}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (var request = new HttpRequestMessage(new HttpMethod("DELETE"), url))
                {
                    // Accept is set to any media type, because the result is judged by status code
                    // alone.
                    request.Headers.TryAddWithoutValidation("accept", "*/*");
                    using (HttpResponseMessage result = await client.SendAsync(request).ConfigureAwait(false))
                    {
                        if (!result.IsSuccessStatusCode)
                        {
                            LastError.Message = result.Content.ReadAsStringAsync().Result;
                            LastError.StatusCode = (decimal)result.StatusCode;
                        }
                        // True only for a success status; any other status leaves its body and
                        // code in LastError.
                        return result.IsSuccessStatusCode;
                    }
                }
            }
        }
    }
}
