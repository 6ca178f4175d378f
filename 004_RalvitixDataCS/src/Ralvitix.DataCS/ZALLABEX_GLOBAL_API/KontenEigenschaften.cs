namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Holds one named property that belongs to exactly one KontenArten row through the required
    /// KontoArtId, and lists the Konten rows that use it.
    /// </summary>
    public class KontenEigenschaften
    {
        public KontenEigenschaften()
        {
            this.Konten = new HashSet<Konten>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public long KontoArtId { get; set; }
    
        public virtual ICollection<Konten> Konten { get; set; }
        public virtual KontenArten KontenArten { get; set; }
    }
}
