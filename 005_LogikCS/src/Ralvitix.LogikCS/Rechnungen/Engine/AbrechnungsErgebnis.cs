/*
 * Holds the outcome of one AbrechnungsEngine run, with null lists replaced by empty ones so
 * callers can enumerate them directly, and decides whether a result counts as empty.
 * AbrechnungsSteuer supplies the rate the engine sets after building positions.
 */
using System.Collections.Generic;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    public sealed class AbrechnungsErgebnis
    {
        public Rechnung Rechnung { get; }
        public List<AbrechnungsAusnahme> Ausnahmen { get; }
        public List<string> BlockierteKunden { get; }
        public List<ZaehlerBeitrag> ZaehlerBeitraege { get; }

        public AbrechnungsErgebnis(
            Rechnung rechnung,
            List<AbrechnungsAusnahme> ausnahmen,
            List<string> blockierteKunden,
            List<ZaehlerBeitrag> zaehlerBeitraege = null)
        {
            Rechnung         = rechnung;
            Ausnahmen        = ausnahmen        ?? new List<AbrechnungsAusnahme>();
            BlockierteKunden = blockierteKunden ?? new List<string>();
            ZaehlerBeitraege = zaehlerBeitraege ?? new List<ZaehlerBeitrag>();
        }

        /// <summary>
        /// True as soon as one tenant was blocked, even if other tenants produced positions.
        /// </summary>
        public bool HatBlockaden => BlockierteKunden.Count > 0;

        public decimal Nettobetrag => Rechnung == null ? 0m : Rechnung.Nettobetrag;
    }

    public static class AbrechnungsErgebnisRegel
    {
        /// <summary>
        /// Leer ist ein Ergebnis ohne Zählerbeiträge und ohne Position mit positivem Nettobetrag.
        /// </summary>
        public static bool IstLeer(AbrechnungsErgebnis ergebnis)
        {
            if (ergebnis == null) return true;
            // Audit entries alone make a result non-empty, even if every position is zero.
            if (ergebnis.ZaehlerBeitraege != null && ergebnis.ZaehlerBeitraege.Count > 0) return false;

            var rechnung = ergebnis.Rechnung;
            if (rechnung == null || rechnung.Rechnungspositionen == null || rechnung.Rechnungspositionen.Count == 0) return true;

            // Positions with zero or negative net amounts do not count: a single 0-euro position
            // leaves the result empty.
            return !rechnung.Rechnungspositionen.Any(p => p != null && p.GesamtNettobetrag > 0m);
        }
    }

    /// <summary>
    /// Steuerlogik zentral statt in jedem Adapter verstreut.
    /// </summary>
    public static class AbrechnungsSteuer
    {
        public const decimal Regelsteuersatz = 0.19m;
    }
}
