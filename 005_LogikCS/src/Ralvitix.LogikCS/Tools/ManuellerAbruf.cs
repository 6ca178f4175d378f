/*
 * Holds data types only: an exception that carries just a message, a per-account result with a
 * tag, success and cancellation flags and a message, and a container grouping such results with
 * error strings.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.LogikCS.Tools
{
    public class ManuellerAbrufException : Exception
    {
        public ManuellerAbrufException(string message) : base(message) { }
    }

    public class ManuellerAbrufAccountErgebnis
    {
        public string AccountTag { get; set; }
        public bool Erfolgreich { get; set; }
        public bool WurdeAbgebrochen { get; set; }
        public string Meldung { get; set; }
    }

    public class ManuellerAbrufErgebnis
    {
        /// <summary>
        /// Both lists exist from construction and have no setter, so callers add entries instead of
        /// replacing the list, and neither list is ever null.
        /// </summary>
        public List<ManuellerAbrufAccountErgebnis> Accounts { get; } = new List<ManuellerAbrufAccountErgebnis>();
        public List<string> Fehlermeldungen { get; } = new List<string>();
    }
}
