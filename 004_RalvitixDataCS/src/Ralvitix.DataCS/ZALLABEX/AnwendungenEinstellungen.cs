/*
 * Holds one named setting for an Anwendungen entry. Art and the four string slots Wert1 to Wert4
 * keep its values as text, so any conversion happens in the calling code.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class AnwendungenEinstellungen
    {
        public long Id { get; set; }
        public long AnwendungenId { get; set; }
        public string Name { get; set; }
        public string Art { get; set; }
        public string Wert1 { get; set; }
        public string Wert2 { get; set; }
        public string Wert3 { get; set; }
        public string Wert4 { get; set; }
    
        public virtual Anwendungen Anwendungen { get; set; }
    }
}
