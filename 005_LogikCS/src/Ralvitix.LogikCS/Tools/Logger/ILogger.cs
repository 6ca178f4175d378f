using System;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.Tools.Logger
{
    /// <summary>
    /// Gemeinsame Schnittstelle aller Logger (Konsole, Datei, String, Api, Mail, Multi, gepuffert, null).
    /// </summary>
    public interface ILogger : IDisposable
    {
        LoggerConfiguration Configuration { get; set; }

        void Log(string text, FehlerArten fehlerArt);

        void EmptyLine(int anzahl = 1);

        void Clear();

        void Flush();
    }
}
