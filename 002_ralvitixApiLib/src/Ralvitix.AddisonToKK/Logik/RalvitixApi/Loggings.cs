/*
 * Posts a log entry as JSON to a logging endpoint without using any stored login data. The static
 * method fills the protected DTO, serializes it with Newtonsoft.Json and sends it synchronously.
 * The constructor only forwards login data to the base class.
 */
using Ralvitix.AddisonToKK.Logik.RalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using System;
using System.Net.Http;
using System.Text;

namespace Ralvitix.AddisonToKK.Logik.RalvitixApi
{
    public class Loggings : RalvitixApiBasis
    {
        public Loggings(LoginDaten loginDaten) : base(loginDaten)
        {
            // leer
        }

        /// <summary>
        /// Returns true only for a 2xx status. It blocks the caller until the POST ends, and a
        /// failed send throws instead of returning false.
        /// </summary>
        public static bool SetLoggingAnonym(string url, string text, string anwender, string anwendung, FehlerArten loggingThema)
        {
            var httpClient = new HttpClient();
            LoggingDTO loggingDTO = new LoggingDTO()
            {
                Text = text,
                Anwender = anwender,
                Anwendung = anwendung,
                LoggingsThemenId = (int)loggingThema
            };

            string jsonInhalt = Newtonsoft.Json.JsonConvert.SerializeObject(loggingDTO);
            var response = httpClient.PostAsync(url + "/Logging/SetLogging", new StringContent(jsonInhalt, Encoding.UTF8, "application/json")).Result;

            return response.IsSuccessStatusCode;
        }

        protected class LoggingDTO
        {
            public String Text { get; set; }
            /// <summary>
            /// Holds the local time at which the DTO is created, because the method never sets it.
            /// </summary>
            public DateTime Datum { get; set; } = DateTime.Now;
            public String Anwender { get; set; }
            public String Anwendung { get; set; }
            public Int64 LoggingsThemenId { get; set; }
            public Int64 FirmenId { get; set; } = 2;
        }
    }
}
