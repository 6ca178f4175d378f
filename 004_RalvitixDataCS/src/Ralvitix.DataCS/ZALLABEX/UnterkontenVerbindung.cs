/*
 * Links a main account to a sub-account by their ids, with two Konten_Standard references for the
 * two sides.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class UnterkontenVerbindung
    {
        public long ID { get; set; }
        public long HauptKontoID { get; set; }
        public long UnkerkontoID { get; set; }
    
        public virtual Konten_Standard Konten_Standard { get; set; }
        public virtual Konten_Standard Konten_Standard1 { get; set; }
    }
}
