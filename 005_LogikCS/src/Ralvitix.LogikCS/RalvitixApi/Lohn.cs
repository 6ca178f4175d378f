/*
 * Wraps the wage-type (Lohnart) and wage-list (Lohnliste) endpoints of the remote API, addressed
 * by customer number, list ID or company-customer ID. Every method builds its URL from ApiUrl plus
 * an endpoint name and path segments, creates and disposes its own HttpClient through
 * InnerGetHttpClient, and sets the bearer token from ApiTokenReturn. Reads return the deserialized
 * list or dictionary, or null on a non-success status. Writes and deletes return the success flag,
 * and CreateLohnlisteAsync returns the new ID or 0. Except for CheckLohnlisteVorhandenAsync, a
 * failed status stores the body and numeric status in the inherited LastError, which the next
 * failure overwrites.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Methods share no state beyond the inherited ApiUrl, token and LastError, so they need no
    /// particular call order after construction.
    /// </summary>
    public class Lohn : ApiBasis
    {
        /// <summary>
        /// Konstruktor, der für alle Apis aufgerufen wird, der Token wird im Basiskonstruktor geholt
        /// </summary>
        public Lohn(ModelsCS.GlobalRalvitixApi.LoginDaten loginDaten) : base(loginDaten)
        {

        }

        /// <summary>
        /// Die zutreffenden Lohnarten für die angegebene Firma
        /// </summary>
        /// <param name="kundenNummer">Die Kundennummer</param>
        /// <returns>Eine Liste der Lohnarten für diese Firma</returns>
        public async Task<List<ModelsCS.GlobalRalvitixApi.Lohnart>> GetLohnartenFuerFirmaKunden(string kundenNummer)
        {
            // The customer number is concatenated as given, e.g. 10025 yields ApiUrl +
            // GetLohnartenFuerFirmaKunden/10025; an empty string leaves a trailing slash.
            string url = ApiUrl + "GetLohnartenFuerFirmaKunden/" + kundenNummer;

            using (var client = InnerGetHttpClient(url))
            {
                // Set on this call's own client only, so nothing leaks into other requests.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                // The response is disposed when the using block ends, after its body has been read
                // synchronously via .Result.
                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        // A body of JSON null yields null here, the same value that signals
                        // failure.
                        return JsonConvert.DeserializeObject<List<ModelsCS.GlobalRalvitixApi.Lohnart>>(result.Content.ReadAsStringAsync().Result);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            // Reached only after a non-success status; network or parsing exceptions propagate
            // instead of giving null.
            return null;
        }

        /// <summary>
        /// Posts the whole update list for the customer as a JSON array and reports only the
        /// status. An empty list is sent as [] and a null list as null.
        /// </summary>
        public async Task<bool> SetLohnartenFuerFirmaAsync(string kundenNummer,List<ModelsCS.GlobalRalvitixApi.Lohnart> updateListe)
        {
            string url = ApiUrl + "SetLohnartenFuerFirma/" + kundenNummer;
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                // UTF-8 body with content type application/json, the same shape used by every post
                // in this class.
                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(updateListe), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                // Hat es geklappt ? Wenn nicht, Infos in der Property  LastError
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                // True for any 2xx status; false means LastError was just filled.
                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Die gesamte Lohnartentabelle ausgeben
        /// </summary>
        /// <returns></returns>
        public async Task<List<ModelsCS.GlobalRalvitixApi.Lohnart>> GetAlleLohnartenAsync()
        {
            // This endpoint string keeps a trailing slash, so the request path ends in
            // GetAlleLohnarten/.
            string url = ApiUrl + "GetAlleLohnarten/";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<ModelsCS.GlobalRalvitixApi.Lohnart>>(result.Content.ReadAsStringAsync().Result);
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
        /// Short form of the wage-type table as a map from long key to string. JSON object keys are
        /// text that Json.NET converts to long, so {"5":"Gehalt"} gives key 5, and a non-numeric
        /// key makes deserialization throw.
        /// </summary>
        public async Task<Dictionary<long,string>> GetAlleLohnartenKurzAsync()
        {
            string url = ApiUrl + "GetAlleLohnartenKurz/";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        // A JSON null body returns null, just as a failed status does.
                        return JsonConvert.DeserializeObject<Dictionary<long,string>>(result.Content.ReadAsStringAsync().Result);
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
        /// Eine Liste der Lohnlisten a la "Männergehalt", "Frauengehalt", etc für die angegebene Firma
        /// </summary>
        /// <param name="kundenNummer">Die Kundennummer</param>
        /// <returns>Eine Liste der Lohnlisten für diese Firma</returns>
        public async Task<List<LohnListeApiReturn>> GetAlleLohnlistenFuerKundenAsync(string kundenNummer)
        {
            // Same pattern as GetLohnartenFuerFirmaKunden, returning the wage lists of the
            // customer instead of the wage types.
            string url = ApiUrl + "GetAlleLohnlistenFuerKunden/" + kundenNummer;

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<LohnListeApiReturn>>(result.Content.ReadAsStringAsync().Result);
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
        /// Die Inhalte der Liste (Lohnarten, die in der Liste verwendet werden)
        /// </summary>
        /// <param name="listenId">Die ID der Lohnliste (FirmenkundenLohnlistenId aus der Tabelle FirmenkundenLohnlisten).</param>
        /// <returns>Eine Liste der im Inhalt zutreffenden Lohnarten.</returns>
        public async Task<List<ModelsCS.GlobalRalvitixApi.Lohnart>> GetListenInhaltAsync(long listenId)
        {
            // The ID is interpolated into the path, e.g. 7 gives GetListenInhalt/7. Zero or
            // negative values are sent unchecked.
            string url = $"{ApiUrl}GetListenInhalt/{listenId}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        // Each list entry is a full Lohnart, deserialized from the JSON body.
                        return JsonConvert.DeserializeObject<List<ModelsCS.GlobalRalvitixApi.Lohnart>>(result.Content.ReadAsStringAsync().Result);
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
        /// Löscht Firmenkunden-Lohnliste mit allen Einträgen
        /// </summary>
        /// <param name="firmenkundenLohnlistenId">Lohnlisten ID laut Tabelle FirmenkundenLohnlisten</param>
        /// <returns></returns>
        public async Task<bool> DeleteFirmenKundenLohnlisteAsync(long firmenkundenLohnlistenId)
        {
            // The ID is the last path segment; 0 is sent like any other value.
            string url = $"{ApiUrl}DeleteFirmenKundenLohnliste/{firmenkundenLohnlistenId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("DELETE"), url))
                {
                    // Accepts any content type in the reply; the bool result of
                    // TryAddWithoutValidation is ignored.
                    request.Headers.TryAddWithoutValidation("accept", "*/*");
                    using (HttpResponseMessage result = await client.SendAsync(request).ConfigureAwait(false))
                    {
                        if (!result.IsSuccessStatusCode)
                        {
                            LastError.Message = result.Content.ReadAsStringAsync().Result;
                            LastError.StatusCode = (decimal)result.StatusCode;
                        }
                        // Deletion is judged only by the status code; the body of a success is not
                        // read.
                        return result.IsSuccessStatusCode;
                    }
                }
            }
        }
       
        /// <summary>
        /// Löscht einen Eintrag aus der FirmenkundenLohnlisteLohnart laut ID
        /// </summary>
        /// <param name="lohnlistenId"></param>
        /// <returns></returns>
        public async Task<bool> DeleteListenInhaltAsync(long lohnlistenId)
        {
            // The same request shape as DeleteFirmenKundenLohnlisteAsync, aimed at the
            // DeleteListenInhalt endpoint.
            string url = $"{ApiUrl}DeleteListenInhalt/{lohnlistenId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("DELETE"), url))
                {
                    request.Headers.TryAddWithoutValidation("accept", "*/*");
                    using (HttpResponseMessage result = await client.SendAsync(request).ConfigureAwait(false))
                    {
                        if (!result.IsSuccessStatusCode)
                        {
                            LastError.Message = result.Content.ReadAsStringAsync().Result;
                            LastError.StatusCode = (decimal)result.StatusCode;
                        }
                        return result.IsSuccessStatusCode;
                    }
                }
            }
        }

        /// <summary>
        /// Prüft, ob die Lohnliste vorhanden ist
        /// </summary>
        /// <param name="firmenKundenId">Die ID der Firma aus der Firmenkundentabelle</param>
        /// <param name="listenName">Name der Lohnliste, wie in Frauengehalt Domänenname mit Liste zur Frauengehaltsliste</param>
        /// <returns></returns>
        public async Task<bool> CheckLohnlisteVorhandenAsync(long firmenKundenId,string listenName)
        {
            // Both values go into the path unchanged, so a list name that contains a slash adds an
            // extra path segment.
            string url = $"{ApiUrl}CheckLohnlisteVorhanden/{firmenKundenId}/{listenName}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
                {
                    // Existence is read only from the status: any 2xx means present. Every other
                    // status, including authorization errors, gives false and leaves LastError
                    // untouched.
                    return result.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// Posts the new list as JSON and expects the reply body to be the new ID as plain text.
        /// </summary>
        public async Task<long> CreateLohnlisteAsync(LohnListeApiReturn liste)
        {
            string url = ApiUrl + "CreateLohnliste";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(liste), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                    // 0 signals failure, so callers must treat 0 as "no list created".
                    return default(long);
                }
                // long.Parse uses the current culture. A body of 123 returns 123, while a quoted
                // "123" or a JSON object throws FormatException, and values beyond Int64 throw
                // OverflowException.
                return long.Parse(result.Content.ReadAsStringAsync().Result);
            }
        }
        /// <summary>
        /// Fügt der angegebenen Liste die angegebene Lohnart hinzu
        /// </summary>
        /// <param name="lohnart">Liste und Lohnart</param>
        /// <returns></returns>
        public async Task<bool> AddLohnartToFirmenKundenListeAsync(LohnlisteLohnart lohnart)
        {
            string url = ApiUrl + "AddLohnartToFirmenKundenListe";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                // The link object is serialized whole, and only the status flag comes back.
                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(lohnart), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                return result.IsSuccessStatusCode;
            }
        }
    }
}
