/*
 * Models a tiered price list made of quantity/price rows, next to an overhang step size and price
 * and flat prices per import and per document. PreislistenArt tells booking lists from wage lists.
 */
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>Preisliste (Staffel) für die Abrechnung der Zähler.</summary>
    public class Preisliste
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public List<PreislistenZeile> PreislistenZeilen { get; set; } = new List<PreislistenZeile>();
        public int UeberhangSchrittgroesse { get; set; }
        public decimal UeberhangPreis { get; set; }
        public decimal PreisProImport { get; set; }
        public decimal PreisProBeleg { get; set; }
    }

    public class PreislistenZeile
    {
        public int Anzahl { get; set; }
        public decimal Preis { get; set; }
    }
}

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.MinisterLiveSchnitte
{
    /// <summary>
    /// Explicit values start at 1, so default(PreislistenArt), which is 0, matches no named member.
    /// </summary>
    public enum PreislistenArt
    {
        Buchungen = 1,
        Lohn = 2,
    }
}
