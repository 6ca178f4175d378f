/*
 * Describes one software entry by Name, Hersteller and HerstellerLink, an interface path, a
 * LizenzDatei and a Dlls string. It gathers the Firmen, LizenzModule and Personalbogen rows tied
 * to it.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public partial class StandardSoftware
    {
        /// <summary>
        /// All three sets start empty, so a new row can collect related rows at once.
        /// </summary>
        public StandardSoftware()
        {
            this.Firmen = new HashSet<Firmen>();
            this.LizenzModule = new HashSet<LizenzModule>();
            this.Personalbogen = new HashSet<Personalbogen>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Hersteller { get; set; }
        public string HerstellerLink { get; set; }
        public string StandardPfadSchnittstelle { get; set; }
        public string LizenzDatei { get; set; }
        public string Dlls { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Firmen> Firmen { get; set; }
        public virtual ICollection<LizenzModule> LizenzModule { get; set; }
        public virtual ICollection<Personalbogen> Personalbogen { get; set; }
    }
}
