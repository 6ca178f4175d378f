/*
 * Loads master data when constructed: a MandantenExporter supplies the client list, which is
 * stored in Daten.Stammdaten. A failure is recorded in the container's import log and in a file,
 * then raised again from the constructor.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.Akte;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Schnittstellen;
using System;
using WAC.Business.Rewe.TaxPilot;
namespace Ralvitix.LogikCS.KlientSoftware.Akte
{
    public class Stammdaten : Connect, IStammdaten
    {
        public Stammdaten(Container daten) : base(daten) => GetStammdaten();
        public void GetStammdaten()
        {
            try
            {
                MandantenExporter me = new MandantenExporter();
                this.Daten.Stammdaten = me.AusgabeMandanten();
            }
            catch (Exception ex)
            {
                // The null-conditional adds empty text when there is no inner exception.
                string msg = $"Fehler bei Abruf der Akte-Mandanten: " + ex.Message + " " + ex.InnerException?.Message + "\n" + ex.StackTrace;
                Daten.ImportLogging.Add(new ImportRueckmeldung() { Fehler = FehlerArten.FatalerFehler, Meldung = msg });
                InnerLogToFile(msg, FehlerArten.FatalerFehler);
                // The new exception carries only the message text, without the original exception
                // as its inner exception.
                throw new Exception(msg);
            }
        }
    }

}
