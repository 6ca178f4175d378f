/*
 * One int Anzahl and decimal Preis row belonging to the Preislisten row given by PreislistenId.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public partial class PreislistenZeilen
    {
        public long Id { get; set; }
        public long PreislistenId { get; set; }
        public int Anzahl { get; set; }
        public decimal Preis { get; set; }
    
        public virtual Preislisten Preislisten { get; set; }
    }
}
