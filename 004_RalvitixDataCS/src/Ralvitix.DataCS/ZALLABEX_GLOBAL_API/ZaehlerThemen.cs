/*
 * A named counter topic with a status, gathering its Zaehler rows and ZaehlerThemen_Firmen rows.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public partial class ZaehlerThemen
    {
        /// <summary>
        /// Both sets start empty, so related rows can be added without a null check.
        /// </summary>
        public ZaehlerThemen()
        {
            this.Zaehler = new HashSet<Zaehler>();
            this.ZaehlerThemen_Firmen = new HashSet<ZaehlerThemen_Firmen>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Zaehler> Zaehler { get; set; }
        public virtual ICollection<ZaehlerThemen_Firmen> ZaehlerThemen_Firmen { get; set; }
    }
}
