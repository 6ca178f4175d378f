/*
 * A join row that ties one Anwender to one SayHelloNachrichten entry; AnwenderId and
 * SayHelloNachrichtId back its two navigation references.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class Anwender_SayHelloNachrichten
    {
        public long Id { get; set; }
        public long AnwenderId { get; set; }
        public long SayHelloNachrichtId { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual SayHelloNachrichten SayHelloNachrichten { get; set; }
    }
}
