/*
 * Sends an employee's initial data to the server as a JSON POST and reports whether the server
 * accepted it. When it does not, the response body and numeric status are stored in LastError.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Mitarbeiter;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class FirmenPersonal : ApiBasis
    {
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="loginDaten"></param>
		public FirmenPersonal(LoginDaten loginDaten) : base(loginDaten)
        {
			
        }

		/// <summary>
		/// Erledigt den Init einers Mietarbeiters auf Server
		/// </summary>
		/// <param name="ersteDaten"></param>
		/// <returns></returns>
		public async Task<bool> SetInitMitarbeiterAsync(MitarbeiterErsteDaten ersteDaten)
		{
            // The endpoint name is appended to ApiUrl with no separator added, so any slash
            // between them has to come from ApiUrl itself.
            string Url = ApiUrl + "SetInitMitarbeiter";
            using (HttpClient Client = InnerGetHttpClient(Url))
            {
                HttpResponseMessage result = await Client.PostAsync(Url, new StringContent(JsonConvert.SerializeObject(ersteDaten), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (!result.IsSuccessStatusCode)
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                // True for any 2xx status; the body of a successful response is not read.
                return result.IsSuccessStatusCode;
            }
        }
    }
}
