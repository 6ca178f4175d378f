/*
 * Describes one KaConnectZahlungsarten option with a name, description, icon, status and a
 * NurFuerFirmen flag. It also collects the KaConnectUser_KaConnectDienste bookings that use it.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public class KaConnectZahlungsarten
    {
        /// <summary>
        /// Starts the bookings collection empty so a new instance can take links at once.
        /// </summary>
        public KaConnectZahlungsarten()
        {
            this.KaConnectUser_KaConnectDienste = new HashSet<KaConnectUser_KaConnectDienste>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Icon { get; set; }
        public bool NurFuerFirmen { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<KaConnectUser_KaConnectDienste> KaConnectUser_KaConnectDienste { get; set; }
    }
}
