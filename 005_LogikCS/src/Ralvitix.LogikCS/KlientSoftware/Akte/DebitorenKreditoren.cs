/*
 * Creating this importer runs Init and then Import against the container handed to the base class,
 * so construction performs the import.
 */
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Akte;
using Ralvitix.ModelsCS.Import.Schnittstellen;

namespace Ralvitix.LogikCS.KlientSoftware.Akte
{
    partial class DebitorenKreditoren : Connect, IImportToKlientSoftware

    {
        public DebitorenKreditoren(Container daten) : base(daten) 
        {
            Init();
            Import();
        }
    }
}
