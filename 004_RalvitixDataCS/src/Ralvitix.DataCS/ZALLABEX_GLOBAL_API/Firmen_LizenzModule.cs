/*
 * Links one Firmen row to one LizenzModule row, with a Status flag on the link itself.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public class Firmen_LizenzModule
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long LizenzModuleId { get; set; }
        public bool Status { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual LizenzModule LizenzModule { get; set; }
    }
}
