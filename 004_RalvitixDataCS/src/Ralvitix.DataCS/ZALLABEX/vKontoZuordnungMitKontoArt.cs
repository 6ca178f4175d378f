/*
 * Maps a client's foreign account to its Addison account, with the account type's name and short
 * code.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class vKontoZuordnungMitKontoArt
    {
        public long Id { get; set; }
        public long MandantId { get; set; }
        public long AddisonId { get; set; }
        public string Fremdkonto { get; set; }
        public string AddisonKonto { get; set; }
        public string Name { get; set; }
        public string Kuerzel { get; set; }
        /// <summary>
        /// KontenRahmenId is nullable, so a mapping may have no chart of accounts.
        /// </summary>
        public long? KontenRahmenId { get; set; }
    }
}
