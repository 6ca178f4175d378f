/*
 * Opens a connection through AddBOManager when a derived class is constructed, and holds it until
 * Dispose or the finalizer closes it. The constructor calls ConnectEx with the given user and
 * password and throws AddisonToKkException if IsOpen is still 0 afterwards, so every constructed
 * object has passed that check. Log writes a line to a daily text file and then sends the same
 * text to a remote logging call, and it swallows any failure of either step.
 */
using Ralvitix.AddisonToKK;
using System;
using System.Diagnostics;
using System.IO;

namespace Ralvitix.AddisonToKK
{
    public abstract class AddisonBaseConnect : IDisposable
    {
        protected addisonbasics.AddBOManager? _addisonConnect;
        protected readonly string _addisonUser;
        protected readonly string _addisonPassword;
        public bool IsConnected { get; set; } = false;
        public int ImportZaehler { get; set; } = 0;
        protected AddisonBaseConnect(string addisonUser, string addisonPasswort)
        {
            _addisonUser = addisonUser;
            _addisonPassword = addisonPasswort;
            _addisonConnect = new addisonbasics.AddBOManager();
            _addisonConnect.ConnectEx(addisonUser, addisonPasswort);
            // The exception text names the runtime namespace and type, so it shows the derived
            // class rather than the base.
            if (_addisonConnect.IsOpen == 0) throw new Logik.AddisonToKkException("Verbindung ist geschlossen in " + GetType().Namespace + "." + GetType().Name + ".");
            IsConnected = true;
        }
        public string GetOrganisationId()
        {
            // Checks IsConnected rather than IsOpen, so after Dispose this returns a fixed
            // fallback string and does not touch the cleared connection.
            if (IsConnected) return _addisonConnect.OrganisationId.ToString();
            return "00000000-0000-0000-0000-000000000000";
        }
        protected void Log(string text,Logik.RalvitixApi.FehlerArten art = Logik.RalvitixApi.FehlerArten.INFO)
        {
            var classname = GetType().Name;
            try
            {
                var logPfad = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                if (!Directory.Exists(logPfad))
                {
                    Directory.CreateDirectory(logPfad);
                }
                // There is one file per calendar day, named by its yyyyMMdd prefix, and each line
                // holds a timestamp, the runtime class name and the text.
                var logDatei = Path.Combine(logPfad, string.Format("{0:yyyyMMdd}-Logs.txt", DateTime.Now));
                File.AppendAllText(logDatei, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} - {2}{3}",
                    DateTime.Now, classname, text, Environment.NewLine));
            }
            catch (Exception)
            {

            }
            // An attached debugger selects the development URL setting; otherwise the production
            // one is used.
            var url = Debugger.IsAttached ? Properties.Settings.Default.RalvitixApiUrlDevelopment :
                Properties.Settings.Default.RalvitixApiUrlProduction;
            try
            {
                Logik.RalvitixApi.Loggings.SetLoggingAnonym(url, text,
                    Environment.UserDomainName + "\\" + Environment.UserName,
                    "AddisonToKK, Klasse " + classname + ", in "
                    + System.Reflection.Assembly.GetEntryAssembly().FullName,
                    art);
            }
            catch (Exception)
            {

            }
        }
        public void Dispose()
        {
            try
            {
                // Close runs only when IsOpen is 1. Clearing the flag and the reference afterwards
                // makes a repeated call, or the later finalizer run, skip Close.
                if (_addisonConnect != null && _addisonConnect.IsOpen == 1)
                {
                    _addisonConnect.Close();
                }
                IsConnected = false;
                _addisonConnect = null;
            }
            catch (Exception)
            {

            }
        }
        ~AddisonBaseConnect()
        {
            try
            {
                if (_addisonConnect != null && _addisonConnect.IsOpen == 1)
                {
                    _addisonConnect.Close();
                }
                IsConnected = false;
                _addisonConnect = null;
            }
            catch (Exception)
            {

            }
        }

    }
}
