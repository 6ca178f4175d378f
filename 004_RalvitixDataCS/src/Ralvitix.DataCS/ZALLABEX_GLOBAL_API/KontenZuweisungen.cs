namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    /// <summary>
    /// Assigns an integer Wert to one Konten row for a specific Firmen and FirmenKunden pair,
    /// optionally limited to a span from GueltigAb to GueltigBis.
    /// </summary>
    public class KontenZuweisungen
    {
        public long Id { get; set; }
        public long KontenId { get; set; }
        public long FirmenId { get; set; }
        public long FirmenKundenId { get; set; }
        public int Wert { get; set; }
        /// <summary>
        /// Both bounds are nullable, so either may be unset.
        /// </summary>
        public Nullable<System.DateTime> GueltigAb { get; set; }
        public Nullable<System.DateTime> GueltigBis { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual Konten Konten { get; set; }
    }
}
