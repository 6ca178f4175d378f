/*
 * Pairs one Preislisten row with one PreislistenArten row through two required ids and holds no
 * other data.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public partial class PreislistenStandards
    {
        public long Id { get; set; }
        public long PreislistenId { get; set; }
        public long PreislistenArtId { get; set; }
    
        public virtual Preislisten Preislisten { get; set; }
        public virtual PreislistenArten PreislistenArten { get; set; }
    }
}
