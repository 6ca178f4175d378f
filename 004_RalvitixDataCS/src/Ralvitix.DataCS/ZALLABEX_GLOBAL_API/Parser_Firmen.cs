/*
 * Links one Parser to one Firmen row under a ParserBuchungsarten type, from a required StartDatum
 * to an optional BeendetDatum, with a Wert string. It also gathers the
 * Parser_FirmenKundenKonfiguration rows that point back to it.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    public partial class Parser_Firmen
    {
        public Parser_Firmen()
        {
            this.Parser_FirmenKundenKonfiguration = new HashSet<Parser_FirmenKundenKonfiguration>();
        }
    
        public long Id { get; set; }
        public long ParserId { get; set; }
        public long FirmenId { get; set; }
        public System.DateTime StartDatum { get; set; }
        /// <summary>
        /// A null BeendetDatum leaves the link without an end date; StartDatum here cannot be null,
        /// unlike in Parser_FirmenKunden.
        /// </summary>
        public Nullable<System.DateTime> BeendetDatum { get; set; }
        public long ParserBuchungsartenId { get; set; }
        public string Wert { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual Parser Parser { get; set; }
        public virtual ParserBuchungsarten ParserBuchungsarten { get; set; }
        public virtual ICollection<Parser_FirmenKundenKonfiguration> Parser_FirmenKundenKonfiguration { get; set; }
    }
}
