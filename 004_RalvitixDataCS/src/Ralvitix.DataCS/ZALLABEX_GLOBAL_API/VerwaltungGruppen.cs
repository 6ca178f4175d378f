/*
 * A named group for a Firmen row with a Beschreibung and a status, carrying the same Tabs and
 * Menue strings that Verwaltung has.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public partial class VerwaltungGruppen
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Tabs { get; set; }
        public string Menue { get; set; }
        public bool Status { get; set; }
    
        public virtual Firmen Firmen { get; set; }
    }
}
