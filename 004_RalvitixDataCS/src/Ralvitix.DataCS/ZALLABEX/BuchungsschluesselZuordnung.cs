/*
 * Assigns a Buchungsschluessel number of one Mandanten entry to a Kontoarten entry, holding each
 * link as an id plus a navigation reference.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class BuchungsschluesselZuordnung
    {
        public long Id { get; set; }
        public long MandantId { get; set; }
        public long Buchungsschluessel { get; set; }
        public long KontoArtenId { get; set; }
    
        public virtual Kontoarten Kontoarten { get; set; }
        public virtual Mandanten Mandanten { get; set; }
    }
}
