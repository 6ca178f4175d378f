/*
 * A Bundeslaender row with Name, Kuerzel and Hauptstadt text; it belongs to one Laender row
 * through LaenderId and its navigation.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class Bundeslaender
    {
        public long Id { get; set; }
        public long LaenderId { get; set; }
        public string Name { get; set; }
        public string Kuerzel { get; set; }
        public string Hauptstadt { get; set; }
    
        public virtual Laender Laender { get; set; }
    }
}
