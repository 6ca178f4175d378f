/*
 * One configuration Wert with an optional TagDifferenz. It can refer to a Parser_Firmen row, a
 * Parser_FirmenKunden row or a FirmenKunden row, each through its own nullable id. Named values
 * belong to it through Parser_FirmenKundenKonfigurationWerte.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    public partial class Parser_FirmenKundenKonfiguration
    {
        /// <summary>
        /// Starts the value set empty, so named values can be attached at once.
        /// </summary>
        public Parser_FirmenKundenKonfiguration()
        {
            this.Parser_FirmenKundenKonfigurationWerte = new HashSet<Parser_FirmenKundenKonfigurationWerte>();
        }
    
        public long Id { get; set; }
        /// <summary>
        /// FirmenId has no matching navigation property in this class, unlike the other three ids.
        /// </summary>
        public Nullable<long> FirmenId { get; set; }
        public Nullable<long> FirmenKundenId { get; set; }
        public Nullable<long> Parser_FirmenId { get; set; }
        public string Wert { get; set; }
        public Nullable<long> TagDifferenz { get; set; }
        public Nullable<long> Parser_FirmenKundenId { get; set; }
    
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual Parser_Firmen Parser_Firmen { get; set; }
        public virtual Parser_FirmenKunden Parser_FirmenKunden { get; set; }
        public virtual ICollection<Parser_FirmenKundenKonfigurationWerte> Parser_FirmenKundenKonfigurationWerte { get; set; }
    }
}
