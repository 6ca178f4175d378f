/*
 * A Name and Wert pair with an optional TagDifferenz, attached to one
 * Parser_FirmenKundenKonfiguration row through ParserFirmenKonfigurationId.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class Parser_FirmenKundenKonfigurationWerte
    {
        public long Id { get; set; }
        /// <summary>
        /// Nullable, so a value row may exist with no parent configuration.
        /// </summary>
        public Nullable<long> ParserFirmenKonfigurationId { get; set; }
        public string Name { get; set; }
        public string Wert { get; set; }
        public Nullable<long> TagDifferenz { get; set; }
    
        public virtual Parser_FirmenKundenKonfiguration Parser_FirmenKundenKonfiguration { get; set; }
    }
}
