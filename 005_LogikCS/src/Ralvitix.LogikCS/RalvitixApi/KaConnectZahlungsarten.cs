/*
 * Fetches payment types from the remote API and can reduce them to an id-to-name dictionary for
 * selection lists. The async call posts nothing, deserializes the JSON list and on failure records
 * the body and status in LastError and returns null. The synchronous helper blocks on that call,
 * drops company-only entries unless a company id is given, and can put a caller-supplied entry
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class KaConnectZahlungsarten : ApiBasis
    {
        public KaConnectZahlungsarten(LoginDaten loginDaten) : base(loginDaten)
        {
        }

        public async Task<List<ModelsCS.GlobalRalvitixApi.KaConnectZahlungsarten>> GetAlleZahlungsartenAsync()
        {
            var url = ApiUrl + "GetAlleZahlungsarten";
            using (var client = InnerGetHttpClient(url))
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<ModelsCS.GlobalRalvitixApi.KaConnectZahlungsarten>>(result.Content.ReadAsStringAsync().Result);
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
        /// Example: with firmenId 0, firstText "-" and firstValue 0, entries with NurFuerFirmen
        /// true are removed and the dictionary starts with 0 → "-", followed by the remaining
        /// types.
        /// </summary>
        public Dictionary<long, string> GetAlleZahlungsartenKurz(string firstText = "", long firstValue = 0, long firmenId = 0)
        {
            // When the fetch returns null, the ?. operator leaves paymentTypes null instead of
            // throwing; a positive firmenId keeps every type.
            var paymentTypes = firmenId > 0 ? GetAlleZahlungsartenAsync().Result : GetAlleZahlungsartenAsync().Result?.Where(x => x.NurFuerFirmen == false).ToList();
            // Null or empty input yields an empty dictionary, and the leading entry is then not
            // added even when firstText is set.
            if (paymentTypes != null && paymentTypes.Any())
            {
                if (!string.IsNullOrEmpty(firstText))
                    paymentTypes.Insert(0, new ModelsCS.GlobalRalvitixApi.KaConnectZahlungsarten { Id = firstValue, Name = firstText });
                var ret = new Dictionary<long, string>();
                // Dictionary.Add throws ArgumentException if firstValue equals an existing Id or
                // two types share an Id.
                paymentTypes.ToList().ForEach(x => ret.Add(x.Id, x.Name));
                return ret;
            }
            else
                return new Dictionary<long, string>();
        }


    }

}
