/*
 * Wraps the statistics and counter endpoints of a REST API behind one class. Each method builds an
 * endpoint URL from ApiUrl and gets a client, mostly through InnerGetHttpClient and in the delete
 * and firm-assignment methods through a new HttpClient. Most methods attach a Bearer token read
 * directly from ApiTokenReturn.Token, send the request, and turn the JSON reply into model objects
 * with Newtonsoft.Json. On a non-success status most methods store the reply body and numeric
 * status in the shared LastError object and return null, false, 0 or an empty list instead of
 * throwing. The synchronous count methods block on .Result of the async Importe and Belege count
 * methods and add the two counts together.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Statistikfunktionen mit Verbindung zur API
    /// </summary>
    public class Statistik : ApiBasis
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="loginDaten"></param>
        public Statistik(LoginDaten loginDaten) : base(loginDaten) { }

        /// <summary>
        /// Liefert alle Themen für die Statistik
        /// </summary>
        /// <returns>Themen</returns>
        public async Task<List<ZaehlerThema>> GetStatistikZaehlerThemenAsync()
        {
            // The endpoint takes no parameters, and this method sets no Authorization header.
            string url = ApiUrl + "GetStatistikZaehlerThemen/";
            // The using declaration disposes the client when the method returns, on both the
            // success and the error path.
            using var client = InnerGetHttpClient(url);
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            using HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
            List<ZaehlerThema> themen;

            // Only the status decides the branch; a success status with an unexpected body is left
            // to the deserializer to reject.
            if (result.IsSuccessStatusCode)
            {
                // GetAsync buffers the whole response by default, so blocking on .Result here
                // waits only on already-loaded content.
                var content = result.Content.ReadAsStringAsync().Result;
                themen = JsonConvert.DeserializeObject<List<ZaehlerThema>>(content);
                return themen;
            }
            else
            {
                // The reply text becomes the error message and the HttpStatusCode enum is cast to
                // its number, e.g. NotFound gives 404m; callers detect failure by the null return
                // and then read LastError.
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Statistikabfrage anhand einer Anfrage
        /// </summary>
        /// <param name="firmenId"></param>
        /// <param name="anfrageDaten"></param>
        /// <returns></returns>
        public async Task<List<ZaehlerDatenReturn>> GetZaehlerDaten(long firmenId, ZaehlerDatenAbfrage anfrageDaten)
        {
            // The firm id is a path segment, e.g. firmenId 42 gives ".../GetZaehlerDaten/42".
            string url = ApiUrl + "GetZaehlerDaten/" + firmenId.ToString();
            using var client = InnerGetHttpClient(url);
            // The token goes into the client's default headers, so every request sent through this
            // client instance carries it.
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
            // The whole query object is serialized and sent as the UTF-8 JSON body of a POST.
            var requestContent = JsonConvert.SerializeObject(anfrageDaten);
            HttpResponseMessage result = await client.PostAsync(url, new StringContent(requestContent, System.Text.Encoding.UTF8, "application/json")).ConfigureAwait(false);
            List<ZaehlerDatenReturn> zaehlerDaten;

            // Same pattern as the other list queries: the deserialized list on success, and null
            // plus LastError on failure.
            if (result.IsSuccessStatusCode)
            {
                var content = result.Content.ReadAsStringAsync().Result;
                zaehlerDaten = JsonConvert.DeserializeObject<List<ZaehlerDatenReturn>>(content);
                return zaehlerDaten;

            }
            else
            {
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Zählerdaten für die Statistik abfragen mit Zeitinformation
        /// </summary>
        /// <param name="anfangsDatum">Zeitraum Anfang</param>
        /// <param name="endDatum">Zeitraum Ende</param>
        /// <param name="firmenId">Firmen-Id</param>
        /// <returns>Zählerdaten</returns>
        public async Task<List<ZaehlerDatenReturn>> GetZaehlerDatenZeitspanne(DateTime anfangsDatum, DateTime endDatum, long? firmenId = null, long? zaehlerThemaId = null, bool? abgerechnet = null)
        {
            // AddQuery from the base class returns a new Uri with one more query parameter, so
            // each call's result must be reassigned.
            Uri uri = new Uri(ApiUrl + "GetZaehlerDatenZeitspanne");
            // InvariantCulture fixes the date text to the "MM/dd/yyyy HH:mm:ss" pattern,
            // independent of the thread's culture settings.
            uri = AddQuery(uri, "anfangsDatum", anfangsDatum.ToString(System.Globalization.CultureInfo.InvariantCulture));
            uri = AddQuery(uri, "endDatum", endDatum.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // The optional filters are appended only when they have a value, so an unset filter
            // never reaches the server as a parameter.
            if (firmenId != null) uri = AddQuery(uri, "firmenId", firmenId);
            if (zaehlerThemaId != null) uri = AddQuery(uri, "zaehlerThemaId", zaehlerThemaId);
            if (abgerechnet != null) uri = AddQuery(uri, "abgerechnet", abgerechnet);

            // Sending is delegated to the base helper GenerischerHttpRequest with method GET and
            // no body.
            var response = await GenerischerHttpRequest(uri, "GET", null).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                // The reply text is read synchronously and deserialized in a single step.
                return JsonConvert.DeserializeObject<List<ZaehlerDatenReturn>>(response.Content.ReadAsStringAsync().Result);
            }
            else
            {
                // The failure path is the same as in the other list queries: LastError is filled
                // and null is returned.
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Zählerdaten anlegen
        /// </summary>
        /// <param name="datenzeile"></param>
        /// <returns></returns>
        public async Task<bool> SetZaehlerDaten(ZaehlerDatenReturn datenzeile)
        {
            string url = ApiUrl + "SetZaehlerDaten/";
            using var client = InnerGetHttpClient(url);
            // Bearer token for the write call, taken from the current ApiTokenReturn.
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
            var httpContent = new StringContent(string.Empty, System.Text.Encoding.UTF8, "application/json");
            // The data row is posted as a JSON body.
            HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(datenzeile), System.Text.Encoding.UTF8, "application/json")).ConfigureAwait(false);

            // LastError is written only on failure, so after a successful call it still holds
            // whatever an earlier failed call stored.
            if (!result.IsSuccessStatusCode)
            {
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            // The result is just the success flag of the response.
            return result.IsSuccessStatusCode;
        }

        /// <summary>
        /// Neuen Zähler-Datensatz anlegen
        /// </summary>
        /// <param name="zaehlerDaten"></param>
        /// <returns>true, wenn der Datensatz angelegt werden konnte</returns>
        public async Task<bool> SetStatistikZaehlerAsync(Zaehler zaehlerDaten)
        {
            string url = ApiUrl + $"SetStatistikZaehler/";
            // A FirmenId of 0 counts as unset and is filled from the login data by parsing
            // FirmenNummer, e.g. "1234" gives 1234. This changes the caller's object, and
            // long.Parse throws if FirmenNummer is not numeric.
            if (zaehlerDaten.FirmenId == 0) zaehlerDaten.FirmenId = long.Parse(_loginDaten.FirmenNummer);
            using var client = InnerGetHttpClient(url);
            // No Authorization header is added in this method before the POST.
            HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(zaehlerDaten), System.Text.Encoding.UTF8, "application/json")).ConfigureAwait(false);
            if (!result.IsSuccessStatusCode)
            {
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            return result.IsSuccessStatusCode;
        }


        /// <summary>
        /// Zählerdatenanzahl für eine bestimmte Firmennr. liefern
        /// </summary>
        /// <param name="firmaId"></param>
        /// <param name="zaehlerThemenId"></param>
        /// <returns></returns>
        public async Task<int> GetZaehlerDatenGesamtFuerFirmaThemaAsync(int? firmaId = null, int? zaehlerThemenId = null)
        {
            // The two counts are awaited one after the other, imports first. Each returns 0 on
            // failure, so a failed call adds nothing to the sum. The int? arguments widen to long?
            // implicitly.
            return await GetZaehlerAnzahlImporteAsync(firmenId: firmaId, zaehlerThemenId: zaehlerThemenId)
                + await GetZaehlerAnzahlBelegeAsync(firmenId: firmaId, zaehlerThemenId: zaehlerThemenId);
        }

        /// <summary>
        /// Zählerdatenanzahl aller nicht abgerechneten Zählerstände für eine bestimmte Firmennr. liefern
        /// </summary>
        /// <param name="firmaId"></param>
        /// <param name="zaehlerThemenId"></param>
        /// <returns></returns>
        public int GetZaehlerDatenNichtAbgerechnetFuerFirmaThemaAsync(int? firmaId = null, int? zaehlerThemenId = null)
        {
            // Blocks the caller twice: the first .Result finishes before the second request
            // starts. Passing abgerechnet false adds "&abgerechnet=False" to both URLs, because a
            // bool formats as "False".
            return GetZaehlerAnzahlImporteAsync(firmenId: firmaId, zaehlerThemenId: zaehlerThemenId, abgerechnet: false).Result
                + GetZaehlerAnzahlBelegeAsync(firmenId: firmaId, zaehlerThemenId: zaehlerThemenId, abgerechnet: false).Result;
        }

        /// <summary>
        /// Zählerdatenanzahl für eine bestimmte Firmennr. liefern
        /// </summary>
        /// <param name="firmaId"></param>
        /// <param name="thema"></param>
        /// <returns></returns>
        public int GetZaehlerDatenGesamtFuerFirmaUndThemaAsync(int firmaId, ModelsCS.GlobalRalvitixApi.Enumerations.LizenzServerZaehlThema thema)
        {
            // The enum's underlying number is used as the counter theme id for both counts.
            return GetZaehlerAnzahlImporteAsync(firmenId: firmaId, zaehlerThemenId: (int)thema).Result
                + GetZaehlerAnzahlBelegeAsync(firmenId: firmaId, zaehlerThemenId: (int)thema).Result;
        }

        /// <summary>
        /// Zählerdatenanzahl aller Zählerstände die noch nicht abgerechnet sind
        /// </summary>
        /// <returns></returns>
        public int GetZaehlerAnzahlImporteNichtAbgerechnetAsync()
        {
            // Counts only Importe that are not yet settled; Belege are not included here.
            return GetZaehlerAnzahlImporteAsync(abgerechnet: false).Result;
        }

        /// <summary>
        /// Zählerdatenanzahl für ein bestimmtes Jahr liefern
        /// </summary>
        /// <param name="jahr"></param>
        /// <param name="monat"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public int GetImportZaehlerAsync(int jahr, int? monat = null, int? tag = null)
        {
            // Passes the date parts by position as jahr, monat and tag, without firm or theme
            // filters.
            return GetZaehlerAnzahlImporteAsync(jahr, monat, tag).Result;
        }

        /// <summary>
        /// Returns the Importe count plus the Belege count for the same year, month and day filter,
        /// blocking on each in turn.
        /// </summary>
        public int GetImportZaehlerAlleImporteAsync(int jahr, int? monat = null, int? tag = null)
        {
            return GetZaehlerAnzahlImporteAsync(jahr, monat, tag).Result + GetZaehlerAnzahlBelegeAsync(jahr, monat, tag).Result;
        }

        /// <summary>
        /// Zählerthemen-Ids der Firmenzuordnungen liefern
        /// </summary>
        /// <param name="firmenId"></param>
        /// <returns>Zählerthemen-Ids</returns>
        public async Task<List<long>> GetZaehlerThemenFirmenIdsAsync(int? firmenId = null)
        {
            // The firm filter is appended only when given, e.g. 7 gives
            // "GetZaehlerThemenFirmen?firmenId=7".
            string url = ApiUrl + $"GetZaehlerThemenFirmen" + (firmenId == null ? "" : $"?firmenId={firmenId}");
            List<long> ret = new List<long>();

            using var client = InnerGetHttpClient(url);
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
            // This request has no RequestUri, so SendAsync uses the client's BaseAddress as the
            // target.
            using var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage result = await client.SendAsync(request).ConfigureAwait(false);
            if (result.IsSuccessStatusCode)
            {
                string content = result.Content.ReadAsStringAsync().Result;
                // Each item is a firm-to-theme assignment; only its theme id is kept.
                IEnumerable<ZaehlerThemen_Firma> parsedItems = JsonConvert.DeserializeObject<List<ZaehlerThemen_Firma>>(content);
                // The ids are copied in reply order, and duplicate ids stay in the list.
                foreach (var item in parsedItems)
                {
                    ret.Add(item.ZaehlerThemenId);
                }

                return ret;
            }
            else
            {
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
                // On failure the list is empty rather than null, so an empty result means either
                // no assignments or an error; only LastError tells the two apart.
                return ret;
            }
        }

        /// <summary>
        /// Anzahl an hochgeladene Importdaten
        /// </summary>
        /// <param name="jahr"></param>
        /// <param name="monat"></param>
        /// <param name="tag"></param>
        /// <param name="firmenId"></param>
        /// <param name="zaehlerThemenId"></param>
        /// <param name="abgerechnet"></param>
        /// <returns>Anzahl</returns>
        public async Task<int> GetZaehlerAnzahlImporteAsync(int? jahr = null, int? monat = null, int? tag = null, long? firmenId = null, long? zaehlerThemenId = null, bool? abgerechnet = null)
        {
            // "?" is added only if at least one filter is set, and every set filter adds
            // "&name=value". For example, firmenId 5 and abgerechnet false give
            // "GetZaehlerAnzahlImporte?&firmenId=5&abgerechnet=False".
            string url = ApiUrl + $"GetZaehlerAnzahlImporte" +
                ((jahr == null && monat == null && tag == null && firmenId == null && zaehlerThemenId == null && abgerechnet == null) ? "" : "?")
                    + $"{(jahr == null ? "" : $"&jahr={jahr}")}"
                    + $"{(monat == null ? "" : $"&monat={monat}")}"
                    + $"{(tag == null ? "" : $"&tag={tag}")}"
                    + $"{(firmenId == null ? "" : $"&firmenId={firmenId}")}"
                    + $"{(zaehlerThemenId == null ? "" : $"&zaehlerThemenId={zaehlerThemenId}")}"
                    + $"{(abgerechnet == null ? "" : $"&abgerechnet={abgerechnet}")}";

            using var client = InnerGetHttpClient(url);
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
            // As in GetZaehlerThemenFirmenIdsAsync, the request has no RequestUri and is resolved
            // against the client's BaseAddress.
            using var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage result = await client.SendAsync(request).ConfigureAwait(false);
            if (result.IsSuccessStatusCode)
            {
                var answerBody = result.Content.ReadAsStringAsync().Result;
                // The body is read as a bare integer such as "17"; Int32.Parse throws
                // FormatException for any other text.
                return Int32.Parse(answerBody);

            }
            else
            {
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            // Failure returns 0, which callers cannot tell from a real zero count except through
            // LastError.
            return 0;
        }

        /// <summary>
        /// Anzahl an hochgeladene Belegdaten
        /// </summary>
        /// <param name="jahr"></param>
        /// <param name="monat"></param>
        /// <param name="tag"></param>
        /// <param name="firmenId"></param>
        /// <param name="zaehlerThemenId"></param>
        /// <param name="abgerechnet"></param>
        /// <returns>Anzahl</returns>
        public async Task<int> GetZaehlerAnzahlBelegeAsync(int? jahr = null, int? monat = null, int? tag = null, long? firmenId = null, long? zaehlerThemenId = null, bool? abgerechnet = null)
        {
            // The URL is built exactly as in GetZaehlerAnzahlImporteAsync; only the endpoint name
            // differs.
            string url = ApiUrl + $"GetZaehlerAnzahlBelege" +
                ((jahr == null && monat == null && tag == null && firmenId == null && zaehlerThemenId == null && abgerechnet == null) ? "" : "?")
                    + $"{(jahr == null ? "" : $"&jahr={jahr}")}"
                    + $"{(monat == null ? "" : $"&monat={monat}")}"
                    + $"{(tag == null ? "" : $"&tag={tag}")}"
                    + $"{(firmenId == null ? "" : $"&firmenId={firmenId}")}"
                    + $"{(zaehlerThemenId == null ? "" : $"&zaehlerThemenId={zaehlerThemenId}")}"
                    + $"{(abgerechnet == null ? "" : $"&abgerechnet={abgerechnet}")}";

            using var client = InnerGetHttpClient(url);
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
            using var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage result = await client.SendAsync(request).ConfigureAwait(false);
            if (result.IsSuccessStatusCode)
            {
                var answerBody = result.Content.ReadAsStringAsync().Result;
                // Same bare-integer parsing as the Importe count, so a non-numeric reply throws
                // here too.
                return Int32.Parse(answerBody);

            }
            else
            {
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            // 0 on failure, with the details in LastError.
            return 0;
        }

        /// <summary>
        /// Anzahl Zähler pro Thema anzeigen
        /// </summary>
        /// <param name="firmenId"></param>
        /// <returns></returns>
        public async Task<List<ParserAbrechnungsDaten>> GetParserZaehlerKostenUebersichtenAsync(long firmenId)
        {
            // The firm id becomes the last path segment, e.g. 42 gives
            // ".../GetParserZaehlerKostenUebersichten/42".
            string url = $"{ApiUrl}GetParserZaehlerKostenUebersichten/{firmenId}";

            using var client = InnerGetHttpClient(url);
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            // The using block disposes the response once either branch has returned.
            using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
            {
                List<ParserAbrechnungsDaten> daten;

                if (result.IsSuccessStatusCode)
                {
                    var content = result.Content.ReadAsStringAsync().Result;
                    // The deserialized list is returned as is; a JSON null body gives null as
                    // well.
                    daten = JsonConvert.DeserializeObject<List<ParserAbrechnungsDaten>>(content);
                    return daten;

                }
                else
                {
                    // The error path is the same as in the other list queries.
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                    return null;
                }

            }
        }

        /// <summary>
        /// Zählerthema abfragen
        /// </summary>
        /// <param name="id"></param>
        /// <param name="firmenId"></param>
        /// <returns>Zählerthemendaten</returns>
        public async Task<List<ZaehlerThema>?> GetZaehlerThemen(long? id = null, long? firmenId = null)
        {
            // id and firmenId become query parameters only when set; the finished Uri is turned
            // back into a string for the client.
            Uri uri = new Uri(ApiUrl + $"GetZaehlerThemen");
            if (id != null) uri = AddQuery(uri, "id", id);
            if (firmenId != null) uri = AddQuery(uri, "firmenId", firmenId);
            string url = uri.ToString();

            using var client = InnerGetHttpClient(url);
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", this.ApiTokenReturn.Token);
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            // The response is disposed when the block ends.
            using (HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false))
            {
                if (result.IsSuccessStatusCode)
                {
                    var content = result.Content.ReadAsStringAsync().Result;
                    // Returns the matching themes, or null in the failure branch below.
                    return JsonConvert.DeserializeObject<List<ZaehlerThema>>(content);
                }
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                    return null;
                }
            }

        }

        /// <summary>
        /// Gesamtanzahl der Importe für einen Kunden liefern
        /// </summary>
        /// <param name="firmenNummer"></param>
        /// <param name="kundenNummer"></param>
        /// <returns>Anzahl</returns>
        public async Task<int> GetImportGesamtZaehlerFuerKundeAsync(string firmenNummer, string kundenNummer)
        {
            // Both numbers are appended as path segments without changes, e.g. "10" and "200" give
            // ".../GetImportGesamtZaehlerFuerKunde/10/200".
            string url = ApiUrl + $"GetImportGesamtZaehlerFuerKunde/" + firmenNummer + "/" + kundenNummer;

            using var client = InnerGetHttpClient(url);
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
            using var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage result = await client.SendAsync(request).ConfigureAwait(false);
            if (result.IsSuccessStatusCode)
            {
                var anwserContent = result.Content.ReadAsStringAsync().Result;
                // The reply must be a bare integer; anything else makes Int32.Parse throw.
                return Int32.Parse(anwserContent);
            }
            else
            {
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            // 0 on failure, with the reply stored in LastError.
            return 0;
        }

        /// <summary>
        /// createOrUpdate Zaehler Themen
        /// </summary>
        /// <param name="ZaehlerThemen"></param>
        /// <returns></returns>
        public async Task<bool> CreateOrUpdateZaehlerThemen(ZaehlerThema ZaehlerThemen)
        {
            string url = ApiUrl + $"CreateOrUpdateZaehlerThemen";

            using var client = InnerGetHttpClient(url);
            // Unlike the GET methods, this request carries its own URL and method, so SendAsync
            // does not depend on a BaseAddress.
            using var request = new HttpRequestMessage(new HttpMethod("POST"), url);

            // Setting the default header after creating the request still works, because
            // HttpClient merges its default headers into the request when it is sent.
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // The theme is sent as a UTF-8 JSON body; the server decides whether it creates or
            // updates the theme.
            request.Content = new StringContent(JsonConvert.SerializeObject(ZaehlerThemen), System.Text.Encoding.UTF8, "application/json");

            var response = await client.SendAsync(request).ConfigureAwait(false);

            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            // true only for a success status; on failure LastError has been filled first.
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Zählerthema löschen
        /// </summary>
        /// <param name="id">Id des Zählerthemas</param>
        /// <returns>true, wenn das Löschen erfolgreich war</returns>
        public async Task<bool> DeleteZaehlerThemen(long id)
        {
            // The theme id is a path segment, e.g. 5 gives ".../DeleteZaehlerThemen/5".
            string url = ApiUrl + $"DeleteZaehlerThemen/{id}";

            // This method creates a plain HttpClient instead of calling InnerGetHttpClient, so no
            // setup from that helper applies here.
            using var httpClient = new HttpClient();
            using var request = new HttpRequestMessage(new HttpMethod("DELETE"), url);

            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

            // TryAddWithoutValidation adds the Accept value as raw text.
            request.Headers.TryAddWithoutValidation("accept", "*/*");

            var response = await httpClient.SendAsync(request).ConfigureAwait(false);

            // Only the success flag is returned; LastError is not updated when this fails.
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Zählerthemen-Firma abfragen
        /// </summary>
        /// <param name="id"></param>
        /// <param name="zaehlerThemenId"></param>
        /// <param name="firmenId"></param>
        /// <returns></returns>
        public async Task<List<ZaehlerThemen_Firma>?> GetZaehlerThemenFirmen(long? id = null, long? zaehlerThemenId = null, long? firmenId = null)
        {
            // Interpolating turns a null id into an empty string, so all three names are always
            // passed to AddQuery, unlike GetZaehlerThemen, which skips unset values.
            Uri uri = new Uri(ApiUrl + $"GetZaehlerThemenFirmen");
            uri = AddQuery(uri, "id", $"{id}");
            uri = AddQuery(uri, "zaehlerThemenId", $"{zaehlerThemenId}");
            uri = AddQuery(uri, "firmenId", $"{firmenId}");

            string url = uri.ToString();

            using var client = InnerGetHttpClient(url);
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
            using var request = new HttpRequestMessage();
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            // The GET goes straight to the built URL with the client's default headers.
            HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
            if (result.IsSuccessStatusCode)
            {
                string content = result.Content.ReadAsStringAsync().Result;
                // Returns the assignments as sent by the server.
                return JsonConvert.DeserializeObject<List<ZaehlerThemen_Firma>>(content);
            }
            else
            {
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            // Reached only after a failure, once LastError has been filled.
            return null;
        }

        /// <summary>
        /// createOrUpdate Zaehler Themen Firmen
        /// </summary>
        /// <param name="zaehlerThemen_Firmen"></param>
        /// <returns></returns>
        public async Task<bool> CreateOrUpdateZaehlerThemenFirmen(ZaehlerThemen_Firma zaehlerThemen_Firmen)
        {
            string url = ApiUrl + $"CreateOrUpdateZaehlerThemenFirmen";

            // A plain HttpClient, as in the delete methods, not one from InnerGetHttpClient.
            using var httpClient = new HttpClient();
            using var request = new HttpRequestMessage(new HttpMethod("POST"), url);

            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

            request.Headers.TryAddWithoutValidation("accept", "*/*");

            // StringContent with an encoding sets the content type "application/json;
            // charset=utf-8".
            request.Content = new StringContent(JsonConvert.SerializeObject(zaehlerThemen_Firmen), System.Text.Encoding.UTF8, "application/json");
#pragma warning disable CS8602 // Dereferenzierung eines möglichen Nullverweises.
            request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
#pragma warning restore CS8602 // Dereferenzierung eines möglichen Nullverweises.

            var response = await httpClient.SendAsync(request).ConfigureAwait(false);

            // Only the success flag is returned; LastError is left unchanged on failure.
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Zählerthemen-Firma löschen
        /// </summary>
        /// <param name="id">Id des Zählerthemen-Firma-Datensatzes</param>
        /// <returns>true, wenn das Löschen erfolgreich war</returns>
        public async Task<bool> DeleteZaehlerThemenFirmen(long id)
        {
            // The assignment's id is a path segment, e.g. 9 gives
            // ".../DeleteZaehlerThemenFirmen/9".
            string url = ApiUrl + $"DeleteZaehlerThemenFirmen/{id}";

            // The same plain-client and Bearer-token setup as DeleteZaehlerThemen.
            using var httpClient = new HttpClient();
            using var request = new HttpRequestMessage(new HttpMethod("DELETE"), url);

            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

            request.Headers.TryAddWithoutValidation("accept", "*/*");

            var response = await httpClient.SendAsync(request).ConfigureAwait(false);

            // Success flag only; failures are not recorded in LastError.
            return response.IsSuccessStatusCode;
        }
    }
}
