/*
 * Describes one KaConnect service with a name, description, DateiArten link, class name, icon and
 * status. It also collects the KaConnectUser_KaConnectDienste rows that reference it.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public class KaConnectDienste
    {
        /// <summary>
        /// Starts the link collection empty so a new service can be linked to users without a null
        /// check.
        /// </summary>
        public KaConnectDienste()
        {
            this.KaConnectUser_KaConnectDienste = new HashSet<KaConnectUser_KaConnectDienste>();
        }
    
        public long Id { get; set; }
        public string DienstName { get; set; }
        public string DienstBeschreibung { get; set; }
        public long DateiArtenId { get; set; }
        public string KlassenName { get; set; }
        public string Icon { get; set; }
        public bool Status { get; set; }
    
        public virtual DateiArten DateiArten { get; set; }
        public virtual ICollection<KaConnectUser_KaConnectDienste> KaConnectUser_KaConnectDienste { get; set; }
    }
}
