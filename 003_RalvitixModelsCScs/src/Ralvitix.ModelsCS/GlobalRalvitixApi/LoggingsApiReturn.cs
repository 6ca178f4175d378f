/*
 * Carries one stored log entry as plain settable properties. The string fields start as empty
 * strings rather than null, and Datum stays DateTime.MinValue until it is set.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Gespeicherter Log-Eintrag (Logging/GetLoggings, GetLoggingsGefiltert); Felder wie Tabelle Loggings
    /// </summary>
    public class LoggingsApiReturn
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public DateTime Datum { get; set; }
        public string Anwender { get; set; } = string.Empty;
        public string Anwendung { get; set; } = string.Empty;
        public long LoggingsThemenId { get; set; }
        public string Text { get; set; } = string.Empty;
    }
}
