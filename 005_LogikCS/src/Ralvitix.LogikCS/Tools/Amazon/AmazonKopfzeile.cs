using System;
using System.Linq;

namespace Ralvitix.LogikCS.Tools.Amazon
{
    /// <summary>
    /// Findet die Datenkopfzeile in einer Amazon-CSV-Datei und prüft, ob auf die
    /// Kopfzeile Datenzeilen folgen. Gesucht wird ab der konfigurierten Zeile
    /// mit einer Abweichung von bis zu ±<see cref="TOLERANZ"/> Zeilen.
    /// </summary>
    public static class AmazonKopfzeile
    {
        /// <summary>
        /// Removed explicitly because Trim does not treat U+FEFF as whitespace; a header on the
        /// first line would otherwise fail the keyword test.
        /// </summary>
        private const char BOM = '\uFEFF';

        /// <summary>Versuchen über konfigurierte Zeile +/- Tol.</summary>
        public const int TOLERANZ = 5;

        /// <summary>
        /// Mindestanzahl Trennzeichen in der Kopfzeile. Schützt gegen
        /// Beschreibungszeilen, die mit einem Stichwort beginnen können,
        /// aber keine Spalten haben.
        /// </summary>
        public const int MIN_TRENNER = 10;

        /// <summary>
        /// Eine Zeile, deren erste Spalte mit einem dieser Stichwörter beginnt,
        /// gilt als Datenkopfzeile.
        /// </summary>
        public static readonly string[] STICHWOERTER = { "date", "datum", "fecha", "data", "tarih" };

        /// <summary>
        /// Sucht die Kopfzeile ausgehend von der konfigurierten Zeilennummer (0-basiert).
        /// Ergebnis -1 = nicht gefunden.
        /// </summary>
        public static int Finde(string[] alleZeilen, int konfigurierteZeile, string trenner,
                                int toleranz = TOLERANZ)
        {
            if (alleZeilen == null || alleZeilen.Length == 0)
                return -1;

            // Only the first character of trenner is used; null or empty means comma.
            char trennZeichen = string.IsNullOrEmpty(trenner) ? ',' : trenner[0];

            // Order for konfigurierteZeile 7, toleranz 2: 7, 6, 8, 5, 9, so the earlier line wins
            // at equal distance. A negative toleranz still checks the configured line.
            for (int versuch = 0; versuch <= System.Math.Max(0, toleranz); versuch++)
            {
                foreach (int i in versuch == 0
                              ? new[] { konfigurierteZeile }
                              : new[] { konfigurierteZeile - versuch, konfigurierteZeile + versuch })
                {
                    // Out-of-range candidates are skipped, so the configured line may lie outside
                    // the file.
                    if (i < 0 || i >= alleZeilen.Length) continue;
                    if (IstKopfzeile(alleZeilen[i], trennZeichen))
                        return i;
                }
            }
            return -1;
        }

        /// <summary>Erkennt eine Datenkopfzeile anhand von Trennzeichenzahl und erster Spalte.</summary>
        public static bool IstKopfzeile(string zeile, char trennZeichen)
        {
            if (string.IsNullOrWhiteSpace(zeile))
                return false;
            // Separators inside quoted fields count too.
            if (zeile.Count(c => c == trennZeichen) < MIN_TRENNER)
                return false;

            string ersteSpalte = zeile.TrimStart(BOM).Trim()
                                      .Trim('"').ToLowerInvariant();
            // Prefix match on lowercased text, so headers like "Date/Time" or "Datum" qualify.
            return STICHWOERTER.Any(kw =>
                ersteSpalte.StartsWith(kw, StringComparison.Ordinal));
        }

        /// <summary>
        /// Prüft, ob auf die gefundene Kopfzeile keine nicht-leeren Datenzeilen folgen.
        /// </summary>
        public static bool IstLeererBericht(string[] alleZeilen, int konfigurierteZeile, string trenner)
        {
            int headerIdx = Finde(alleZeilen, konfigurierteZeile, trenner);
            // False when no header is found, so "not found" is never reported as empty.
            if (headerIdx < 0)
                return false;
            return !alleZeilen.Skip(headerIdx + 1).Any(z => !string.IsNullOrWhiteSpace(z));
        }
    }
}
