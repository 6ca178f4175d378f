using Ralvitix.LogikCS.RalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;

namespace Ralvitix.LogikCS.Tools.Logger
{
    /// <summary>
    /// Stellt einen Logger zur Verfügung, der die übergebenen Textnachrichten über die Logging-Api in der Datenbank loggt
    /// </summary>
    public class ApiLogger : ILogger
    {
        /// <summary>
        /// Logindaten, die für die Api genutzt werden
        /// </summary>
        private Ralvitix.ModelsCS.GlobalRalvitixApi.LoginDaten login;

        // der api-wrapper, wird beim ersten loggen ensprechend instanziiert
        private Ralvitix.LogikCS.RalvitixApi.Logging loggingApi;

        public string Anwender { get; set; }
        public string Anwendung { get; set; }


        public long FirmenId { get; set; } = 2;

        public LoggerConfiguration Configuration { get; set; } = new LoggerConfiguration();

        public ApiLogger(Ralvitix.ModelsCS.GlobalRalvitixApi.LoginDaten apiLogin)
        {
            login = apiLogin;
        }

        /// <summary>
        /// Ignored kinds and blank text return before the API wrapper is created, so a logger that
        /// only gets filtered or empty calls never builds one.
        /// </summary>
        public void Log(string text, FehlerArten fehlerArt)
        {
            if (Configuration.ShouldIgnoreFehlerart(fehlerArt)) return;
            if (string.IsNullOrWhiteSpace(text)) return; // nichts zu loggen vorhanden.
            if (loggingApi == null) loggingApi = new RalvitixApi.Logging(login);

            // sicherstellen, dass die logging-api auch denselben login erhält.
            if(loggingApi.ApiTokenReturn.GueltigBis < DateTime.Now)
            {
                // The wrapper's token validity is compared against local time; once it has passed,
                // a new wrapper is built from the same login data before sending.
                loggingApi = new RalvitixApi.Logging(login);
            }

            // Wait() makes every Log call block until the entry is sent; a failure from the call
            // surfaces here wrapped in an AggregateException.
            loggingApi.SetLoggingAsync(new ModelsCS.GlobalRalvitixApi.Logging
            {
                Anwender = this.Anwender,
                Anwendung = this.Anwendung,
                Datum = DateTime.Now,
                LoggingsThemenId = (int)fehlerArt,
                FirmenId = FirmenId,
                Text = Configuration.GetConfiguredLog(text, fehlerArt)
            }).Wait();
        }

        /// <summary>
        /// These do nothing, because each Log call already sends its entry immediately.
        /// </summary>
        public void EmptyLine(int anzahl = 1)
        {
        }

        public void Clear()
        {
        }

        public void Flush()
        {
        }

        public void Dispose()
        {
        }
    }
}
