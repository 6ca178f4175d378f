/*
 * Sets the container's import counters from the number of Akte booking records; the constructor
 * calls Init and then Import, so building the object does the counting.
 */
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Akte;
using Ralvitix.ModelsCS.Import.Schnittstellen;


namespace Ralvitix.LogikCS.KlientSoftware.Akte
{
    public class Buchungsstapel : Connect, IImportToKlientSoftware
    {
        public Buchungsstapel(Container daten) : base(daten) 
        {
            Init();           
            Import();
        }

        public void Init()
        {
        }

        public void Import()
        {
            Daten.ImportCounter = Daten.AkteBuchungssaetze.Count;
            // Rows and records get the same count here.
            Daten.ImportCounterZeilen = Daten.AkteBuchungssaetze.Count;
        }

    }
}
