/*
 * Entity for an address type with a name and two short codes, linked to firm addresses, number
 * ranges and number range returns. The constructor fills each of the three collections with an
 * empty HashSet, so items can be added at once without a null check.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public class AdressArten
    {
        public AdressArten()
        {
            this.FirmenAdressen = new HashSet<FirmenAdressen>();
            this.Nummernkreise = new HashSet<Nummernkreise>();
            this.NummernkreiseRueckgaben = new HashSet<NummernkreiseRueckgaben>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Kuerzel { get; set; }
        public string KuerzelRechnung { get; set; }
    
        public virtual ICollection<FirmenAdressen> FirmenAdressen { get; set; }
        public virtual ICollection<Nummernkreise> Nummernkreise { get; set; }
        public virtual ICollection<NummernkreiseRueckgaben> NummernkreiseRueckgaben { get; set; }
    }
}
