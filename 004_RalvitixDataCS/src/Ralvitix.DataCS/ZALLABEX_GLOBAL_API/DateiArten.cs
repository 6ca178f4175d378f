/*
 * Entity for a file type with name, extension, a document flag and a status that may be null,
 * linked to services and parsers. Both collections start as empty HashSets.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    public class DateiArten
    {
        public DateiArten()
        {
            this.KaConnectDienste = new HashSet<KaConnectDienste>();
            this.Parser = new HashSet<Parser>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Endung { get; set; }
        public bool istBeleg { get; set; }
        public Nullable<bool> Status { get; set; }
    
        public virtual ICollection<KaConnectDienste> KaConnectDienste { get; set; }
        public virtual ICollection<Parser> Parser { get; set; }
    }
}
