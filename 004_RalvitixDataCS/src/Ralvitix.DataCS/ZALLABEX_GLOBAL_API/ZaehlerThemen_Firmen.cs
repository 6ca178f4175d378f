/*
 * A join row in the global API namespace that links a ZaehlerThemen entry to a Firmen entry
 * through their ids and navigations.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public partial class ZaehlerThemen_Firmen
    {
        public long Id { get; set; }
        public long ZaehlerThemenId { get; set; }
        public long FirmenId { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual ZaehlerThemen ZaehlerThemen { get; set; }
    }
}
