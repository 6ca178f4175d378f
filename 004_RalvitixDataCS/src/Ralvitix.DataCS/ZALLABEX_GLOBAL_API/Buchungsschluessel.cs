/*
 * Entity for a booking key with name, description and an integer value, linked to its company
 * assignments. The collection starts as an empty HashSet.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public class Buchungsschluessel
    {
        public Buchungsschluessel()
        {
            this.Firmen_Buchungsschluessel = new HashSet<Firmen_Buchungsschluessel>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public int Wert { get; set; }
    
        public virtual ICollection<Firmen_Buchungsschluessel> Firmen_Buchungsschluessel { get; set; }
    }
}
