/*
 * Serializes a list of KontoblattZeile rows to JSON and POSTs it to the Kontenrevision endpoint
 * for one account, authenticated with the inherited bearer token, and returns the raw response
 * text. Failures are also recorded in the inherited LastError.
 */
using Ralvitix.LogikCS.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class Kontenrevision : ApiBasis
    {
        public Kontenrevision(LoginDaten loginDaten) : base(loginDaten)
        {

        }
        public async System.Threading.Tasks.Task<string> Kontenrevisionen(int MandantenID, string WJ, int konto, List<KontoblattZeile> parameter)
        {
            // The account number becomes a path segment, so konto 1200 requests ApiUrl +
            // "Kontenrevision/1200/2".
            var requestUrl = ApiUrl + "Kontenrevision/" + konto + "/" + "2";
            using (var client = InnerGetHttpClient(requestUrl))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (var request = new HttpRequestMessage(HttpMethod.Post, requestUrl))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Content = new StringContent(JsonConvert.SerializeObject(parameter), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    // A failed call still returns its body below, so callers must check LastError
                    // to tell failure from success.
                    if (!response.IsSuccessStatusCode)
                    {
                        LastError.Message = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        LastError.StatusCode = (int)response.StatusCode;
                    }
                    return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
