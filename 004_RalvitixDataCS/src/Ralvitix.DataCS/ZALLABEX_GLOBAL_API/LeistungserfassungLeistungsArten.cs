namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Holds one kind of entry that a Firmen row defines, with a name, description and status, and
    /// collects the LeistungserfassungLeistungsErfassungen rows recorded under it.
    /// </summary>
    public class LeistungserfassungLeistungsArten
    {
        /// <summary>
        /// Starts the entries collection empty so a new kind can take entries at once.
        /// </summary>
        public LeistungserfassungLeistungsArten()
        {
            this.LeistungserfassungLeistungsErfassungen = new HashSet<LeistungserfassungLeistungsErfassungen>();
        }
    
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public bool Status { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual ICollection<LeistungserfassungLeistungsErfassungen> LeistungserfassungLeistungsErfassungen { get; set; }
    }
}
