/*
 * Holds one staff entry of a FirmenKunden row, identified by PersonalNummer, with name, an
 * optional exit date, the InitMail fields, an InitKomplett flag and a status, plus the
 * FirmenKundenPersonal_Personalbogen values attached to it.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    public class FirmenKundenPersonal
    {
        /// <summary>
        /// Starts the child collection empty, so values can be added to a new instance without a
        /// null check.
        /// </summary>
        public FirmenKundenPersonal()
        {
            this.FirmenKundenPersonal_Personalbogen = new HashSet<FirmenKundenPersonal_Personalbogen>();
        }
    
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        public long PersonalNummer { get; set; }
        public string PersonalName { get; set; }
        /// <summary>
        /// PersonalAustrittsdatum is nullable, so an entry may have no exit date.
        /// </summary>
        public Nullable<System.DateTime> PersonalAustrittsdatum { get; set; }
        public string InitMailQueryGuid { get; set; }
        public string InitMailQueryMnemotik { get; set; }
        public Nullable<bool> InitKomplett { get; set; }
        public bool Status { get; set; }
    
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual ICollection<FirmenKundenPersonal_Personalbogen> FirmenKundenPersonal_Personalbogen { get; set; }
    }
}
