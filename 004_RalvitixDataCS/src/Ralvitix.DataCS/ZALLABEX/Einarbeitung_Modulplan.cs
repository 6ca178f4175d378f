/*
 * Defines one module plan entry with an optional module name link, Modulindex, Betreff, Text and
 * Buendeln text. It gathers its video links through Einarbeitung_Conct_Video_Modulplan and its
 * scheduled deliveries through Einarbeitung_Tagesplan. Both collections start as empty HashSets.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    using System.Collections.Generic;
    
    public partial class Einarbeitung_Modulplan
    {
        public Einarbeitung_Modulplan()
        {
            this.Einarbeitung_Conct_Video_Modulplan = new HashSet<Einarbeitung_Conct_Video_Modulplan>();
            this.Einarbeitung_Tagesplan = new HashSet<Einarbeitung_Tagesplan>();
        }
    
        public long ID { get; set; }
        public Nullable<long> ModulnameID { get; set; }
        public Nullable<long> Modulindex { get; set; }
        public string Betreff { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Videos is a nullable long stored next to the video link collection, and nothing in this
        /// class ties its value to that collection's count.
        /// </summary>
        public Nullable<long> Videos { get; set; }
        public string Buendeln { get; set; }
    
        public virtual ICollection<Einarbeitung_Conct_Video_Modulplan> Einarbeitung_Conct_Video_Modulplan { get; set; }
        public virtual Einarbeitung_Modulname Einarbeitung_Modulname { get; set; }
        public virtual ICollection<Einarbeitung_Tagesplan> Einarbeitung_Tagesplan { get; set; }
    }
}
