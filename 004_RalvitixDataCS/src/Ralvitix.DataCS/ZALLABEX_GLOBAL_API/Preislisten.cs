/*
 * A named price list with rows of Anzahl and Preis in PreislistenZeilen, the values
 * UeberhangSchrittgroesse and UeberhangPreis, and the flat PreisProBeleg and PreisProImport. It is
 * linked to companies through Preislisten_Firmen and to types through PreislistenStandards.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public partial class Preislisten
    {
        /// <summary>
        /// All three sets start empty, so a new list can take rows without a null check.
        /// </summary>
        public Preislisten()
        {
            this.Preislisten_Firmen = new HashSet<Preislisten_Firmen>();
            this.PreislistenStandards = new HashSet<PreislistenStandards>();
            this.PreislistenZeilen = new HashSet<PreislistenZeilen>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        /// <summary>
        /// The step is an int and the prices are decimals, which keep base-10 amounts such as 0.10
        /// exact.
        /// </summary>
        public int UeberhangSchrittgroesse { get; set; }
        public decimal UeberhangPreis { get; set; }
        public decimal PreisProBeleg { get; set; }
        public decimal PreisProImport { get; set; }
    
        public virtual ICollection<Preislisten_Firmen> Preislisten_Firmen { get; set; }
        public virtual ICollection<PreislistenStandards> PreislistenStandards { get; set; }
        public virtual ICollection<PreislistenZeilen> PreislistenZeilen { get; set; }
    }
}
