/*
 * Stores one postal address of a company, typed by an AdressArten row and placed in a Laender row;
 * the three long ids hold the keys of the three references below.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public class FirmenAdressen
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long AdressArtId { get; set; }
        public long LandId { get; set; }
        public string Strasse { get; set; }
        public string PLZ { get; set; }
        public string Stadt { get; set; }
    
        public virtual AdressArten AdressArten { get; set; }
        public virtual Firmen Firmen { get; set; }
        public virtual Laender Laender { get; set; }
    }
}
