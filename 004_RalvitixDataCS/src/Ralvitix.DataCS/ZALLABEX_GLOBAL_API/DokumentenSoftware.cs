/*
 * Entity for document software with name, vendor, vendor link, a string of DLL names and a status
 * flag, linked to the companies using it. The company collection starts as an empty HashSet.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public class DokumentenSoftware
    {
        public DokumentenSoftware()
        {
            this.Firmen = new HashSet<Firmen>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Hersteller { get; set; }
        public string HerstellerLink { get; set; }
        public string Dlls { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Firmen> Firmen { get; set; }
    }
}
