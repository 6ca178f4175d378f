namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Names one KontenArten category and lists both the Konten rows and the KontenEigenschaften
    /// that refer to it.
    /// </summary>
    public class KontenArten
    {
        /// <summary>
        /// Starts both collections empty.
        /// </summary>
        public KontenArten()
        {
            this.Konten = new HashSet<Konten>();
            this.KontenEigenschaften = new HashSet<KontenEigenschaften>();
        }
    
        public long Id { get; set; }
        public string Bezeichnung { get; set; }
    
        public virtual ICollection<Konten> Konten { get; set; }
        public virtual ICollection<KontenEigenschaften> KontenEigenschaften { get; set; }
    }
}
