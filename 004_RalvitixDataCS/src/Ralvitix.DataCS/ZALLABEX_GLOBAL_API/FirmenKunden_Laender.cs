/*
 * Links a FirmenKunden row to a Laender row and stores the UmsatzSteuerId that the FirmenKunden
 * row holds for that Laender row.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public class FirmenKunden_Laender
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        public long LaenderId { get; set; }
        public string UmsatzSteuerId { get; set; }
    
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual Laender Laender { get; set; }
    }
}
