/*
 * Keeps formatted log lines in memory in Protokoll until Clear empties it; GetLogText returns the
 * collected text, which is how BufferedLoggingWrapper and MailLogger read their buffers.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.Text;

namespace Ralvitix.LogikCS.Tools.Logger
{
    /// <summary>
    /// Speichert die geloggten Nachrichten in alle Ewigkeit im eigenen String.
    /// </summary>
    public class StringBuilderLogger : ILogger
    {
        public void Log(string text, FehlerArten fehlerArt)
        {
            // Ignored kinds are dropped; others get the configured prefix and a line break.
            if (Configuration.ShouldIgnoreFehlerart(fehlerArt)) return;
            Protokoll.AppendLine(Configuration.GetConfiguredLog(text, fehlerArt));
        }

        public void EmptyLine(int anzahl = 1)
        {
            // Blank lines bypass both the ignore filter and the prefix.
            for (int i = 0; i < anzahl; i++)
            {
                Protokoll.AppendLine();
            }
        }

        public void Clear()
        {
            Protokoll.Clear();
        }

        /// <summary>
        /// Returns an empty string when nothing has been logged since the last Clear.
        /// </summary>
        public string GetLogText()
        {
            return Protokoll.ToString();
        }

        public void Flush()
        {
        }

        public void Dispose()
        {
        }

        public StringBuilder Protokoll { get; set; } = new StringBuilder();

        public LoggerConfiguration Configuration { get; set; } = new LoggerConfiguration();
    }
}
