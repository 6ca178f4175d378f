/*
 * Defines a classification with a short and a full name. It holds two separate Einarbeitung_Video
 * collections that match the two Klassifizierung references on Einarbeitung_Video. Both start as
 * empty HashSets, so neither is null on a new instance.
 */
using System.Collections.Generic;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System.Collections.Generic;
    
    public partial class Einarbeitung_Klassifizierung
    {
        public Einarbeitung_Klassifizierung()
        {
            this.Einarbeitung_Video = new HashSet<Einarbeitung_Video>();
            this.Einarbeitung_Video1 = new HashSet<Einarbeitung_Video>();
        }
    
        public long id { get; set; }
        public string Kurzbezeichnung { get; set; }
        public string Bezeichnung { get; set; }
    
        public virtual ICollection<Einarbeitung_Video> Einarbeitung_Video { get; set; }
        public virtual ICollection<Einarbeitung_Video> Einarbeitung_Video1 { get; set; }
    }
}
