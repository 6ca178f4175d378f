/*
 * Carries one global log entry: its time, user and application, the message text, a FehlerArten
 * category and an optional grouping number.
 */
using System;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.ModelsCS
{
    /// <summary>
    /// Eintrag für das globale Logging
    /// </summary>
    public class GlobalLogEintrag
    {
        public DateTime Datum { get; set; }
        public string Anwender { get; set; } = string.Empty;
        public string Anwendung { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public FehlerArten Thema { get; set; }
        /// <summary>
        /// Null means the entry belongs to no group.
        /// </summary>
        public long? Gruppierung { get; set; }
    }
}
