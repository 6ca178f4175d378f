/*
 * Satisfies ILogger while discarding everything: every method returns at once, so it can stand
 * wherever a logger is required but no output is wanted. Configuration is stored but never read.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.Tools.Logger
{
    /// <summary>
    /// Stellt einen Logger zur Verfügung, der einfach nichts tut
    /// </summary>
    public class NullLogger : ILogger
    {
        public void Log(string text, FehlerArten fehlerArt)
        {
        }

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
        public LoggerConfiguration Configuration { get; set; } = new LoggerConfiguration();
    }
}
