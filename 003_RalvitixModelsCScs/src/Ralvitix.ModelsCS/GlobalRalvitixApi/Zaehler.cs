/*
 * Carries a company's import and document counts for one customer, parser and source.
 * ZaehlerThemenId is typed as the LizenzServerZaehlThema enumeration rather than a plain number.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Statistik-Zähler (Importe, Belege) einer Firma und ihres Kunden
    /// </summary>
    public class Zaehler
    {
        public long FirmenId { get; set; }
        public int AnzahlBelege { get; set; }
        public int AnzahlImporte { get; set; }
        public string FirmenKundenName { get; set; } = string.Empty;
        public string FirmenKundenNummer { get; set; } = string.Empty;
        public string Parser { get; set; } = string.Empty;
        public string Quelle { get; set; } = string.Empty;
        public LizenzServerZaehlThema ZaehlerThemenId { get; set; }
    }
}
