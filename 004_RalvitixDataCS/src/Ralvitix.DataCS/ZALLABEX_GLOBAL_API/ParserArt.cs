/*
 * A named parser type with a status flag; its constructor starts the Parser set empty so parsers
 * of this type can be added at once.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public partial class ParserArt
    {
        public ParserArt()
        {
            this.Parser = new HashSet<Parser>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Parser> Parser { get; set; }
    }
}
