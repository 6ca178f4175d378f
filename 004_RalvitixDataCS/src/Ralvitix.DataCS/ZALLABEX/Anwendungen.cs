/*
 * Defines the Anwendungen entity with Name, AssemblyGuid text and two flags. It has four
 * collection navigations: user links, Mandanten links, settings rows and tab pages. The
 * constructor gives each collection an empty HashSet, so a new instance can take children without
 * null checks.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    using System.Collections.Generic;
    
    public partial class Anwendungen
    {
        public Anwendungen()
        {
            this.Anwender_Anwendungen = new HashSet<Anwender_Anwendungen>();
            this.Anwendungen_Mandanten = new HashSet<Anwendungen_Mandanten>();
            this.AnwendungenEinstellungen = new HashSet<AnwendungenEinstellungen>();
            this.AnwendungenTabPages = new HashSet<AnwendungenTabPages>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string AssemblyGuid { get; set; }
        /// <summary>
        /// Status is nullable and Extern is not. A null Status is therefore a third state apart
        /// from false, while Extern starts false.
        /// </summary>
        public Nullable<bool> Status { get; set; }
        public bool Extern { get; set; }
    
        public virtual ICollection<Anwender_Anwendungen> Anwender_Anwendungen { get; set; }
        public virtual ICollection<Anwendungen_Mandanten> Anwendungen_Mandanten { get; set; }
        public virtual ICollection<AnwendungenEinstellungen> AnwendungenEinstellungen { get; set; }
        public virtual ICollection<AnwendungenTabPages> AnwendungenTabPages { get; set; }
    }
}
