namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Holds one labelled filter and the Konten rows assigned to it.
    /// </summary>
    public class KontenFilter
    {
        public KontenFilter()
        {
            this.Konten = new HashSet<Konten>();
        }
    
        public long Id { get; set; }
        public string Bezeichnung { get; set; }
    
        public virtual ICollection<Konten> Konten { get; set; }
    }
}
