/*
 * Assigns an integer value to one Buchungsschluessel for one Firmen row, linking both by id and by
 * navigation reference.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public class Firmen_Buchungsschluessel
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long BuchungsschluesselId { get; set; }
        public int Wert { get; set; }
    
        public virtual Buchungsschluessel Buchungsschluessel { get; set; }
        public virtual Firmen Firmen { get; set; }
    }
}
