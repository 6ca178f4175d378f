/*
 * Holds the string value that one FirmenKundenPersonal row has for one Personalbogen entry,
 * linking the two by id and by navigation reference.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public class FirmenKundenPersonal_Personalbogen
    {
        public long Id { get; set; }
        public long FirmenKundenPersonalId { get; set; }
        public long PersonalbogenId { get; set; }
        public string Wert { get; set; }
    
        public virtual FirmenKundenPersonal FirmenKundenPersonal { get; set; }
        public virtual Personalbogen Personalbogen { get; set; }
    }
}
