/*
 * Holds one tab page for an Anwendungen row, with Name, Beschreibung and a showTeamleiter flag
 * that starts false on a new instance.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class AnwendungenTabPages
    {
        public long Id { get; set; }
        public long AnwendungenId { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public bool showTeamleiter { get; set; }
    
        public virtual Anwendungen Anwendungen { get; set; }
    }
}
