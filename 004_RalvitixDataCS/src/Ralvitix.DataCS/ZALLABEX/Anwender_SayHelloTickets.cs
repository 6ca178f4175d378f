/*
 * A join row that ties one Anwender to one SayHelloTickets entry through AnwenderId,
 * SayHelloTicketId and their navigation references.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class Anwender_SayHelloTickets
    {
        public long Id { get; set; }
        public long AnwenderId { get; set; }
        public long SayHelloTicketId { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual SayHelloTickets SayHelloTickets { get; set; }
    }
}
