namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Holds one KontenRahmen with a name and a label, and the Konten rows that belong to it
    /// through their required KontenrahmenId.
    /// </summary>
    public class KontenRahmen
    {
        public KontenRahmen()
        {
            this.Konten = new HashSet<Konten>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Bezeichnung { get; set; }
    
        public virtual ICollection<Konten> Konten { get; set; }
    }
}
