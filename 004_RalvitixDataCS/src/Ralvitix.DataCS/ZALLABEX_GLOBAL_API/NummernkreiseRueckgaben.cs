/*
 * Holds one record keyed by an AdressArten id and an int Jahr, with an int Nummer, and links to
 * that AdressArten row.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public partial class NummernkreiseRueckgaben
    {
        public long Id { get; set; }
        public long AdressArtId { get; set; }
        public int Jahr { get; set; }
        public int Nummer { get; set; }
    
        public virtual AdressArten AdressArten { get; set; }
    }
}
