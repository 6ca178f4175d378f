/*
 * Defines a file type with Name, Endung and flags for Teams and ReEingang documents. Its Parser
 * collection starts as an empty HashSet and gathers the Parser rows linked to this type.
 */
using System.Collections.Generic;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System.Collections.Generic;
    
    public partial class DateiArten
    {
        public DateiArten()
        {
            this.Parser = new HashSet<Parser>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Endung { get; set; }
        public bool istTeamsDokument { get; set; }
        public bool istReEingangsDokument { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Parser> Parser { get; set; }
    }
}
