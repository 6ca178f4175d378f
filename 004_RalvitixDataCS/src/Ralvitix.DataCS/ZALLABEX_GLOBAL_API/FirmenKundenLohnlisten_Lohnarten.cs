/*
 * Holds one link between a FirmenKundenLohnlisten row and a Lohnarten row, both by id and by
 * navigation reference, with a sort position and an optional integer value.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class FirmenKundenLohnlisten_Lohnarten
    {
        public long Id { get; set; }
        public long FirmenKundenLohnlistenId { get; set; }
        public long LohnartenId { get; set; }
        /// <summary>
        /// Sortierung is a non-nullable int, so a new link sorts at 0 until it is set, while Wert
        /// below may stay null.
        /// </summary>
        public int Sortierung { get; set; }
        public Nullable<int> Wert { get; set; }
    
        public virtual FirmenKundenLohnlisten FirmenKundenLohnlisten { get; set; }
        public virtual Lohnarten Lohnarten { get; set; }
    }
}
