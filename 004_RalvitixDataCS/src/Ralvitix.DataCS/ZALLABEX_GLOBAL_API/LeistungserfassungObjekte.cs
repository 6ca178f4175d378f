namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Holds one object of a Firmen row, with a name, number, notes and status. It collects both
    /// the LeistungserfassungLeistungsErfassungen entries booked against it and its
    /// LeistungserfassungObjekteKontoangaben rows.
    /// </summary>
    public class LeistungserfassungObjekte
    {
        /// <summary>
        /// Starts both collections empty so entries and Kontoangaben can be added to a new
        /// instance.
        /// </summary>
        public LeistungserfassungObjekte()
        {
            this.LeistungserfassungLeistungsErfassungen = new HashSet<LeistungserfassungLeistungsErfassungen>();
            this.LeistungserfassungObjekteKontoangaben = new HashSet<LeistungserfassungObjekteKontoangaben>();
        }
    
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nummer is a string, so leading zeros and non-digit characters are kept exactly as
        /// entered.
        /// </summary>
        public string Nummer { get; set; }
        public string Notizen { get; set; }
        public bool Status { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual ICollection<LeistungserfassungLeistungsErfassungen> LeistungserfassungLeistungsErfassungen { get; set; }
        public virtual ICollection<LeistungserfassungObjekteKontoangaben> LeistungserfassungObjekteKontoangaben { get; set; }
    }
}
