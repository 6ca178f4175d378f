/*
 * Parses an Amazon report file name into year, month, country and customer number. Every failure
 * returns an instance with Erkannt false and all values at their defaults. Zerlege strips the
 * path, one ".csv" or ".zip" extension and surrounding whitespace, matches the pattern and maps
 * the month abbreviation through a lookup table. ZerlegePaketName removes a package prefix and a
 * trailing digit block, then hands the rest to Zerlege. MonatsBeginn, MonatsEnde and Schluessel
 * are built from Jahr and Monat.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ralvitix.LogikCS.Tools.Amazon
{
    /// <summary>
    /// Zerlegt einen Amazon-Berichtsnamen der Form
    /// <c>[Kunde_]JJJJMmmMonthlyTransaction[_LAND]</c> in Jahr, Monat, Land und Kundennummer.
    /// </summary>
    public class AmazonBerichtsName
    {
        /// <summary>
        /// Placeholder that LandOderStandard, and therefore Schluessel, uses when Land is empty.
        /// </summary>
        public const string OHNE_LAND = "(ohne Land)";

        /// <summary>Optionale Kundennummer, vierstelliges Jahr, dreibuchstabiges Monatskürzel, optionales Land.</summary>
        private static readonly Regex _muster = new Regex(
            @"^(?:(?<kunde>\d{3,10})_)?(?<jahr>\d{4})(?<monat>[A-Za-z]{3})MonthlyTransaction" +
            @"(?:[ _\-]?(?<land>[A-Za-z]{2,4}))?$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// English abbreviations: the array index plus one is the month number. German forms such
        /// as "mai" or "dez" are not found, so the name counts as not recognised.
        /// </summary>
        private static readonly string[] _monatsKuerzel = { "jan", "feb", "mar", "apr", "may", "jun",
                                                            "jul", "aug", "sep", "oct", "nov", "dec" };

        public int Jahr { get; set; }

        /// <summary>Monat 1–12.</summary>
        public int Monat { get; set; }

        public string Land { get; set; } = string.Empty;

        public string KundenNummer { get; set; } = string.Empty;

        public bool Erkannt { get; set; }

        /// <summary>
        /// Only usable when Erkannt is true. On the defaults Jahr 0 and Monat 0, the DateTime
        /// constructor throws.
        /// </summary>
        public DateTime MonatsBeginn => new DateTime(Jahr, Monat, 1);
        public DateTime MonatsEnde => new DateTime(Jahr, Monat, DateTime.DaysInMonth(Jahr, Monat));

        /// <summary>Schlüssel je Jahr, Monat und Land.</summary>
        public string Schluessel => string.Format(CultureInfo.InvariantCulture,
            "{0:0000}-{1:00}/{2}", Jahr, Monat, LandOderStandard);

        /// <summary>Landcode oder <see cref="OHNE_LAND"/>.</summary>
        public string LandOderStandard =>
            string.IsNullOrEmpty(Land) ? OHNE_LAND : Land;

        /// <summary>Parst einen Amazon-Dateinamen (mit oder ohne Pfad, ".csv"/".zip").</summary>
        public static AmazonBerichtsName Zerlege(string dateiName)
        {
            // Returned unchanged on every failure path, so callers must check Erkannt.
            var ergebnis = new AmazonBerichtsName();
            if (string.IsNullOrWhiteSpace(dateiName))
                return ergebnis;

            // Both separators are unified first, so one LastIndexOf finds the file name after
            // either kind.
            string name = dateiName.Replace('/', '\\');
            int letzterBackslash = name.LastIndexOf('\\');
            if (letzterBackslash >= 0)
                name = name.Substring(letzterBackslash + 1);

            // Only the last extension is removed: "x.csv.zip" keeps ".csv", which then fails the
            // pattern.
            if (name.EndsWith(".csv", StringComparison.OrdinalIgnoreCase)
             || name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                name = name.Substring(0, name.Length - 4);
            name = name.Trim();

            // Example: "12345_2023janMonthlyTransaction-de" gives kunde 12345, jahr 2023, monat
            // "jan" and land "de".
            Match treffer = _muster.Match(name);
            if (!treffer.Success)
                return ergebnis;

            // The pattern ignores case, so "JAN" also matches; lowercasing makes the table lookup
            // succeed. An unknown abbreviation like "xyz" gives -1 + 1 = 0.
            int monat = Array.IndexOf(_monatsKuerzel,
                treffer.Groups["monat"].Value.ToLowerInvariant()) + 1;
            if (monat == 0)
                return ergebnis;

            if (!int.TryParse(treffer.Groups["jahr"].Value,
                    NumberStyles.None, CultureInfo.InvariantCulture, out int jahr))
                return ergebnis;

            ergebnis.Jahr = jahr;
            ergebnis.Monat = monat;
            // Land is stored in upper case ("de" becomes "DE"). A missing country stays empty,
            // which LandOderStandard shows as OHNE_LAND.
            ergebnis.Land = treffer.Groups["land"].Success ? treffer.Groups["land"].Value.ToUpperInvariant() : string.Empty;
            ergebnis.KundenNummer = treffer.Groups["kunde"].Success ? treffer.Groups["kunde"].Value : string.Empty;
            // Set last, so it is true only when every step before it succeeded.
            ergebnis.Erkannt = true;
            return ergebnis;
        }

        /// <summary>
        /// Zerlegt einen Paketnamen; ein führendes "EXTF_" und ein abschließender
        /// Ziffernblock (mindestens acht Ziffern nach dem letzten "_") werden entfernt.
        /// </summary>
        public static AmazonBerichtsName ZerlegePaketName(string paketName)
        {
            if (string.IsNullOrWhiteSpace(paketName))
                return new AmazonBerichtsName();

            string name = paketName.Trim();

            if (name.StartsWith("EXTF_", StringComparison.OrdinalIgnoreCase))
                name = name.Substring("EXTF_".Length);

            // Example: "EXTF_2023JanMonthlyTransaction_DE_20230131" loses "20230131". A segment
            // such as "DE" or "1234567" stays. The check "> 0" ignores an underscore at position
            // 0.
            int letzterUnterstrich = name.LastIndexOf('_');
            if (letzterUnterstrich > 0)
            {
                string segment = name.Substring(letzterUnterstrich + 1);
                if (segment.Length >= 8 && segment.All(char.IsDigit))
                {
                    name = name.Substring(0, letzterUnterstrich);
                }
            }

            // Zerlege also strips any path and extension that are still present.
            return Zerlege(name);
        }
    }
}
