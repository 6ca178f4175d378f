/*
 * Holds one Start-to-Ende date span of a FirmenKundenStammdaten record, together with the
 * Kontenrahmen number used in that span.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class FirmenKundenStammdatenWirtschaftsjahre
    {
        public long Id { get; set; }
        public long FirmenKundenStammdatenId { get; set; }
        public System.DateTime Start { get; set; }
        public System.DateTime Ende { get; set; }
        /// <summary>
        /// Kontenrahmen is a plain int, not a link to the KontenRahmen entity.
        /// </summary>
        public int Kontenrahmen { get; set; }
    
        public virtual FirmenKundenStammdaten FirmenKundenStammdaten { get; set; }
    }
}
