/*
 * One wage type within a wage type list, with its name, description, account and unit.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class vLohnartenFuerListe
    {
        public long LohnartenListeId { get; set; }
        public long LohnartenId { get; set; }
        public string LohnartenName { get; set; }
        public string LohnartenBeschreibung { get; set; }
        public string LohnartenKonto { get; set; }
        /// <summary>
        /// Unlike in vLohnMandanten, the unit id is nullable here, so a wage type may have no unit.
        /// </summary>
        public long? LohnartenEinheitId { get; set; }
        public string LohnartenEinheitBezeichnung { get; set; }
    }
}
