/*
 * A Thema name with a status flag; its constructor starts the SupportTickets set empty so tickets
 * can be attached at once.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public partial class SupportTicketsThema
    {
        public SupportTicketsThema()
        {
            this.SupportTickets = new HashSet<SupportTickets>();
        }
    
        public long Id { get; set; }
        public string Thema { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<SupportTickets> SupportTickets { get; set; }
    }
}
