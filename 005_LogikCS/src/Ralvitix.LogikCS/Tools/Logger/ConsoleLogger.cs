/*
 * Writes each log message as one console line, coloured by its FehlerArten value and formatted by
 * the LoggerConfiguration; kinds listed as ignored are dropped before anything is written or
 * coloured.
 */
using System;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.Tools.Logger
{
    /// <summary>
    /// Stellt einen Logger zur Verfügung, der die übergebenen Textnachrichten in die Console schreibt
    /// </summary>
    public class ConsoleLogger : ILogger
    {

        public void Log(string text, FehlerArten fehlerArt)
        {
            if (Configuration.ShouldIgnoreFehlerart(fehlerArt)) return;
            // Error and Fatal share red, Warning is yellow and Debug cyan; Info and any other kind
            // fall to white.
            switch (fehlerArt)
            {
                case FehlerArten.Error:
                case FehlerArten.Fatal:
                    Console.ForegroundColor = ConsoleColor.Red;
                    break;
                case FehlerArten.Warning:
                    Console.ForegroundColor = ConsoleColor.Yellow;
                    break;
                case FehlerArten.Debug:
                    Console.ForegroundColor = ConsoleColor.Cyan;
                    break;
                default:
                    Console.ForegroundColor = ConsoleColor.White;
                    break;
            }
            // The colour set above applies to this line, whose prefix depends on the
            // configuration's timestamp and kind flags.
            Console.WriteLine(Configuration.GetConfiguredLog(text, fehlerArt));
        }

        public void EmptyLine(int anzahl = 1)
        {
            // Blank lines skip the ignore filter and the prefix; a count of zero or less writes
            // nothing.
            for (int i = 0; i < anzahl; i++)
            {
                Console.WriteLine();
            }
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
