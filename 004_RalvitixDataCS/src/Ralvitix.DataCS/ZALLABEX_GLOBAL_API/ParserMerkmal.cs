/*
 * Pairs a Merkmal string with a Regex string for the Parser given by ParserId.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public partial class ParserMerkmal
    {
        public long Id { get; set; }
        public long ParserId { get; set; }
        public string Merkmal { get; set; }
        public string Regex { get; set; }
    
        public virtual Parser Parser { get; set; }
    }
}
