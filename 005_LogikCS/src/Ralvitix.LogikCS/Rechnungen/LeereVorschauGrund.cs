/*
 * Builds a German explanation for why a month's billing preview came out empty, or returns null
 * when none applies. The checks run in a fixed order and the first match wins: no counters at all,
 * then no open counters (worded by how many invoice numbers exist for the month), then a missing
 * price list. The month is rendered through MonatFormat.MonatJahr.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Begründet, WARUM zu einem Monat keine Abrechnungsvorschau entstehen konnte.
    ///
    /// Reine Logik ohne Oberfläche und ohne Datenbankzugriff — wie <see cref="DatevValidierung"/>.
    /// </summary>
    public static class LeereVorschauGrund
    {
        /// <summary>
        /// Because of the check order, zaehlerGesamt 0 gives the "no counters" text even when the
        /// price list is also missing.
        /// </summary>
        public static string Ermittle(int jahr, int monat, int zaehlerGesamt, int zaehlerOffen,
                                      bool hatPreisliste, IReadOnlyList<string> rechnungsnummernDesMonats)
        {
            // ohne Liste der Rechnungsnummern keine Begruendung
            if (rechnungsnummernDesMonats == null) { return null; }

            string monatText = MonatFormat.MonatJahr(jahr, monat);

            if (zaehlerGesamt == 0)
            {
                return "Für " + monatText + " sind für diese Firma keine Zähler erfasst. "
                       + "Ohne Zähler entsteht keine Rechnungsposition.";
            }

            if (zaehlerOffen == 0)
            {
                // Numbers are trimmed, blank ones dropped and duplicates removed, so "A1 " and
                // "A1" count as one invoice.
                var nummern = (rechnungsnummernDesMonats ?? new List<string>())
                              .Where(x => !string.IsNullOrWhiteSpace(x))
                              .Select(x => x.Trim())
                              .Distinct()
                              .ToList();

                if (nummern.Count == 1)
                {
                    return monatText + " ist bereits abgerechnet — Rechnung " + nummern[0] + ". Es ist nichts offen.";
                }

                if (nummern.Count > 1)
                {
                    return monatText + " ist bereits abgerechnet — Rechnungen "
                           + string.Join(", ", nummern) + ". Es ist nichts offen.";
                }

                // Counters are all billed, but no invoice number exists for the month in this
                // system.
                return "Die Zähler für " + monatText + " sind als abgerechnet markiert, es gibt dazu aber "
                       + "KEINE Rechnung in diesem System. Die Markierung stammt vermutlich aus dem "
                       + "Altsystem, das nur das Kennzeichen gesetzt hat. Bitte prüfen, ob dieser Monat "
                       + "tatsächlich in Rechnung gestellt wurde.";
            }

            // The price list only matters once open counters exist; earlier cases never reach this
            // check.
            if (!hatPreisliste)
            {
                return "Für diese Firma ist keine Preisliste hinterlegt — weder eine eigene noch "
                       + $"eine Standard-Preisliste. Die {zaehlerOffen} offenen Zähler aus {monatText} "
                       + "lassen sich deshalb nicht bewerten.";
            }

            return null; // Die Vorschau ist leer, obwohl alle Voraussetzungen erfüllt sind.
        }
    }
}
