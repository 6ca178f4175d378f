/*
 * Names a module. Its Einarbeitung_Modulplan collection starts empty and holds the plan entries
 * linked to this name.
 */
using System.Collections.Generic;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System.Collections.Generic;
    
    public partial class Einarbeitung_Modulname
    {
        public Einarbeitung_Modulname()
        {
            this.Einarbeitung_Modulplan = new HashSet<Einarbeitung_Modulplan>();
        }
    
        public long ID { get; set; }
        public string Modulname { get; set; }
    
        public virtual ICollection<Einarbeitung_Modulplan> Einarbeitung_Modulplan { get; set; }
    }
}
