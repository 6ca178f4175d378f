/*
 * Represents a user account of a company, with name, mail, password, admin flag and active status,
 * tied to its company by FirmenId.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    public class FirmenAnwender
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string KurzName { get; set; }
        public string Vorname { get; set; }
        public string Nachname { get; set; }
        public string Mail { get; set; }
        public string Passwort { get; set; }
        public bool IstAdmin { get; set; }
        public bool Status { get; set; }
        /// <summary>
        /// Nullable, so a user can be stored without a number; null means none, while 0 would be an
        /// actual value.
        /// </summary>
        public Nullable<int> AddisonMitarbeiterNr { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual ICollection<LeistungserfassungLeistungsErfassungen> LeistungserfassungLeistungsErfassungen { get; set; }
        public virtual ICollection<Textbausteine> Textbausteine { get; set; }
    
        /// <summary>
        /// Both collections start empty so time entries and text blocks can be added to a fresh
        /// user at once; the Firmen reference stays null until set.
        /// </summary>
        public FirmenAnwender()
        {
            this.LeistungserfassungLeistungsErfassungen = new HashSet<LeistungserfassungLeistungsErfassungen>();
            this.Textbausteine = new HashSet<Textbausteine>();
        }
    }
}
