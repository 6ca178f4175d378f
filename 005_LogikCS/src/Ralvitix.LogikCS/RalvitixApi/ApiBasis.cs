using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Fehler des letzten Api-Aufrufs (Text der Antwort und Http-Status).
    /// </summary>
    public class LastApiError
    {
        public string Message { get; set; } = string.Empty;
        public decimal StatusCode { get; set; }
    }

    /// <summary>
    /// Basis aller Clients der Ralvitix-Api: Url = LoginDaten.Url + Klassenname (Controller) + "/".
    /// <br>Holt im Konstruktor das Token über Firmen/GetApiToken.</br>
    /// </summary>
    public abstract class ApiBasis
    {
        protected LoginDaten _loginDaten;
        protected string ApiUrl { get; }
        public ApiTokenReturn ApiTokenReturn { get; protected set; } = new ApiTokenReturn();
        public bool LoginOk { get; protected set; }
        public LastApiError LastError { get; } = new LastApiError();

        protected ApiBasis(LoginDaten loginDaten)
        {
            _loginDaten = loginDaten;
            ApiUrl = $"{loginDaten.Url}{GetType().Name}/";
            InnerHoleToken().Wait();
        }

        private async Task InnerHoleToken()
        {
            string url = _loginDaten.Url + "Firmen/GetApiToken";
            var login = new ApiLogin { Login = _loginDaten.Login, Password = _loginDaten.Password, FirmenNummer = _loginDaten.FirmenNummer };
            using var client = InnerGetHttpClient(url);
            var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(login), Encoding.UTF8, "application/json")).ConfigureAwait(false);
            if (result.IsSuccessStatusCode)
            {
                ApiTokenReturn = ParseResponseAs<ApiTokenReturn>(result);
                LoginOk = true;
            }
            else
            {
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }
        }

        protected HttpClient InnerGetHttpClient(string url)
        {
            return new HttpClient { BaseAddress = new Uri(url) };
        }

        protected T ParseResponseAs<T>(HttpResponseMessage response)
        {
            return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
        }

        protected Uri AddQuery(Uri uri, string name, object value)
        {
            var builder = new UriBuilder(uri);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query[name] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            builder.Query = query.ToString();
            return builder.Uri;
        }

        protected Task<HttpResponseMessage> GenerischerHttpRequest(string url, string verb, object obj = null)
        {
            return GenerischerHttpRequest(new Uri(url), verb, obj);
        }

        protected async Task<HttpResponseMessage> GenerischerHttpRequest(Uri uri, string verb, object obj = null)
        {
            using var client = InnerGetHttpClient(uri.ToString());
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
            using var request = new HttpRequestMessage(new HttpMethod(verb.ToUpperInvariant()), uri);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (obj != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
            }
            var response = await client.SendAsync(request).ConfigureAwait(false);
            await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
            return response;
        }
    }
}
