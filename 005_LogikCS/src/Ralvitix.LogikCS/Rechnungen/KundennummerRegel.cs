using System.Linq;

namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Woher kommt BT-13 in einer Rechnung?
    ///
    /// <list type="number">
    ///   <item><description>die ZENTRALE Kundennummer, sofern vorhanden</description></item>
    ///   <item><description>sonst die LOKALE Firmennummer</description></item>
    ///   <item><description>sonst LEER</description></item>
    /// </list>
    /// Uebernommen werden nur rein numerische Nummern.
    /// </summary>
    public static class KundennummerRegel
    {
        /// <summary>BT-13 fuer eine Rechnung aufloesen — zentrale gegen lokale Nummer.</summary>
        public static string FuerRechnung(string zentraleKundennummer, string firmenNummer)
        {
            // Trimming first means a central number made only of blanks counts as absent, and the
            // local number is used instead.
            string zentral = (zentraleKundennummer ?? string.Empty).Trim();
            if (zentral.Length > 0)
                // eine vorhandene zentrale Nummer hat Vorrang, auch wenn sie ungueltig ist
                return IstNummer(zentral) ? zentral : string.Empty;

            string lokal = (firmenNummer ?? string.Empty).Trim();
            // char.IsDigit also accepts non-ASCII decimal digits, so such numbers pass as well.
            return IstNummer(lokal) ? lokal : string.Empty;
        }

        // nur rein numerische Nummern
        private static bool IstNummer(string wert) => wert.Length > 0 && wert.All(char.IsDigit);
    }
}
