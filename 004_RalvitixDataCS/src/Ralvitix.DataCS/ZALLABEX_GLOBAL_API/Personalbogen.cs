/*
 * Defines one entry for a StandardSoftware row with Name, EigenschaftenName, the flags
 * InitParameterArbeitnehmer, PflichtArbeitnehmer, PflichtArbeitgeber and
 * IstSofortmeldungsparameter, Notizen and a status. It also gathers the
 * FirmenKundenPersonal_Personalbogen rows that refer to it.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public partial class Personalbogen
    {
        /// <summary>
        /// Starts the linked set empty, so entries can be added at once.
        /// </summary>
        public Personalbogen()
        {
            this.FirmenKundenPersonal_Personalbogen = new HashSet<FirmenKundenPersonal_Personalbogen>();
        }
    
        public long Id { get; set; }
        public long StandardSoftwareId { get; set; }
        public string Name { get; set; }
        public string EigenschaftenName { get; set; }
        public bool InitParameterArbeitnehmer { get; set; }
        public bool PflichtArbeitnehmer { get; set; }
        public bool PflichtArbeitgeber { get; set; }
        public bool IstSofortmeldungsparameter { get; set; }
        public string Notizen { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<FirmenKundenPersonal_Personalbogen> FirmenKundenPersonal_Personalbogen { get; set; }
        public virtual StandardSoftware StandardSoftware { get; set; }
    }
}
