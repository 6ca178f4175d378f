/*
 * Links its own id to one company through FirmenId and the Firmen navigation property.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public class CompanyPortalCheck
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
    
        public virtual Firmen Firmen { get; set; }
    }
}
