using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.Collections.Generic;

namespace Ralvitix.LogikCS.Tools.Logger
{
    /// <summary>
    /// Konfiguration für den Logger,
    /// es sind damit eigentlich nur minimale logs möglich, es kann angegeben werden,
    /// ob der Zeitstempel und die Fehlerart enthalten sein sollen.
    /// Beim Anzeigen bspw. muss es der Regein nicht sein
    /// Beim Loggen in Dateien erzeugt es eindeutigere Logdateien.
    /// </summary>
    public class LoggerConfiguration
    {
        /// <summary>
        /// Gibt den zu loggenden Text mit der aktuellen Konfiguration wieder.
        /// </summary>
        /// <param name="log">Der zu loggende Text bzw. der bereits vorhandene Text</param>
        /// <param name="fehlerArt">Die Art des Fehlers, der zu diesem Log geführt hat.</param>
        /// <returns>Der zu loggende Text angepasst an die Einstellungen.</returns>
        public string GetConfiguredLog(string log, FehlerArten fehlerArt)
        {
            // The prefix order is timestamp, then the kind in brackets, then the text. Example
            // with both flags on: "<timestamp>: [Warning] text".
            if (IncludeTimeStamp && IncludeFehlerArt)
            {
                // The time is local time at formatting, and every logger formats inside its Log
                // call, so buffered text still carries the time of the Log call.
                return $"{DateTime.Now.ToString(TimeStampFormat)}: [{fehlerArt}] {log}";
            }
            else if (IncludeTimeStamp)
            {
                return $"{DateTime.Now.ToString(TimeStampFormat)}: {log}";
            }
            else if (IncludeFehlerArt)
            {
                return $"[{fehlerArt}] {log}";
            }
            else
            {
                return log;
            }
        }

        /// <summary>
        /// An empty set, the default, lets every kind through; setting IgnoredFehlerArten to null
        /// makes this throw.
        /// </summary>
        public bool ShouldIgnoreFehlerart(FehlerArten fehlerArt)
        {
            return IgnoredFehlerArten.Contains(fehlerArt);
        }


        /// <summary>
        /// Both prefixes are off by default, so an unconfigured logger writes the bare text.
        /// </summary>
        public bool IncludeTimeStamp { get; set; } = false;

        public string TimeStampFormat { get; set; } = "yyyy-MM-dd HH:mm:ss";

        public bool IncludeFehlerArt { get; set; } = false;

        public HashSet<FehlerArten> IgnoredFehlerArten { get; set; } = new HashSet<FehlerArten>();
    }
}
