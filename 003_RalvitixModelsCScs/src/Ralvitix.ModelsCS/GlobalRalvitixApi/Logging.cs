/*
 * Holds one API log entry: the user, the application, the time, the firm, a topic id and the text.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Log-Eintrag für die Api (Logging/SetLogging)
    /// </summary>
    public class Logging
    {
        public string Anwender { get; set; } = string.Empty;
        public string Anwendung { get; set; } = string.Empty;
        /// <summary>
        /// Not nullable, so an unset Datum is DateTime.MinValue.
        /// </summary>
        public DateTime Datum { get; set; }
        public long FirmenId { get; set; }
        public long LoggingsThemenId { get; set; }
        public string Text { get; set; } = string.Empty;
    }
}
