/*
 * Defines a video with Titel, Beschreibung, Link and an optional TimeSpan length.
 * KlassifizierungsID is nullable, and two separate Klassifizierung references follow. The module
 * plan link collection starts empty.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    using System.Collections.Generic;
    
    public partial class Einarbeitung_Video
    {
        public Einarbeitung_Video()
        {
            this.Einarbeitung_Conct_Video_Modulplan = new HashSet<Einarbeitung_Conct_Video_Modulplan>();
        }
    
        public long ID { get; set; }
        public Nullable<long> KlassifizierungsID { get; set; }
        public string Titel { get; set; }
        public string Beschreibung { get; set; }
        public Nullable<System.TimeSpan> Zeit { get; set; }
        public string Link { get; set; }
    
        public virtual ICollection<Einarbeitung_Conct_Video_Modulplan> Einarbeitung_Conct_Video_Modulplan { get; set; }
        public virtual Einarbeitung_Klassifizierung Einarbeitung_Klassifizierung { get; set; }
        /// <summary>
        /// This reference is a separate relationship from Einarbeitung_Klassifizierung above, so
        /// setting one leaves the other unchanged.
        /// </summary>
        public virtual Einarbeitung_Klassifizierung Einarbeitung_Klassifizierung1 { get; set; }
    }
}
