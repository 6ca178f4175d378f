/*
 * Requests and releases invoice numbers through the shared GenerischerHttpRequest helper, with
 * parameters appended by AddQuery rather than placed in the path. GetRechnungsnummer and
 * PeekRechnungsnummer differ only in the endpoint name, and both return the parsed string or null,
 * while RechnungsnummerFreigeben returns true or false. On failure each stores the response body
 * and numeric status in LastError.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class Nummernkreise : ApiBasis
    {
        public Nummernkreise(LoginDaten loginDaten) : base(loginDaten) { }

        public async Task<string> GetRechnungsnummer(long adressArtId, int? jahr = null)
        {
            var url = new Uri(ApiUrl + "GetRechnungsnummer/");
            
            url = AddQuery(url, "adressArtId", adressArtId);
            // jahr is optional, and when it is null no jahr parameter is sent, so the query
            // carries only adressArtId.
            if (jahr.HasValue)
            {
                url = AddQuery(url, "jahr", jahr.Value);
            }

            var response = await GenerischerHttpRequest(url, "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                // If ParseResponseAs yields null, the caller cannot tell it from a failure except
                // by checking LastError.
                return ParseResponseAs<string>(response);
            }

            LastError.Message = response.Content.ReadAsStringAsync().Result;
            LastError.StatusCode = (decimal)response.StatusCode;
            return null;
        }

        public async Task<string> PeekRechnungsnummer(long adressArtId, int? jahr = null)
        {
            var url = new Uri(ApiUrl + "PeekRechnungsnummer/");
            
            url = AddQuery(url, "adressArtId", adressArtId);
            if (jahr.HasValue)
            {
                url = AddQuery(url, "jahr", jahr.Value);
            }

            // Same request as GetRechnungsnummer, with only the endpoint name differing.
            var response = await GenerischerHttpRequest(url, "GET", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return ParseResponseAs<string>(response);
            }

            LastError.Message = response.Content.ReadAsStringAsync().Result;
            LastError.StatusCode = (decimal)response.StatusCode;
            return null;
        }

        public async Task<bool> RechnungsnummerFreigeben(string rechnungsnummer)
        {
            var url = new Uri(ApiUrl + "RechnungsnummerFreigeben/");
            
            url = AddQuery(url, "rechnungsnummer", rechnungsnummer);

            // The number travels in the query string and the POST has no body, which is why the
            // content argument is null.
            var response = await GenerischerHttpRequest(url, "Post", null).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }

            LastError.Message = response.Content.ReadAsStringAsync().Result;
            LastError.StatusCode = (decimal)response.StatusCode;
            return false;
        }
    }
}
