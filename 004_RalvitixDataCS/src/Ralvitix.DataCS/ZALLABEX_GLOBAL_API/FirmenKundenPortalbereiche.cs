/*
 * Holds one named area of a FirmenKunden row, with a MailSchluessel and two labels, one marked
 * Lokal and one marked Portal.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public class FirmenKundenPortalbereiche
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        public string MailSchluessel { get; set; }
        public string BezeichnungLokal { get; set; }
        public string BezeichnungPortal { get; set; }
    
        public virtual FirmenKunden FirmenKunden { get; set; }
    }
}
