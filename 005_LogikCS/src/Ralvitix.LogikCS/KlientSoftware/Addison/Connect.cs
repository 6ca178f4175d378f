/*
 * Checks that the configured DLLs exist under the installation path, then opens a late-bound
 * connection to the external software with the configured login and password. The constructor runs
 * the component check and throws if it fails. Only then does it call InnerConnect and
 * InnerSetAndereAssemblies, in that order, inside Tools.ThreadHelfer.RunInSTAThread. Failures are
 * logged and rethrown. Dispose closes the connection on the same kind of thread. All diagnostics
 * go through InnerLogToFile, which appends to one log file per day under Daten.LogFilePath.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Ralvitix.LogikCS.KlientSoftware.Addison
{
    /// <summary>
    /// Träger fuer Methoden zum Verbinden zur Addison-Software
    /// </summary>
    public abstract class Connect : IDisposable
    {
        /// <summary>
        /// Debug ist aktiv
        /// </summary>
        protected bool _debug;

        /// <summary>
        /// Benutzer-Id der Addison
        /// </summary>
        protected dynamic _mandant;
        /// <summary>
        /// Source of installation path, login, password and the list of required DLLs; taken from
        /// Daten.Anwender.Firma in the constructor.
        /// </summary>
        protected StandardProgramm _standardProgramm;
        /// <summary>
        /// Loaded from the installation directory in InnerConnect and used there to create the
        /// connection object.
        /// </summary>
        private Assembly _aBasicInterOp;

        /// <summary>
        /// Verbindung zur Addison
        /// </summary>
        protected dynamic _addisonConnection;

        /// <summary>
        /// Loaded, together with the next field, from the application base directory rather than
        /// the installation path; both are set only after a successful connect.
        /// </summary>
        protected Assembly _afibuInterOp;
        protected Assembly _alohnInterOp;

        /// <summary>
        /// Indikator, ob alle Abhaengigkeiten vorhanden sind...
        /// </summary>
        private bool _komponentenCheck;
        /// <summary>
        /// True only when IsOpen reported 1 after ConnectEx; Dispose resets it before calling
        /// Close.
        /// </summary>
        private bool _connected;

        /// <summary>
        /// Also supplies LogFilePath, which every logging call reads.
        /// </summary>
        public Container Daten { get; set; }

        /// <summary>
        /// Konstruktor von der Connect-Klasse
        /// </summary>
        /// <param name="daten">Direkte Daten für den Anwender</param>
        public Connect(Container daten)
        {
            _komponentenCheck = false;
            _connected = false;
            // A null daten throws here, before any logging is possible.
            _debug = daten.Anwender.Debug;
            _standardProgramm = daten.Anwender.Firma.StandardProgramm;
            // Must be assigned before the component check, because that check logs through
            // InnerLogToFile, which reads Daten.LogFilePath.
            Daten = daten;
            InnerCheckNotwendigeKomponenten();
            // A missing or empty DLL list also leaves the flag false, so an unconfigured program
            // never reaches the connect step.
            if (!_komponentenCheck)
            {
                throw new InvalidOperationException($"{GetType().Namespace}.{GetType().Name}: Komponenten-Check fehlgeschlagen. " +
                    $"Pfad aus der Konfiguration: '{_standardProgramm.StandardSoftwarePfadInstallation}'. " +
                    $"Details siehe {Daten?.LogFilePath ?? "C:\\TaxPilotTemp"}.");
            }

            // Verbindung zur Addison herstellen
            Tools.ThreadHelfer.RunInSTAThread(() =>
            {
                // Each step has its own try so the log names the step that failed; throw; keeps
                // the original stack trace.
                try
                {
                    InnerConnect();
                }
                catch (Exception ex)
                {
                    LogException($"Fehler bei InnerConnect", ex);
                    throw;
                }
                try
                {
                    // Runs only after InnerConnect succeeded, since an exception there leaves the
                    // lambda.
                    InnerSetAndereAssemblies();
                }
                catch (Exception ex)
                {
                    LogException($"Fehler bei InnerSetAndereAssemblies", ex);
                    throw;
                }
            });
        }

        /// <summary>
        /// Indikator, ob alle Komponenten vorhanden sind...
        /// </summary>
        public bool IsKomponentenCheck => _komponentenCheck;

        /// <summary>
        /// indikator ob connect ausgeführt wurde
        /// </summary>
        public bool IsConnected => _connected;

        /// <summary>
        /// Joins the installation path with each configured DLL name and collects the paths that do
        /// not exist. For example, names a.dll and b.dll where only a.dll exists log one missing
        /// path and leave the flag false.
        /// </summary>
        private void InnerCheckNotwendigeKomponenten()
        {
            if (_standardProgramm.NotwendigeDlls == null || !_standardProgramm.NotwendigeDlls.Any())
            {
                _komponentenCheck = false;
                InnerLogToFile($"{GetType().Namespace}.{GetType().Name}: Keine NotwendigeDlls in StandardProgramm konfiguriert " +
                    $"— Komponenten-Check uebersprungen.", FehlerArten.Fehler);
                return;
            }

            var fehlendeKomponenten = new List<string>();
            foreach (var dllName in _standardProgramm.NotwendigeDlls)
            {
                // A null installation path becomes empty, so the bare DLL name is then checked
                // relative to the current working directory.
                var dllPfad = Path.Combine(
                    _standardProgramm.StandardSoftwarePfadInstallation ?? string.Empty, dllName);
                if (!File.Exists(dllPfad))
                    fehlendeKomponenten.Add(dllPfad);
            }

            if (fehlendeKomponenten.Count > 0)
            {
                _komponentenCheck = false;
                InnerLogToFile($"{GetType().Namespace}.{GetType().Name}: Addison-Komponenten fehlen ({fehlendeKomponenten.Count}): " +
                    $"{string.Join(", ", fehlendeKomponenten)}", FehlerArten.Fehler);
            }
            else _komponentenCheck = true;
        }

        /// <summary>
        /// Loads the basic interop assembly, creates its manager type by reflection and calls
        /// ConnectEx late-bound through the dynamic field.
        /// </summary>
        private void InnerConnect()
        {
            // Repeats the constructor's guard so this method cannot connect unless the check
            // passed.
            if (!_komponentenCheck)
            {
                throw new InvalidOperationException($"{GetType().Namespace}.{GetType().Name}: Komponenten-Check fehlgeschlagen — " +
                    $"Connect nicht moeglich. Pfad: {_standardProgramm.StandardSoftwarePfadInstallation}");
            }

            var basicInterOpPfad = Path.Combine(_standardProgramm.StandardSoftwarePfadInstallation, "ABasic.Interop.dll");
            _aBasicInterOp = Assembly.UnsafeLoadFrom(basicInterOpPfad);

            var connectType = _aBasicInterOp.GetType("Addison.Connect.ABasic.AddBOManagerClass")
                ?? throw new Exception($"{GetType().Namespace}.{GetType().Name}: Dll-Fehler");
            var inter = connectType.GetInterface("IAddBOManager");
            // Rejects the type only when it neither implements the interface nor exposes any
            // public method; a type with methods but without the interface passes.
            if (inter == null && connectType.GetMethods().Length == 0) throw new Exception($"{GetType().Namespace}.{GetType().Name}: Typ-Fehler");

            // The result is held as dynamic, so ConnectEx, IsOpen and Close are bound only at run
            // time.
            _addisonConnection = _aBasicInterOp.CreateInstance(connectType.FullName)
                ?? throw new Exception($"{GetType().Namespace}.{GetType().Name}: addisonConnection-Fehler (_aBasicInterOp.CreateInstance)");

            _addisonConnection.ConnectEx(
                _standardProgramm.StandardSoftwareLogin,
                _standardProgramm.StandardSoftwarePasswort);

            // The connection counts as open only when IsOpen is exactly 1. Any other value after
            // ConnectEx returned without throwing is logged and thrown.
            _connected = _addisonConnection.IsOpen == 1;
            if (!_connected)
            {
                var meldung = $"{GetType().Namespace}.{GetType().Name}: Addison-Verbindung nicht hergestellt "
                    + $"(ConnectEx durchgelaufen, IsOpen != 1). "
                    + $"Benutzer='{_standardProgramm.StandardSoftwareLogin}', Pfad='{_standardProgramm.StandardSoftwarePfadInstallation}'. "
                    + $"Moegliche Ursachen: falsches Login/Passwort, aConnect-Lizenz fehlt, aConnect-Dienst down.";
                InnerLogToFile(meldung, FehlerArten.Fehler);
                throw new InvalidOperationException(meldung);
            }
        }

        /// <summary>
        /// A missing file makes UnsafeLoadFrom throw, which the constructor logs and rethrows.
        /// </summary>
        private void InnerSetAndereAssemblies()
        {
            var appBasicDir = AppContext.BaseDirectory;
            var afibuInterOpPfad = Path.Combine(appBasicDir, "Interop.afibu.dll");
            _afibuInterOp = Assembly.UnsafeLoadFrom(afibuInterOpPfad);

            var alohnInterOpPfad = Path.Combine(appBasicDir, "Interop.AddisonLohn.dll");
            _alohnInterOp = Assembly.UnsafeLoadFrom(alohnInterOpPfad);
        }
        /// <summary>
        /// Schreibt eine Exception mit Kontext in die Log-Datei
        /// </summary>
        /// <param name="kontext"></param>
        /// <param name="ex"></param>
        /// <param name="thema"></param>
        internal void LogException(string kontext, Exception ex, FehlerArten thema = FehlerArten.Fehler)
        {
            // Produces "Namespace.Type: context: [ExceptionType] message", adds only the first
            // inner exception, then the stack trace on a new line.
            var meldung = $"{GetType().Namespace}.{GetType().Name}: {kontext}: "
                + $"[{ex.GetType().Name}] {ex.Message}";
            if (ex.InnerException != null)
                meldung += $", Inner-Ex: [{ex.InnerException.GetType().Name}] {ex.InnerException.Message}";
            meldung += $"\n{ex.StackTrace}";
            InnerLogToFile(meldung, thema);
        }
        /// <summary>
        /// Schreibt einen Text in die tagesbezogene Log-Datei
        /// </summary>
        /// <param name="text"></param>
        /// <param name="thema"></param>
        internal void InnerLogToFile(string text, FehlerArten thema = FehlerArten.Information)
        {
            // A null or empty LogFilePath falls back to a fixed directory. A failure to create the
            // directory is swallowed and shows up only as failed writes below.
            var logDir = string.IsNullOrEmpty(Daten.LogFilePath) ? "C:\\TaxPilotTemp" : Daten.LogFilePath;
            try { if (!Directory.Exists(logDir)) Directory.CreateDirectory(logDir); } catch { }

            // One file per local day, named by the date in yyyyMMdd form followed by _Logging.txt.
            var theFilePath = Path.Combine(logDir, $"{DateTime.Now:yyyyMMdd}_Logging.txt");
            var theLog = $"{DateTime.Now} {thema}: {text}{Environment.NewLine}";

            var data = System.Text.Encoding.UTF8.GetBytes(theLog);
            // Up to five attempts. FileShare.ReadWrite lets other writers keep the file open. An
            // IOException waits 20, 30, 40, 50 and then 60 ms. Any other exception stops at once,
            // and after the last attempt the line is dropped without an error.
            for (var tries = 0; tries < 5; tries++)
            {
                try
                {
                    using (var s = new FileStream(
                        theFilePath,
                        FileMode.Append,
                        FileAccess.Write,
                        FileShare.ReadWrite))
                    {
                        s.Write(data, 0, data.Length);
                    }
                    break;
                }
                catch (IOException)
                {
                    System.Threading.Thread.Sleep(20 + tries * 10);
                }
                catch { break; }
            }
        }
        /// <summary>
        /// Superfunktion Dispose für Klasse Connect
        /// </summary>
        public void Dispose()
        {
            // Wenn keine Verbindung vorhanden ist, dann auch nichts unternehmen...
            if (_addisonConnection is null) return;

            // Errors from Close are logged, not thrown. The finally block clears the reference, so
            // a second Dispose returns at the null check above.
            Tools.ThreadHelfer.RunInSTAThread(() =>
            {
                try
                {
                    if (_addisonConnection != null && _addisonConnection.IsOpen == 1)
                    {
                        // Cleared before Close, so IsConnected is false even if Close throws.
                        _connected = false;
                        _addisonConnection.Close();
                    }
                }
                catch (Exception ex)
                {
                    LogException("Fehler beim Schliessen der Addison-Verbindung", ex);
                }
                finally
                {
                    _addisonConnection = null;
                }
            });
        }
    }
}
