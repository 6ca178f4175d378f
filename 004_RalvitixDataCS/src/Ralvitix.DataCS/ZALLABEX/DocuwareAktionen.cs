/*
 * Describes one configured action: Name, Beschreibung, a Sortierung order value, a WhereParameter
 * and a PfadMitPlatzhaltern template as text, a success end status, and two flags.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class DocuwareAktionen
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public int Sortierung { get; set; }
        public string WhereParameter { get; set; }
        public bool RechnungswesenPruefen { get; set; }
        public string PfadMitPlatzhaltern { get; set; }
        public string EndeStatusErfolg { get; set; }
        public bool Status { get; set; }
    }
}
