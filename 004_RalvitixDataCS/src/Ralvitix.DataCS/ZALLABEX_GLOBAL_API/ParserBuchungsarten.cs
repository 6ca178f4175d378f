/*
 * Names one booking type with a Beschreibung, a Wert string and a status, referenced by
 * Parser_Firmen and Parser_FirmenKunden rows through their ParserBuchungsartenId.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public partial class ParserBuchungsarten
    {
        /// <summary>
        /// Both sets start empty, so adding related rows never meets a null.
        /// </summary>
        public ParserBuchungsarten()
        {
            this.Parser_Firmen = new HashSet<Parser_Firmen>();
            this.Parser_FirmenKunden = new HashSet<Parser_FirmenKunden>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Wert { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Parser_Firmen> Parser_Firmen { get; set; }
        public virtual ICollection<Parser_FirmenKunden> Parser_FirmenKunden { get; set; }
    }
}
