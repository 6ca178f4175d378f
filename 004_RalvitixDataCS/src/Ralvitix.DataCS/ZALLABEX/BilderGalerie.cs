/*
 * Defines a gallery entity with Name, Beschreibung and a Status flag. Its GalerieBilderMap
 * collection starts as an empty HashSet; BilderKatalog carries the same map type on its own side.
 */
using System.Collections.Generic;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System.Collections.Generic;
    
    public partial class BilderGalerie
    {
        public BilderGalerie()
        {
            this.GalerieBilderMap = new HashSet<GalerieBilderMap>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<GalerieBilderMap> GalerieBilderMap { get; set; }
    }
}
