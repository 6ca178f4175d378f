using Ralvitix.ModelsCS.GlobalRalvitixApi;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;


namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Client for the account endpoints. Every method reports failure the same way: the response
    /// body goes into LastError.Message, the HTTP status into LastError.StatusCode, and a marker
    /// value is returned. That marker is null for lists and objects, 0 for new IDs and false for
    /// operations.
    /// </summary>
    public class Konten : ApiBasis
    {

        public Konten(LoginDaten loginDaten) : base(loginDaten)
        {

        }

        /// <summary>
        /// Liefert eine Liste aller verfügbaren Kontenrahmen, insb. für einen Auswahldialog
        /// </summary>
        /// <returns>Die Liste aller Kontenrahmen oder null, wenn ein Fehler auftrat</returns>
        public async Task<List<ModelsCS.GlobalRalvitixApi.Kontenrahmen>> GetAlleKontenrahmenAsync()
        {
            // On a non-success status the body is stored as the error message and null is
            // returned. A null result therefore means failure, never "no charts of accounts";
            // check LastError for the reason.
            var response = await GenerischerHttpRequest(ApiUrl + "GetAlleKontenrahmen", "GET").ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
                return ParseResponseAs<List<ModelsCS.GlobalRalvitixApi.Kontenrahmen>>(response);
            LastError.Message = response.Content.ReadAsStringAsync().Result;
            LastError.StatusCode = (int)response.StatusCode;
            return null;
        }

        /// <summary>
        /// Liefert die Liste aller Konten, wobei für jedes Konto das SKR mitgeliefert wird. Dadurch kann schon aus der Konten- und SKR-ID erkannt werden, ob das Konto schon dem Mandanten zugewiesen ist, dann sind die jeweiligen Werte > 0
        /// </summary>
        /// <returns></returns>
        public async Task<List<KontenApiReturn>> GetAlleKontenAsync()
        {
            // Null here means the request failed. An empty list is a successful answer with no
            // accounts, so callers must tell the two apart before testing the IDs for > 0.
            var response = await GenerischerHttpRequest(ApiUrl + "GetAlleKonten", "GET").ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
                return ParseResponseAs<List<KontenApiReturn>>(response);
            LastError.Message = response.Content.ReadAsStringAsync().Result;
            LastError.StatusCode = (int)response.StatusCode;
            return null;
        }

        /// <summary>
        /// Liefert die Liste aller Konten im Zusammenhang mit der KontenArt (=Bilanz, =Aufwand, etc)
        /// </summary>
        /// <returns>Die Liste aller Konten aller Kontenrahmen im Zusammenhang mit der KontenArt</returns>
        public async Task<List<KontoArt>> AsyncGetAlleKontenArten()
        {
            // ApiUrl must already end in a path separator, because endpoint names are appended to
            // it directly. The trailing slash after the endpoint name is part of the requested
            // path.
            var requestUrl = ApiUrl + "GetAlleKontenArten/";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                // The header is set on this client instance only, so it has to be in place before
                // GetAsync. ApiTokenReturn must be non-null, otherwise a NullReferenceException is
                // thrown before any request is sent.
                client.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var result = await client.GetAsync(requestUrl).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        // Newtonsoft returns null for a body of "null". Such a success would then
                        // look like a failure, except that LastError stays untouched.
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<List<KontoArt>>(result.Content
                            .ReadAsStringAsync().Result);
                    }

                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)result.StatusCode;
                }
            }

            // Reached only on a non-success status. By this point the using blocks have disposed
            // both the response and the client.
            return null;
        }
        /// <summary>
        /// Liefert die Liste der Konten zu dem angegebenen SKR
        /// </summary>
        /// <param name="kontenrahmenId">Die KontenrahmenID, für die man die Konten abfragen will</param>
        /// <returns>Die Liste der Konten des angegebenen KontenRahmens. Die Liste kann leer sein, wenn keine Konten vorhanden sind.</returns>
        public async Task<List<KontenApiReturn>> AsyncGetKontenZuKontenrahmen(long kontenrahmenId)
        {
            // The ID is a path segment, so kontenrahmenId 12 requests
            // "GetKontenZuKontenrahmen/12".
            var requestUrl = ApiUrl + $"GetKontenZuKontenrahmen/{kontenrahmenId}";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var result = await client.GetAsync(requestUrl).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        // An empty JSON array yields an empty list, meaning no accounts. Only the
                        // failure branch yields null.
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<List<KontenApiReturn>>(result.Content.ReadAsStringAsync().Result);
                    }
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)result.StatusCode;
                }
            }
            return null;
        }
        /// <summary>
        /// Liefert eine Liste aller Konten zu einem bestimmten Kontenrahmen, ohne die Hierarchiebeziehungen ("ChildrenList")
        /// </summary>
        /// <param name="kontenrahmenId">Die ID des Kontenrahmens, zu dem man alle Konten abfragen will</param>
        /// <returns>Die Liste der Konten, oder null, wenn im Fehlerfall</returns>
        public async Task<List<KontoDatenbank>> GetKontenZuKontenrahmenFlachAsync(long kontenrahmenId)
        {
            // new Uri requires an absolute address and throws UriFormatException if ApiUrl is not
            // one. The string-based methods defer that check to the HTTP client.
            var requestUrl = new Uri(ApiUrl + $"GetKontenZuKontenrahmenFlach/{kontenrahmenId}");
            var response = await GenerischerHttpRequest(requestUrl, "GET").ConfigureAwait(false);
            // Failure is handled first with an early null return, so the parse below runs only on
            // a success status.
            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
                return null;
            }
            return ParseResponseAs<List<KontoDatenbank>>(response);
        }
        /// <summary>
        /// Holt alle Kontenfilter von der API inkl. Ihrem Wert, der zur Abfrage von 'verwandten' Konten (gleicher Wert) hergenommen werden soll
        /// </summary>
        /// <returns>Die Liste aller Kontenfilter von der API</returns>
        public async Task<List<KontoFilter>> AsyncGetAlleKontenFilter()
        {
            var requestUrl = ApiUrl + "GetAlleKontenFilter/";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var result = await client.GetAsync(requestUrl).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<List<KontoFilter>>(result.Content.ReadAsStringAsync().Result);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Liefert eine Liste von KontenApiReturn-Konten zurück gemäß des abgefragten SKRs, der zu Abfragenden KontoArt sowie des KontenFilters. Hinweis: SKR-ID und KontenFilter-ID sind optional. Wenn =0, dann wird nicht eingeschränkt.
        /// </summary>
        /// <param name="skrId"></param>
        /// <param name="kontenartId"></param>
        /// <returns>Die Liste der gefilterten Konten. Kann leer sein, wenn keine Konten gefunden wurden</returns>
        public async Task<List<KontenApiReturn>> AsyncGetKontenListeMitFilter(long skrId, long kontenartId = 0, long kontenFilterId = 0)
        {
            // All three IDs are always placed in the path, in this order, with 0 meaning "no
            // restriction". For example, skrId 3 with filter 5 and no account type gives
            // "GetKontenListeMitFilter/3/0/5". skrId has no default, so 0 must be passed
            // explicitly to drop the SKR restriction.
            var requestUrl = ApiUrl + $"GetKontenListeMitFilter/{skrId}/{kontenartId}/{kontenFilterId}";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var result = await client.GetAsync(requestUrl).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<List<KontenApiReturn>>(result.Content.ReadAsStringAsync().Result);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (int)result.StatusCode;
                    }

                }

            }
            return null;
        }
        /// <summary>
        /// Schreibt die übergebene Liste an zugewiesenen Konten in die Datenbank, d.h. alte Zuweisungen werden überschrieben
        /// </summary>
        /// <param name="updateListe">Die Liste der geforderten Konten. Alle Konten, die schon zugewiesen sind, aber jetzt einem Anwender fehlen, werden entfernt, d.h. nicht einfach in einer bestehenden Zuweisung löschen!</param>
        /// <returns>True bei Erfolg, sonst false. Wenn false, liegt ein Fehler vor, if(ApiBasis.LastError.Message == true) stattdessen prüfen</returns>
        [Obsolete("Die dahinterliegende API-Funktion wurde entfernt, AddKontoZuweisung stattdessen nutzen")]
        public async Task<bool> AsyncSetKontenFuerFirmaAsync(List<KontenApiReturn> updateListe)
        {
            var requestUrl = ApiUrl + "SetKontenFuerFirma/";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                // The whole list is sent as a single UTF-8 JSON array. A null updateListe
                // serialises as the literal "null".
                var result = await client.PostAsync(requestUrl, new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(updateListe), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)result.StatusCode;
                }
                // LastError is written only when this is false; a true result leaves the previous
                // contents in place.
                return result.IsSuccessStatusCode;
            }
        }
        /// <summary>
        /// Legt ein neues, bisher nicht in der Datenbank vorhandenes Konto an. Es wird bei dieser Funktion davon ausgegangen, dass das Konto für den Mandanten sichtbar sein soll und daher zugewiesen wird
        /// </summary>
        /// <param name="konto">Die Daten des gewünschen Kontos</param>
        /// <returns>Die ID des neu entstandenen Kontos oder 0 im Fehlerfall</returns>
        public async Task<long> AsyncSetNeuesKonto(KontenNeuAnlegen konto)
        {
            // Returns 0 on failure, so callers treat 0 as "not created" and read LastError for the
            // reason.
            var requestUrl = ApiUrl + "SetNeuesKonto/";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var result = await client.PostAsync(requestUrl, new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(konto), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<long>(result.Content.ReadAsStringAsync().Result);
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)result.StatusCode;
            }
            return 0;
        }
        /// <summary>
        /// Liefert das Konto mit der angegebenen ID zurück
        /// </summary>
        /// <param name="kontoId">Die Konto-ID (nicht KontenDetails-ID und trotzdem "kontoId")</param>
        /// <returns>Das gewünschte Konto oder NULL, wenn das Konto nicht gefunden, wenn Zugriff gesperrt oder im Fehlerfall</returns>
        public async Task<KontenApiReturn> AsyncGetKontoById(long kontoId)
        {
            var requestUrl = ApiUrl + $"GetKontoById/{kontoId}";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var result = await client.GetAsync(requestUrl).ConfigureAwait(false))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<KontenApiReturn>(result.Content.ReadAsStringAsync().Result);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (int)result.StatusCode;
                    }

                }

            }
            return null;
        }
        /// <summary>
        /// Aktualisiert ein bestehendes Konto in der Datenbank
        /// </summary>
        /// <param name="konto">Das neuen Kontodaten enthaltende Konto</param>
        /// <returns>True bei Erfolg sonst False (dann Meldung in Apibasis.LastError.Message beachten</returns>
        public async Task<bool> AsyncUpdateKonto(KontoDatenbank konto)
        {
            // The URL carries no ID, so the account to update is identified only by the data
            // inside konto.
            var requestUrl = ApiUrl + "UpdateKonto";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                HttpResponseMessage result = await client.PostAsync(requestUrl, new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(konto), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)result.StatusCode;
                }
                return result.IsSuccessStatusCode;
            }
        }
        /// <summary>
        /// Löscht ein Konto in einem Kontenrahmen.
        /// </summary>
        /// <param name="kontoId">Die ID des zu löschenden Kontos</param>
        /// <param name="auchUnterkonten">Das Flag, ob alle darunterliegenden Konten (die Kinder mit ContenrahmenElternId == KontoId entfernt werden sollen. Das erfolgt rekursiv.</param>
        /// <returns>True bei Erfolg, sonst False. Das Ergebnis kann auch false zurückliefern, obwohl die Operation funktioniert hat. Einfach LastError.Message prüfen, wenn gefüllt im Fehlerfall</returns>
        public async Task<bool> AsyncRemoveKonto(long kontoId, bool auchUnterkonten = false)
        {
            // Unlike the older methods, the parameters travel as a query string rather than path
            // segments. Uri is immutable, so each AddQuery result must be reassigned or the
            // parameter is lost.
            var requestUrl = new Uri(ApiUrl + "RemoveKonto");
            requestUrl = AddQuery(requestUrl, "kontoId", kontoId);
            requestUrl = AddQuery(requestUrl, "auchUnterkonten", auchUnterkonten);
            var response = await GenerischerHttpRequest(requestUrl, "DELETE").ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
            }
            return response.IsSuccessStatusCode;
        }

        #region Konti penubergreifend Zugriff/Zugriffsentzug - neue Funktion
        /// <summary>
        /// Fügt anhand der Stati innerhalb der Zuweisung einem bestimmten Mandenten/einer bestimmten Filiale die Konten der Stammdaten hinzu oder entfent sie (Status 0)
        /// </summary>
        /// <param name="zuweisung">Die Zugriffsdaten</param>
        /// <returns>True bei Erfolg. Alternativ auf LastError prüfen</returns>
        public async Task<bool> AddKontoZuweisungAsync(KontenZuweisung zuweisung)
        {
            // One endpoint both adds and removes access, depending on the status values inside
            // zuweisung. A false result can therefore come from either kind of change.
            var requestUrl = new Uri(ApiUrl + "AddKontoZuweisung");
            var response = await GenerischerHttpRequest(requestUrl, "POST", zuweisung).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
            }
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Posts the changed assignment as the request body. Returns true only on a success status;
        /// otherwise the details are in LastError.
        /// </summary>
        public async Task<bool> UpdateKontoZuweisungAsync(KontenZuweisung zuweisung)
        {
            var requestUrl = new Uri(ApiUrl + "UpdateKontoZuweisung");
            var response = await GenerischerHttpRequest(requestUrl, "POST", zuweisung).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
            }
            return response.IsSuccessStatusCode;
        }
        /// <summary>
        /// Liefert alle für die Stammdaten und bestimmten Firmen gematchte Konten. Ist firmenId = null, werden alle zum Kunden gehörenden Firmen selektiert.
        /// </summary>
        /// <param name="firmenId">Die Firma, für die die Konten angezeigt werden sollen, kann null sein (d.h. alle)</param>
        /// <param name="firmenKundenId">Die Firmenkunden-ID</param>
        /// <returns></returns>
        public async Task<List<KontenZuweisung>> GetKontoZuweisungenAsync(long? firmenId, long firmenKundenId)
        {
            // When firmenId is null it is left out of the query entirely, which selects all firms
            // of the customer. firmenKundenId is always sent.
            var requestUrl = new Uri(ApiUrl + "GetKontoZuweisungen");
            if (firmenId != null)
                requestUrl = AddQuery(requestUrl, "firmenId", firmenId);
            requestUrl = AddQuery(requestUrl, "firmenKundenId", firmenKundenId);
            var response = await GenerischerHttpRequest(requestUrl, "GET").ConfigureAwait(false);

            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
                return null;
            }
            return ParseResponseAs<List<KontenZuweisung>>(response);
        }

        /// <summary>
        /// Löscht eine Kontozuweisung in der DB
        /// </summary>
        /// <param name="zuweisungsId"></param>
        /// <returns></returns>
        public async Task<bool> DeleteKontoZuweisungAsync(long zuweisungsId)
        {
            // The ID is sent as the query parameter "zuweisungsId", not as a path segment.
            var requestUrl = new Uri(ApiUrl + "DeleteKontoZuweisung");
            requestUrl = AddQuery(requestUrl, "zuweisungsId", zuweisungsId);
            var response = await GenerischerHttpRequest(requestUrl, "DELETE").ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
            }
            return response.IsSuccessStatusCode;
        }
        #endregion
        #region KontenEigenschaften
        /// <summary>
        /// Erstellt eine neue KontenEigenschaft in der Datenbank
        /// </summary>
        /// <param name="eigenschaft">Die neue Eigenschaft</param>
        /// <returns>Die ID der neuen Eigenschaft bei Erfolg, NULL im Fehlerfall</returns>
        public async Task<long?> CreateKontenEigenschaftAsync(KontenEigenschaft eigenschaft)
        {
            // Returns long? so that null can mark failure while 0 stays a possible ID.
            // AsyncSetNeuesKonto instead uses 0 as its failure value.
            var requestUrl = new Uri(ApiUrl + "CreateKontenEigenschaft");
            var response = await GenerischerHttpRequest(requestUrl, "POST", eigenschaft).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
                return null;
            }
            // The parsed long converts implicitly to long?, so a success always yields a non-null
            // value.
            return ParseResponseAs<long>(response);
        }
        /// <summary>
        /// Liefert eine Liste aller verfügbaren KontenEigenschaften zurück
        /// </summary>
        /// <returns>Die Liste aller KontenEigenschaften oder null im Fehlerfall (dann auch LastError prüfen)</returns>
        public async Task<List<KontenEigenschaft>> GetAlleKontenEigenschaftenAsync()
        {
            var requestUrl = new Uri(ApiUrl + "GetAlleKontenEigenschaften");
            var response = await GenerischerHttpRequest(requestUrl, "GET").ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
                return null;
            }
            return ParseResponseAs<List<KontenEigenschaft>>(response);
        }

        /// <summary>
        /// Liefert die KontenEigenschaft mit der angegebenen ID
        /// </summary>
        /// <param name="eigenschaftId">Die gewünschte ID</param>
        /// <returns>Die KontenEigenschaft-Objekt mit der angegebenen Id oder null, wenn es nicht gefunden wurde. Im Fehlerfall zus. LastError prüfen</returns>
        public async Task<KontenEigenschaft> GetKontenEigenschaftByIdAsync(long eigenschaftId)
        {
            // Null is returned both for a non-success status and for a "null" body. Only LastError
            // shows which of the two happened.
            var requestUrl = new Uri(ApiUrl + "GetKontenEigenschaftById");
            requestUrl = AddQuery(requestUrl, "eigenschaftId", eigenschaftId);
            var response = await GenerischerHttpRequest(requestUrl, "GET").ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
                return null;
            }
            return ParseResponseAs<KontenEigenschaft>(response);
        }
        /// <summary>
        /// Aktualisiert eine vorhandene Eigenschaft in der Datenbank
        /// </summary>
        /// <param name="eigenschaft">Die geänderten Eigenschaft</param>
        /// <returns>True bei erfolgreichem Speichern, sonst False (dann Fehlerdetails in LastError ablegen</returns>
        public async Task<bool> UpdateKontenEigenschaftAsync(KontenEigenschaft eigenschaft)
        {
            var requestUrl = new Uri(ApiUrl + "UpdateKontenEigenschaft");
            var response = await GenerischerHttpRequest(requestUrl, "POST", eigenschaft).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
            }
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Löscht eine vorhandene KontenEigenschaft aus der DB. Der Eigenschaft wird auch automatisch bei allen KontenZuweisungen abgezogen.
        /// </summary>
        /// <param name="eigenschaftId">Die zu löschende Eigenschaft</param>
        /// <returns></returns>
        public async Task<bool> DeleteKontenEigenschaftAsync(long eigenschaftId)
        {
            var requestUrl = new Uri(ApiUrl + "DeleteKontenEigenschaft");
            requestUrl = AddQuery(requestUrl, "eigenschaftId", eigenschaftId);
            var response = await GenerischerHttpRequest(requestUrl, "DELETE").ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (int)response.StatusCode;
            }
            return response.IsSuccessStatusCode;
        }
        #endregion
    }
}
