/*
 * A counter row with import and document counts per customer and a billed flag. Here
 * ZaehlerThemenId is a plain int.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class ZaehlerDatenReturn
    {
        public long Id { get; set; }
        public int ZaehlerThemenId { get; set; }
        public int AnzahlImporte { get; set; }
        public int AnzahlBelege { get; set; }
        public string KundenNummer { get; set; } = string.Empty;
        public string Kurzbezeichnung { get; set; } = string.Empty;
        public bool Abgerechnet { get; set; }
    }
}
