/*
 * Flat row joining a client with one wage type, that type's unit, and the wage type list it
 * belongs to.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class vLohnMandanten
    {
        public long MandantenId { get; set; }
        public long AddisonId { get; set; }
        public string Name { get; set; }
        public long LohnartenId { get; set; }
        public string Beschreibung { get; set; }
        public string Konto { get; set; }
        public long LohnartenEinheitId { get; set; }
        public string Bezeichnung { get; set; }
        public long LohnartenListeId { get; set; }
        public string LohnartenListeName { get; set; }
        /// <summary>
        /// Sortierung is nullable, so any code that orders these rows must handle rows with no
        /// value.
        /// </summary>
        public int? Sortierung { get; set; }
    }
}
