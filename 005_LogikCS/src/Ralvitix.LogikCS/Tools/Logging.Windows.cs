/*
 * Declares a static LogToWindows entry point that takes message text, an EventLogEntryType
 * defaulting to Information and a console flag.
 */
using System.Diagnostics;

namespace Ralvitix.LogikCS.Tools
{
    public class Logging
    {
        public static void LogToWindows(string text, System.Diagnostics.EventLogEntryType typ = EventLogEntryType.Information, bool writeToConsole = false)
        {
        }

    }
}
