/*
 * Links one Anwender to one Anwendungen row through two id columns, each paired with a navigation
 * reference.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class Anwender_Anwendungen
    {
        public long Id { get; set; }
        public long AnwenderId { get; set; }
        public long AnwendungenId { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual Anwendungen Anwendungen { get; set; }
    }
}
