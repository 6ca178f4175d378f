/*
 * Links a standard account in a chart to its e-commerce mapping entry, with the account number,
 * names and a Property string.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class vStandardKontoZuordnungECommerce
    {
        public long Konten_StandardId { get; set; }
        public int KontoNR { get; set; }
        public string Bezeichnung { get; set; }
        public string Kurzbezeichnung { get; set; }
        public long KontorahmenID { get; set; }
        public string Property { get; set; }
        public long StandardKontoZuordnungECommerceId { get; set; }
    }
}
