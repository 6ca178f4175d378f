/*
 * Holds a FirmenKunden-specific Lohnarten entry with its own name, description, unit and integer
 * value.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class FirmenKunden_Lohnarten
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        /// <summary>
        /// Nullable, so an entry can exist with no Lohnarten row behind it, while
        /// LohnartenEinheitenId below is required.
        /// </summary>
        public Nullable<long> LohnartenId { get; set; }
        public long LohnartenEinheitenId { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public int Wert { get; set; }
    
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual Lohnarten Lohnarten { get; set; }
        public virtual LohnartenEinheiten LohnartenEinheiten { get; set; }
    }
}
