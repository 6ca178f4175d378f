using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.RalvitixApi
{
  public class Mails :  ApiBasis
  {        
    public Mails(ModelsCS.GlobalRalvitixApi.LoginDaten loginDaten) : base(loginDaten)
    {
      
    }

        public async Task<bool> SendeMailAsync(MailParameter parameter)
        {
            string url = ApiUrl + "SendeMail";
            
            // Anhänge auslesen und in Inhaltsliste einpflegen.
            foreach (string anhangPfad in parameter.Anhaenge)
            {
                parameter.AnhaengeInhalte.Add(new MailAnhangParameter(anhangPfad));
            }
            
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                HttpResponseMessage result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(parameter), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                {
                    return true;
                }
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
            }
            return false;
        }

        /// <summary>
        /// Sendet eine Mail mit den angegebenen Dateien - Die ganze Datei wird übergeben, d.h. Achtung mit der Größe.
        /// </summary>
        /// <param name="dateien">Die an die Mail anzuhängenden Dateien</param>
        /// <param name="mail">Die Email des Empfängers</param>
        /// <param name="mitZaehlung"> Wenn mitZaehlung auf true gesetzt ist, wird der Belegtyp vom "Admin" als Zählungspräfix verwendet.</param>
        /// <returns></returns>
        public async Task<bool> SendeBelegMailAsync(List<string> dateien,string mail, bool mitZaehlung = true)
        {
            string url = $"{ApiUrl}SendeBelegMail/{mail}/{mitZaehlung}";

            // Erstellen eines HttpClient und setzen des Authorization Headers
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.TryAddWithoutValidation("accept", "*/*");

                    var multipartContent = new MultipartFormDataContent();

                    // Dateien zum Request hinzufügen
                    foreach (string datei in dateien)
                    {
                        var dateiContent = new ByteArrayContent(System.IO.File.ReadAllBytes(datei));
                        dateiContent.Headers.Add("Content-Type", "application/pdf");
                        multipartContent.Add(dateiContent, "dateien", System.IO.Path.GetFileName(datei));
                    }

                    request.Content = multipartContent;

                    // Senden des Requests
                    var response = await client.SendAsync(request);

                    // Ausgabe des Responses
                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    else
                    {
                        LastError.Message = response.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (decimal)response.StatusCode;
                    }
                }
            }
            return false;
        }
    }
}
