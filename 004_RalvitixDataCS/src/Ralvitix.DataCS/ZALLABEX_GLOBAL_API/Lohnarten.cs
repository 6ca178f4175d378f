namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Holds one Lohnarten entry with a name, description, Konto string and a required
    /// LohnartenEinheiten unit. It collects the FirmenKunden_Lohnarten and
    /// FirmenKundenLohnlisten_Lohnarten rows that refer to it.
    /// </summary>
    public class Lohnarten
    {
        public Lohnarten()
        {
            this.FirmenKunden_Lohnarten = new HashSet<FirmenKunden_Lohnarten>();
            this.FirmenKundenLohnlisten_Lohnarten = new HashSet<FirmenKundenLohnlisten_Lohnarten>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        /// <summary>
        /// Konto is a string, not a link to the Konten entity.
        /// </summary>
        public string Konto { get; set; }
        public long LohnartenEinheitenId { get; set; }
    
        public virtual ICollection<FirmenKunden_Lohnarten> FirmenKunden_Lohnarten { get; set; }
        public virtual ICollection<FirmenKundenLohnlisten_Lohnarten> FirmenKundenLohnlisten_Lohnarten { get; set; }
        public virtual LohnartenEinheiten LohnartenEinheiten { get; set; }
    }
}
