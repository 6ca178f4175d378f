/*
 * Assigns one Preislisten row to one Firmen row under one PreislistenArten type; all three ids are
 * required longs.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public partial class Preislisten_Firmen
    {
        public long Id { get; set; }
        public long PreislistenId { get; set; }
        public long FirmenId { get; set; }
        public long PreislistenArtId { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual Preislisten Preislisten { get; set; }
        public virtual PreislistenArten PreislistenArten { get; set; }
    }
}
