/*
 * Creating this importer runs Init and then Import on the given container, so construction itself
 * performs the import.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.Akte;
using Ralvitix.ModelsCS.Import.Schnittstellen;


namespace Ralvitix.LogikCS.KlientSoftware.Akte
{
    public partial class RalvitixLohn : Connect, IImportToKlientSoftware
    {
        public RalvitixLohn(Container daten) : base(daten) 
        {
            Init();
            Import();
        }
    }
}
