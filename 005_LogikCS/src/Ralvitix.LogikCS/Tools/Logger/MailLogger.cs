using Ralvitix.LogikCS.RalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.Net.Mail;

namespace Ralvitix.LogikCS.Tools.Logger
{
    /// <summary>
    /// Logger, der zusammengesammelte Logging-Daten per Mail-Api ausgeben kann.
    /// </summary>
    public class MailLogger : ILogger
    {
        #region Felder

        /// <summary>
        /// Logindaten, die für den Mail-Api-Call genutzt werden.
        /// </summary>
        private Ralvitix.ModelsCS.GlobalRalvitixApi.LoginDaten login;

        /// <summary>
        /// die Mail-Api
        /// </summary>
        private Ralvitix.LogikCS.RalvitixApi.Mails mailApi;

        /// <summary>
        /// das Masterpasswort, was genutzt wird für den Mailversand.
        /// </summary>
        private string masterPasswort;

        #endregion

        #region Properties

        /// <summary>
        /// Der Empfänger der Mail.
        /// </summary>
        public string Empfaenger { get; set; }

        /// <summary>
        /// Der Sender der Mail.
        /// </summary>
        public string Sender { get; set; }

        /// <summary>
        /// Der Inhalt, zusammengesammelt, bevor der Logger die Mail versand und löscht.
        /// </summary>
        public StringBuilderLogger Inhalt { get; set; } = new StringBuilderLogger();

        /// <summary>
        /// Der Betreff der Mail.
        /// </summary>
        public string Betreff { get; set; } = "Logging-Informationen";

        /// <summary>
        /// This field and Inhalt.Configuration start as two separate default instances; only
        /// assigning Configuration links them. Changing properties on this getter's result without
        /// assigning does not affect the collected text.
        /// </summary>
        private LoggerConfiguration _configuration = new LoggerConfiguration();

        public LoggerConfiguration Configuration
        {
            get
            {
                return _configuration;
            }
            set
            {
                _configuration = value;
                // Filtering and formatting happen in Inhalt, so the configuration must be handed
                // on. Replacing Inhalt afterwards loses this link.
                Inhalt.Configuration = value;
            }
        }
        #endregion

        /// <summary>
        /// Erstellt einen neuen MailLogger mit den Logindaten,
        /// die für den Call der API genutzt werden.
        /// </summary>
        public MailLogger(Ralvitix.ModelsCS.GlobalRalvitixApi.LoginDaten apiLogin, string masterPasswort)
        {
            login = apiLogin;
            this.masterPasswort = masterPasswort;
        }

        #region Methoden

        /// <summary>
        /// Gibt den zu loggenden Text mit der angegebenen Fehlerart wieder.
        /// </summary>
        /// <param name="text">Der zu loggende Text</param>
        /// <param name="fehlerArt">Die Fehlerart des Logs.</param>
        public void Log(string text, FehlerArten fehlerArt)
        {
            // Only collects the text; nothing is sent until Flush or Dispose.
            Inhalt.Log(text, fehlerArt);
        }

        /// <summary>
        /// Logs an Empty Line in the log.
        /// </summary>
        public void EmptyLine(int anzahl = 1)
        {
            Inhalt.EmptyLine(anzahl);
        }

        /// <summary>
        /// Löscht die vorhandene Message.
        /// </summary>
        public void Clear()
        {
            // Drops the collected text without sending it.
            Inhalt.Clear();
        }

        /// <summary>
        /// Sendet die Nachricht und löscht sie aus der Log-Message-Repräsentation heraus.
        /// </summary>
        public void Flush()
        {
            // Blank collected text sends no mail and creates no API wrapper.
            string text = Inhalt.GetLogText();
            if (string.IsNullOrWhiteSpace(text))
            {
                return; // nichts zu flushen vorhanden.
            }

            if (mailApi == null) mailApi = new Ralvitix.LogikCS.RalvitixApi.Mails(login);

            // sicherstellen, dass die mail-api auch denselben login erhält.
            if (mailApi.ApiTokenReturn.GueltigBis < DateTime.Now)
            {
                mailApi = new Ralvitix.LogikCS.RalvitixApi.Mails(login);
            }

            // Wait() blocks until the mail is sent. If sending throws, the Clear below is skipped
            // and the text stays for the next Flush.
            mailApi.SendeMailAsync(new MailParameter
            {
                Empfaenger = Empfaenger,
                Sender = Sender,
                Subject = this.Betreff,
                Text = text,
                Passwort = masterPasswort
            }).Wait();

            // nachrichteninhalt löschen.
            this.Clear();
        }

        /// <summary>
        /// Versendet die gesammelte Nachricht per Mail.
        /// </summary>
        public void Dispose()
        {
            // Disposing sends whatever is still collected, so a MailLogger in a using block mails
            // at its end.
            Flush();
        }

        #endregion
    }
}
