/*
 * Checks DATEV booking rows before export and returns readable German messages instead of
 * throwing. Each row is checked for account, contra account, document field 1, the expected
 * debit/credit flag and a tax rate from a fixed set of factors. After that, the turnovers of all
 * non-null rows are summed and compared with the invoice gross. An empty result means the rows
 * passed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Plausibilitätsprüfung der DATEV-Buchungssätze einer Rechnung vor dem Export.
    ///
    /// Jeder Buchungssatz wird einzeln geprüft, danach die Summe der Umsätze
    /// gegen das Rechnungsbrutto.
    /// </summary>
    public static class DatevValidierung
    {
        /// <summary>Steuersätze als FAKTOR wie in Buchungsstapel.Steuersatz: 0; 0,07; 0,19.</summary>
        private static readonly decimal[] ErlaubteSteuersaetze = { 0m, 0.07m, 0.19m };

        /// <summary>Abweichung, ab der wir die Summe beanstanden.</summary>
        private static readonly decimal SummenToleranz = 0.01m;

        // Feste deutsche Formatierung der Beträge, unabhängig von der Systemkultur.
        private static readonly CultureInfo DeDe = CultureInfo.GetCultureInfo("de-DE");

        /// <returns>Liste der Beanstandungen; leer = exportierbar.</returns>
        public static List<string> Pruefe(List<Buchungsstapel> saetze, DatevSollHabenKennzeichen erwartetesSH, decimal erwarteterBrutto)
        {
            // All checks add to this list and none stops early, so one call reports every problem
            // at once.
            var fehler = new List<string>();

            // A null or empty list returns this single message straight away, without the sum
            // check.
            if (saetze == null || saetze.Count == 0)
            {
                fehler.Add("Keine Buchungssätze vorhanden — es gibt nichts zu exportieren.");
                return fehler;
            }

            for (int i = 0; i < saetze.Count; i++)
            {
                var s = saetze[i];
                // Messages count rows from 1.
                var nr = i + 1;

                // A null row is reported and skipped. The sum below also leaves it out.
                if (s == null) { fehler.Add($"Zeile {nr}: leerer Buchungssatz."); continue; }

                if (string.IsNullOrWhiteSpace(s.Konto)) fehler.Add($"Zeile {nr}: Konto fehlt.");
                if (string.IsNullOrWhiteSpace(s.Gegenkonto)) fehler.Add($"Zeile {nr}: Gegenkonto fehlt.");
                if (string.IsNullOrWhiteSpace(s.Belegfeld1)) fehler.Add($"Zeile {nr}: Belegfeld 1 (Rechnungsnummer) fehlt.");

                if (s.SollHabenKennzeichen != erwartetesSH)
                    fehler.Add($"Zeile {nr}: Soll-/Haben-Kennzeichen ist {s.SollHabenKennzeichen}, "
                             + $"erwartet wird {erwartetesSH}.");

                // Exact decimal comparison: a rate given as a percent such as 19 is rejected,
                // while 0.190 matches 0.19 because decimal equality ignores scale.
                if (!ErlaubteSteuersaetze.Contains(s.Steuersatz))
                    fehler.Add($"Zeile {nr}: unplausibler Steuersatz {s.Steuersatz.ToString("0.####", DeDe)} "
                             + "(erwartet als Faktor: 0; 0,07 oder 0,19).");
            }

            var summe = saetze.Where(s => s != null).Sum(s => s.Umsatz);
            // The comparison is strict, so a difference of exactly 0.01 passes. Example: a sum of
            // 119.02 against 119.00 is reported.
            if (Math.Abs(summe - erwarteterBrutto) > SummenToleranz)
            {
                fehler.Add($"Summenprobe: Summe der Umsätze {summe.ToString("0.00", DeDe)} € weicht "
                         + $"vom Rechnungsbrutto {erwarteterBrutto.ToString("0.00", DeDe)} € ab "
                         + $"(Differenz {(summe - erwarteterBrutto).ToString("0.00", DeDe)} €).");
            }

            return fehler;
        }
    }
}
