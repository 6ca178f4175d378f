namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    /// <summary>
    /// Holds a string Wert for one Konten row. Because both ids are nullable, it can be scoped to a
    /// Firmen row, a FirmenKunden row, both, or neither.
    /// </summary>
    public class KontenPrompts
    {
        public long Id { get; set; }
        public long KontenId { get; set; }
        public Nullable<long> FirmenId { get; set; }
        public Nullable<long> FirmenKundenId { get; set; }
        public string Wert { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual Konten Konten { get; set; }
    }
}
