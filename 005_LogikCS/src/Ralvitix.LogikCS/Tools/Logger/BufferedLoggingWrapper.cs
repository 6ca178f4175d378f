using System;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.Tools.Logger
{
    /// <summary>
    /// Logging-Wrapper, wie der MultiLogger, leitet die übergebenen LogRequests aber nur an den übergebenen Logger weiter,
    /// sobald er selbst explizit geflusht wird.
    /// Das eigene geloggte Ergebnis kann bereits nach dem Flush wieder gelöscht werden.
    /// </summary>
    public class BufferedLoggingWrapper : ILogger
    {
        /// <summary>
        /// der Logger, an den geflusht werden soll.
        /// </summary>
        public ILogger Logger { get; set; }

        /// <summary>
        /// Der interne Buffer, der zwischengespeichert werden soll.
        /// </summary>
        public StringBuilderLogger Buffer { get; set; } = new StringBuilderLogger();

        #region Konstruktoren

        public BufferedLoggingWrapper()
        {

        }

        public BufferedLoggingWrapper(ILogger logger)
        {
            this.Logger = logger;
        }

        #endregion

        #region Interface

        public void Log(string text, FehlerArten fehlerArt)
        {
            Buffer.Log(text, fehlerArt);
        }

        public void EmptyLine(int anzahl = 1)
        {
            Buffer.EmptyLine(anzahl);
        }

        public void Clear()
        {
            Buffer.Clear();
        }

        public void Flush()
        {
            string logText = Buffer.GetLogText();
            if (string.IsNullOrWhiteSpace(logText)) return;
            Logger?.Log(logText, FehlerArten.Info);
            Buffer.Clear();
        }

        public void Dispose()
        {
            Logger?.Dispose();
        }

        private LoggerConfiguration _configuration = new LoggerConfiguration();

        public LoggerConfiguration Configuration
        {
            get
            {
                return _configuration;
            }
            set
            {
                _configuration = value;
                Buffer.Configuration = value;
            }
        }
        #endregion
    }
}
