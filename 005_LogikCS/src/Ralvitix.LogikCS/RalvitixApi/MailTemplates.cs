/*
 * Wraps the mail-template endpoints. It fetches one template by company, name and country ID or by
 * sender and recipient company, lists all templates of a company, lists placeholders, and creates
 * or updates templates and placeholders. The two single-template lookups build query strings with
 * the base AddQuery and send them through GenerischerHttpRequest. The other methods create their
 * own HttpClient through InnerGetHttpClient, set the bearer token from ApiTokenReturn and dispose
 * the client afterwards. Every method copies the body and numeric status of a failed response into
 * the inherited LastError, then returns null for reads and false for writes.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.MailTemplates;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class MailTemplates : ApiBasis
    {
        public MailTemplates(ModelsCS.GlobalRalvitixApi.LoginDaten loginDaten) : base(loginDaten) { }

        /// <summary>
        /// landId falls back to 317 when omitted. All three values, name included, are passed to
        /// AddQuery whatever they hold.
        /// </summary>
        public async Task<ModelsCS.GlobalRalvitixApi.MailTemplates.MailTemplate> GetTemplate(long firmaId, string name, long landId = 317)
        {
            // The endpoint keeps a trailing slash, and the parameters follow as a query string.
            var uri = new Uri(ApiUrl + "GetTemplate/");
            uri = AddQuery(uri, "firmaId", firmaId);
            uri = AddQuery(uri, "name", name);
            uri = AddQuery(uri, "landId", landId);

            // The two-argument call uses the helper's optional third parameter for the body.
            HttpResponseMessage response = await GenerischerHttpRequest(uri, "GET").ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                // A JSON null body yields null, which looks like failure except that LastError is
                // unchanged.
                return JsonConvert.DeserializeObject<ModelsCS.GlobalRalvitixApi.MailTemplates.MailTemplate>(response.Content.ReadAsStringAsync().Result);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return null;
        }

        /// <summary>
        /// Keyed by sender and recipient company instead of by country; no landId is sent.
        /// </summary>
        public async Task<ModelsCS.GlobalRalvitixApi.MailTemplates.MailTemplate> GetTemplateAnFirma(long firmaId, long empfaengerFirmaId, string name)
        {
            var uri = new Uri(ApiUrl + "GetTemplateAnFirma/");
            uri = AddQuery(uri, "firmaId", firmaId);
            uri = AddQuery(uri, "empfaengerFirmaId", empfaengerFirmaId);
            uri = AddQuery(uri, "name", name);
            
            // Sent through the same base helper as GetTemplate, with GET and no body.
            HttpResponseMessage response = await GenerischerHttpRequest(uri, "GET").ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ModelsCS.GlobalRalvitixApi.MailTemplates.MailTemplate>(response.Content.ReadAsStringAsync().Result);
            }
            else
            {
                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return null;
        }

        public async Task<List<ModelsCS.GlobalRalvitixApi.MailTemplates.MailTemplate>> GetAlleTemplatesAsync(long firmaId, long landId = 317)
        {
            // Here both IDs are path segments rather than query parameters, e.g. firmaId 12 with
            // the default landId gives GetAlleTemplates/12/317.
            string url = ApiUrl + $"GetAlleTemplates/{firmaId}/{landId}";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                // Token-Header hinzufügen, falls Authentifizierung nötig
                using (var request = new HttpRequestMessage())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                    // The client's default headers carry the token, and the body is read
                    // synchronously via .Result.
                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<ModelsCS.GlobalRalvitixApi.MailTemplates.MailTemplate>>(result.Content.ReadAsStringAsync().Result);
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

        public async Task<List<ModelsCS.GlobalRalvitixApi.MailTemplates.MailTemplatePlatzhalter>> GetAllePlatzhalterAsync()
        {
            // Takes no filter, so the whole placeholder set is returned.
            string url = ApiUrl + $"GetAllePlatzhalter";

            using (HttpClient client = InnerGetHttpClient(url))
            {
                // Token-Header hinzufügen, falls Authentifizierung nötig
                using (var request = new HttpRequestMessage())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                    HttpResponseMessage result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<ModelsCS.GlobalRalvitixApi.MailTemplates.MailTemplatePlatzhalter>>(result.Content.ReadAsStringAsync().Result);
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
        /// The string is serialized as JSON, so abc is posted as the quoted JSON string "abc" and a
        /// null argument as null.
        /// </summary>
        public async Task<bool> SetPlatzhalterAsync(string platzhalter)
        {
            string url = ApiUrl + $"SetPlatzhalter";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(platzhalter), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                // Hat es geklappt ? Wenn nicht, Infos in der Property  LastError
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Creates a template by posting the whole object as JSON. Changes to an existing template
        /// go through UpdateTemplateAsync to a different endpoint.
        /// </summary>
        public async Task<bool> SetMailTemplateAsync(ModelsCS.GlobalRalvitixApi.MailTemplates.MailTemplate template)
        {
            string url = ApiUrl + $"SetMailTemplate";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(template), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                // Hat es geklappt ? Wenn nicht, Infos in der Property  LastError
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// The same request as SetMailTemplateAsync, sent to the UpdateTemplate endpoint.
        /// </summary>
        public async Task<bool> UpdateTemplateAsync(ModelsCS.GlobalRalvitixApi.MailTemplates.MailTemplate template)
        {
            string url = ApiUrl + $"UpdateTemplate";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(template), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                // Only the status flag is returned; a success body is not read.
                return result.IsSuccessStatusCode;
            }
        }
    }
}
