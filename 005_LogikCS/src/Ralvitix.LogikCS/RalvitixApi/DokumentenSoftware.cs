/*
 * Reads the list of available DokumentSoftware entries from the API and assigns one to a company.
 * The assignment goes either to the caller's own company via a bearer-authenticated JSON POST, or
 * to a given company ID through the generic request helper. Every method reports failure the same
 * way: the response body and numeric status code go into LastError, and the caller gets null or
 * false instead of an exception.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class DokumentenSoftware: ApiBasis
    {
        public DokumentenSoftware(LoginDaten loginDaten) : base(loginDaten)
        {
        }

        /// <summary>
        /// Gibt eine Liste aller verfügbaren Dokumentensoftware vom API zurück.
        /// </summary>
        public async Task<List<DokumentSoftware>> GetAlleDokumentenSoftwareAsync()
        {
            string url = ApiUrl + "GetAlleDokumentenSoftware";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                using (HttpRequestMessage request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // No Authorization header is set on this client before the GET, unlike in the
                    // two Set methods.
                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);

                    if (result.IsSuccessStatusCode)
                    {
                        // A success with an empty JSON array yields an empty list, which is
                        // distinct from the null returned on failure.
                        return JsonConvert.DeserializeObject<List<DokumentSoftware>>(result.Content.ReadAsStringAsync().Result);
                    }

                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }

            return null;
        }


        /// <summary>
        /// Setzt die Dokumentensoftware zur Firma.
        /// </summary>
        public async Task<bool> SetDokumentSystemZuFirmaAsync(DokumentSoftware dokumentSystem)
        {
            string url = ApiUrl + "SetDokumentSystemZuFirma";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                // The single DokumentSoftware object is serialized as the UTF-8 JSON body, and the
                // bool result reflects only the HTTP status.
                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(dokumentSystem), Encoding.UTF8, "application/json")).ConfigureAwait(false);

                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }

                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Setzt die Dokumentensoftware zur Firma, von IT-Admin über die ID.
        /// </summary>
        public async Task<bool> SetDokumentSystemZuFirmaAdminAsync(long firmenId, DokumentSoftware dokumentSoftware)
        {
            Uri uri = new Uri(ApiUrl + "SetDokumentSystemZuFirmaAdmin");
            // The company ID travels as the firmenId query parameter, separate from the
            // dokumentSoftware payload handed to GenerischerHttpRequest as the POST body.
            uri = AddQuery(uri, "firmenId", firmenId);

            var response = await GenerischerHttpRequest(uri, "POST", dokumentSoftware).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                // The status is stored as its number, e.g. Forbidden becomes 403, before false is
                // returned.
                LastError.StatusCode = (decimal)response.StatusCode;
                return false;
            }
        }
    }
}
