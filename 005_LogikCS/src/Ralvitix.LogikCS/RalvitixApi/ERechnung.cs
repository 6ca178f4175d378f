using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Client for the e-invoice endpoints. Every call reports an HTTP failure the same way: null or
    /// false is returned, and the body and numeric status are left in LastError. Exceptions from
    /// writing files are not caught and reach the caller.
    /// </summary>
    public class ERechnung: ApiBasis 
    {
        public ERechnung(LoginDaten loginDaten) : base(loginDaten)
        {
        }

        /// <summary>
        /// Erstellt eine Zugferd-Rechnung. Gibt die Datei als Byte-Array zurück. 
        /// </summary>
        /// <param name="rechnung">Die Rechnung, die im Zugferd-Format ausgegeben werden soll. </param>
        /// <returns>Das Byte-Array der Datei. null, wenn es ein Problem mit der Anfrage gab. </returns>
        public async Task<byte[]> CreateZugferdRechnung(Rechnung rechnung)
        {
            Uri uri = new Uri(ApiUrl + "CreateZugferdRechnung/");

            // The invoice goes in the POST body, and the response body is the finished file.
            var response = await GenerischerHttpRequest(uri, "POST", rechnung).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                // The bytes are returned exactly as received, with no parsing or checking here.
                return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Erstellt eine Zugferd-Rechnung. Speichert die Datei an dem angegeben Pfad ab. 
        /// </summary>
        /// <param name="rechnung">Die Rechnung, die im Zugferd-Format ausgegeben werden soll. Es müssen die Firmendaten vom Empfänger / Rechnung-Gestellt-an gefüllt sein. </param>
        /// <param name="dateiPfad">Der Speicherort der Datei.</param>
        /// <returns>Ob die Operation erfolgreich war. Wenn true, finden Sie am Speicherort die Datei. Wenn false, finden Sie bei LastError die Fehlermeldung.</returns>
        public async Task<bool> CreateZugferdRechnung(Rechnung rechnung, string dateiPfad)
        {
            // Null means the request already failed and LastError is set, so no file is created.
            byte[] asBytes = await CreateZugferdRechnung(rechnung).ConfigureAwait(false);

            if (asBytes == null)
            {
                return false;
            }
            else
            {
                // WriteAllBytes creates the file or overwrites an existing one. A bad path or a
                // missing folder throws here instead of returning false.
                System.IO.File.WriteAllBytes(dateiPfad, asBytes);
                return true;
            }
        }

        /// <summary>
        /// Erstellt eine X-Rechnung. Gibt die Datei als Byte-Array zurück. 
        /// </summary>
        /// <param name="rechnung">Die Rechnung, die im X-Rechnung-Format ausgegeben werden soll. </param>
        /// <returns>Das Byte-Array der Datei. null, wenn es ein Problem mit der Anfrage gab. </returns>
        public async Task<byte[]> CreateXRechnung(Rechnung rechnung)
        {
            Uri uri = new Uri(ApiUrl + "CreateXRechnung/");

            var response = await GenerischerHttpRequest(uri, "POST", rechnung).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Erstellt eine X-Rechnung. Speichert die Datei an dem angegeben Pfad ab. 
        /// </summary>
        /// <param name="rechnung">Die Rechnung, die im X-Rechnung-Format ausgegeben werden soll. Es müssen die Firmendaten vom Empfänger / Rechnung-Gestellt-an gefüllt sein.</param>
        /// <param name="dateiPfad">Der Speicherort der Datei. </param>
        /// <returns>Ob die Operation erfolgreich war. Wenn true, finden Sie am Speicherort die Datei. Wenn false, finden Sie bei LastError die Fehlermeldung.</returns>
        public async Task<bool> CreateXRechnung(Rechnung rechnung, string dateiPfad)
        {
            byte[] asBytes = await CreateXRechnung(rechnung).ConfigureAwait(false);

            if (asBytes == null)
            {
                return false;
            }
            else
            {
                // As with the Zugferd overload, an existing file is overwritten and I/O errors
                // throw.
                System.IO.File.WriteAllBytes(dateiPfad, asBytes);
                return true;
            }
        }

        /// <summary>
        /// Erstellt eine Zugferd-Rechnung. Verwendet dabei die IT-Daten (Absender) und IT.For-Daten (Empfänger).
        /// </summary>
        /// <param name="firmenId">Der Firmen-ID, an die Rechnung gestellt werden soll.</param>
        /// <param name="rechnung">Die Infos für die Rechnung.</param>
        /// <param name="abrechnungsMonat">Der Abrechnungsmonat (optional). Wenn nicht angegeben, wird der aktuelle Monat verwendet.</param>
        /// <param name="archivieren">Ob die Rechnung im Archiv gespeichert werden soll</param>
        public async Task<byte[]> CreateZugferdRechnungVonItAnFirma(long firmenId, Rechnung rechnung, DateTime? abrechnungsMonat = null, bool archivieren = false)
        {
            Uri uri = new Uri(ApiUrl + "CreateZugferdRechnungVonItAnFirma/");
            // firmenId is always sent. The month and the archive flag are appended only when set.
            uri = AddQuery(uri, "firmenId", firmenId);
            // "o" is the round-trip format yyyy-MM-ddTHH:mm:ss.fffffff. It ends in Z for UTC
            // values, in the offset for local ones, and in nothing for unspecified kind. The full
            // timestamp is sent, not just the month.
            if (abrechnungsMonat != null) uri = AddQuery(uri, "abrechnungsMonat", abrechnungsMonat.Value.ToString("o"));
            // When archivieren is false, the parameter is left out altogether rather than sent as
            // "false".
            if (archivieren) uri = AddQuery(uri, "archivieren", "true");

            var response = await GenerischerHttpRequest(uri, "POST", rechnung).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Erstellt eine Zugferd-Rechnung. Verwendet dabei die IT-Daten (Absender) und IT.For-Daten (Empfänger). Speichert die Datei an dem angegeben Pfad ab. 
        /// </summary>
        /// <param name="firmenId">Der Firmen-ID, an die Rechnung gestellt werden soll.</param>
        /// <param name="rechnung">Die Infos für die Rechnung.</param>
        /// <param name="dateiPfad">Der Speicherort der Datei.</param>
        /// <param name="abrechnungsMonat">Der Abrechnungsmonat (optional). Wenn nicht angegeben, wird der aktuelle Monat verwendet.</param>
        /// <param name="archivieren">Ob die Rechnung im Archiv gespeichert werden soll</param>
        /// <returns>Ob die Operation erfolgreich war. Wenn true, finden Sie am Speicherort die Datei. Wenn false, finden Sie bei LastError die Fehlermeldung.</returns>
        public async Task<bool> CreateZugferdRechnungVonItAnFirma(long firmenId, Rechnung rechnung, string dateiPfad, DateTime? abrechnungsMonat = null, bool archivieren = false)
        {
            // Arguments are forwarded in the same order. The file is written only when bytes came
            // back.
            byte[] asBytes = await CreateZugferdRechnungVonItAnFirma(firmenId, rechnung, abrechnungsMonat, archivieren).ConfigureAwait(false);

            if (asBytes == null)
            {
                return false;
            }
            else
            {
                System.IO.File.WriteAllBytes(dateiPfad, asBytes);
                return true;
            }
        }

        /// <summary>
        /// Gibt alle E-Rechnungen im Archiv für die Firma des angemeldeten Benutzers zurück.
        /// </summary>
        /// <param name="firmenId">Optional: Die ID der Firma. Wenn nicht angegeben, wird die Firma des angemeldeten Benutzers verwendet.</param>
        public async Task<List<RechnungArchivUebersicht>> GetArchivUebersicht(long? firmenId = null)
        {
            Uri uri = new Uri(ApiUrl + "GetArchivUebersicht/");
            if (firmenId != null) uri = AddQuery(uri, "firmenId", firmenId.Value);

            // GET with no body, so any filter travels only in the query string.
            var response = await GenerischerHttpRequest(uri, "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                var json = response.Content.ReadAsStringAsync().Result;
                return JsonConvert.DeserializeObject<List<RechnungArchivUebersicht>>(json);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Gibt eine Rechnung im Archiv zurück
        /// </summary>
        /// <param name="id">Die Id der Rechnung</param>
        /// <returns>Die Rechnung, wenn gefunden. null, wenn nicht gefunden.</returns>
        public async Task<Rechnung> GetArchivRechnung(long id)
        {
            Uri uri = new Uri(ApiUrl + "GetArchivRechnung/");
            uri = AddQuery(uri, "id", id);

            var response = await GenerischerHttpRequest(uri, "GET", null).ConfigureAwait(false);

            // Any non-2xx status yields null, not only a missing invoice. LastError.StatusCode
            // tells these cases apart.
            if (response.IsSuccessStatusCode)
            {
                var json = response.Content.ReadAsStringAsync().Result;
                return JsonConvert.DeserializeObject<Rechnung>(json);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
                return null;
            }
        }

        /// <summary>
        /// Löscht eine Rechnung aus dem Archiv
        /// </summary>
        /// <param name="id">Die Id der Rechnung</param>
        /// <returns>Ob der Löschvorgang geklappt hat.</returns>
        public async Task<bool> DeleteArchivRechnung(long id)
        {
            Uri uri = new Uri(ApiUrl + "DeleteArchivRechnung/");
            uri = AddQuery(uri, "id", id);

            // The id goes in the query string because this DELETE carries no body.
            var response = await GenerischerHttpRequest(uri, "DELETE", null).ConfigureAwait(false);

            // Any 2xx status counts as deleted. The response body is not read.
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
    }
}
