/*
 * Abstract base for connections that take a user's debug flag and standard program from a
 * Container, and that write plain-text log lines to a daily file. Derived classes read the
 * protected fields and the shared Container through Daten, and log through InnerLogToFile. The
 * logging path swallows every error, so a caller never sees an exception from a failed write.
 */
using Ralvitix.LogikCS.KlientSoftware;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Akte;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.IO;
using System.Linq;
using System.Text;
namespace Ralvitix.LogikCS.KlientSoftware.Akte
{
    public abstract class Connect : IDisposable
    {
        #region Felder
        protected bool _debug;
        protected object _mandant;
        protected StandardProgramm _standardProgramm;
        protected object _akteConnection;
        public Container Daten { get; set; }
        #endregion Felder
        #region Konstruktor
        /// <summary>
        /// Reads daten.Anwender before Daten is assigned, so a null container or a null Anwender
        /// throws here and no field is set.
        /// </summary>
        public Connect(Container daten)
        {
            _debug = daten.Anwender.Debug;
            _standardProgramm = daten.Anwender.Firma.StandardProgramm;
            Daten = daten;
        }
        #endregion Konstruktor
        #region Methoden
        private bool _komponentenCheck = false;
        private bool _connected = false;
        public bool IsKomponentenCheck { get => _komponentenCheck; }
        public bool IsConnected { get => _connected; }

        internal void InnerLogToFile(string text, FehlerArten thema = FehlerArten.Hinweis)
        {
            string logRoot = string.IsNullOrEmpty(Daten.LogFilePath) ? @"C:\TaxPilotTemp" : Daten.LogFilePath;
            try { if (!Directory.Exists(logRoot)) Directory.CreateDirectory(logRoot); } catch { }
            // There is one file per calendar day under the chosen root, named with a yyyyMMdd
            // prefix, and each call appends one UTF-8 line that starts with the local timestamp
            // and the category.
            string logFilePath = $"{logRoot}\\{DateTime.Now:yyyyMMdd}_Logging.txt";

            // FileShare.ReadWrite erlaubt parallele Leser; bei IOException (transienter Lock) bis zu 5 Versuche
            // mit kurzem Backoff. Ein Schreibfehler wird nie nach aussen geworfen.
            byte[] data = Encoding.UTF8.GetBytes($"{DateTime.Now} {thema}: {text}{Environment.NewLine}");
            const int maxAttempts = 5;
            for (int attempt = 0; attempt < maxAttempts; attempt++)
            {
                try
                {
                    using (var fs = new FileStream(logFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    {
                        fs.Write(data, 0, data.Length);
                    }
                    return;
                }
                catch (IOException)
                {
                    // The wait grows by 10 ms per failed attempt: 20, 30, 40, 50 and then 60 ms.
                    // The sleep also runs after the fifth failure, after which the loop ends and
                    // the line is dropped without notice.
                    try { System.Threading.Thread.Sleep(20 + attempt * 10); } catch { }
                    continue;
                }
                catch
                {
                    // nicht-IO-Fehler: tolerant abbrechen ohne throws (Logging darf Ablauf nie stoeren).
                    return;
                }
            }
        }
        #endregion Methoden

        public void Dispose()
        {


        }
    }
}
