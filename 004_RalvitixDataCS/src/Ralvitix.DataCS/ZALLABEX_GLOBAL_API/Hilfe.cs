/*
 * Holds one help text under a topic, tied to a single Laender row through LaenderId.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public class Hilfe
    {
        public long Id { get; set; }
        public long LaenderId { get; set; }
        public string Thema { get; set; }
        public string Text { get; set; }
    
        public virtual Laender Laender { get; set; }
    }
}
