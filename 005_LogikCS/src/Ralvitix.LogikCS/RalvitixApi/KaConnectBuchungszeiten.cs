/*
 * Fetches booking times and per-user service prices from a remote HTTP API, using ApiUrl,
 * InnerGetHttpClient and LastError from the base class. The asynchronous list call feeds the
 * synchronous dictionary builder, which blocks on its result. When a request fails, the response
 * body and status code go into LastError, and the method returns null or 0 instead of throwing.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class KaConnectBuchungszeiten : ApiBasis
    {
        public KaConnectBuchungszeiten(LoginDaten loginDaten) : base(loginDaten)
        { }

        public async Task<List<ModelsCS.GlobalRalvitixApi.KaConnectBuchungszeiten>> GetAlleBuchungszeitenAsync()
        {
            string Url = ApiUrl + "GetAlleBuchungszeiten";
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage result = await Client.GetAsync(Url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        string Ret = result.Content.ReadAsStringAsync().Result;
                        // Turns the JSON body into a list; a body of the JSON literal null yields
                        // null.
                        return JsonConvert.DeserializeObject<List<ModelsCS.GlobalRalvitixApi.KaConnectBuchungszeiten>>(Ret);
                    }
                    else
                    {
                        // Keeps the error body and the numeric status, such as 404, so the caller
                        // can see why null came back.
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                        return null;
                    }
                }
            }
        }

        public Dictionary<long, string> GetAlleBuchungszeitenKurz(string firstText = "", long firstValue = 0,long firmenId=0)
        {
            List<ModelsCS.GlobalRalvitixApi.KaConnectBuchungszeiten> buchungszeiten;
            // A positive company id keeps every booking time. Otherwise only those with
            // NurFuerFirmen false are kept. The id's value is used only for this check.
            if (firmenId > 0)
            {
                buchungszeiten = GetAlleBuchungszeitenAsync().Result;
            }
            else
            {
                // The null-conditional keeps the result null when the request failed, so it falls
                // through to the empty dictionary below.
                buchungszeiten = GetAlleBuchungszeitenAsync().Result?.Where(x => x.NurFuerFirmen == false).ToList();
            }

            if (buchungszeiten != null && buchungszeiten.Any())
            {
                // Puts an optional entry in front, for example firstText "-" with firstValue 0
                // gives key 0 first. Dictionary.Add throws if firstValue matches an existing Id or
                // if ids repeat.
                if(!string.IsNullOrEmpty(
                    firstText)) buchungszeiten.Insert(0, new ModelsCS.GlobalRalvitixApi.KaConnectBuchungszeiten() { Id = firstValue, Name = firstText });
                Dictionary<long, string> ret = new Dictionary<long, string>();
                buchungszeiten.ToList().ForEach(x=>ret.Add(x.Id, x.Name));
                return ret;
            }
            else
            {
                // Callers never get null. When nothing is returned, no leading entry is added
                // either.
                return new Dictionary<long, string>();
            }
        }

        /// <summary>
        /// Holt einen Preis für einen Benutzer Dienst und die Buchungszeit id
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="dienstId"></param>
        /// <param name="buchungszeitId"></param>
        /// <returns></returns>
        public async Task<double> GetPreisFuerUserDienstAsync(long userId, long dienstId, long buchungszeitId)
        {
            string Url = ApiUrl + string.Format("GetPreisFuerUserDienst/{0}/{1}/{2}", userId, dienstId, buchungszeitId);
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Method = HttpMethod.Get;
                    HttpResponseMessage result = await Client.SendAsync(request).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        string preisText = result.Content.ReadAsStringAsync().Result;

                        // Commas become dots and the text is parsed with invariant culture, so
                        // "12,50" becomes 12.5. Text that is not a number throws FormatException.
                        return Convert.ToDouble(preisText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)result.StatusCode;
                        // A failure returns 0, which looks the same as a real price of 0; only
                        // LastError tells them apart.
                        return 0;
                    }
                }
            }
        }
    }
}
