namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Names one unit and collects both the Lohnarten and the FirmenKunden_Lohnarten rows that use
    /// it; each of those two types holds a required LohnartenEinheitenId.
    /// </summary>
    public class LohnartenEinheiten
    {
        public LohnartenEinheiten()
        {
            this.FirmenKunden_Lohnarten = new HashSet<FirmenKunden_Lohnarten>();
            this.Lohnarten = new HashSet<Lohnarten>();
        }
    
        public long Id { get; set; }
        public string Bezeichnung { get; set; }
    
        public virtual ICollection<FirmenKunden_Lohnarten> FirmenKunden_Lohnarten { get; set; }
        public virtual ICollection<Lohnarten> Lohnarten { get; set; }
    }
}
