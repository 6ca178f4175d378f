/*
 * A named price list type, referenced by Preislisten_Firmen and PreislistenStandards rows through
 * their PreislistenArtId.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public partial class PreislistenArten
    {
        /// <summary>
        /// Both sets start empty, so related rows can be added without a null check.
        /// </summary>
        public PreislistenArten()
        {
            this.Preislisten_Firmen = new HashSet<Preislisten_Firmen>();
            this.PreislistenStandards = new HashSet<PreislistenStandards>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
    
        public virtual ICollection<Preislisten_Firmen> Preislisten_Firmen { get; set; }
        public virtual ICollection<PreislistenStandards> PreislistenStandards { get; set; }
    }
}
