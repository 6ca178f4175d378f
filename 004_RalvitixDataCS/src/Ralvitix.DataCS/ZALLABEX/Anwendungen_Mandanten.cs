/*
 * A join row that links one Anwendungen entry to one Mandanten entry through MandantenId and
 * AnwendungenId, each with its navigation.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class Anwendungen_Mandanten
    {
        public long Id { get; set; }
        public long MandantenId { get; set; }
        public long AnwendungenId { get; set; }
    
        public virtual Anwendungen Anwendungen { get; set; }
        public virtual Mandanten Mandanten { get; set; }
    }
}
