using System;
using System.Globalization;

namespace Ralvitix.LogikCS.Tools
{
    public static class DatumsTools
    {
        private static readonly string[] DeutscheFormate = { "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yy", "dd.MM.yyyy HH:mm", "dd.MM.yyyy HH:mm:ss", "d.M.yyyy H:mm", "d.M.yyyy H:mm:ss", "ddMMyyyy", "yyyyMMdd" };

        /// <summary>
        /// Datum aus dem Text: zuerst die deutschen Formate (isoCode "de"), dann ISO 8601 (auch mit Zeitzone) und die Kultur des Sprachcodes.
        /// Gibt <see cref="DateTime.MinValue"/> zurück, wenn sich der Text nicht lesen lässt.
        /// </summary>
        public static DateTime TryParse(string datum, string isoCode)
        {
            if (string.IsNullOrWhiteSpace(datum)) return DateTime.MinValue;
            datum = datum.Trim().Trim('"');
            if (string.Equals(isoCode, "de", StringComparison.OrdinalIgnoreCase)
                && DateTime.TryParseExact(datum, DeutscheFormate, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
                return d;
            if (datum.Length >= 10 && datum[4] == '-' && DateTimeOffset.TryParse(datum, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset iso))
                return iso.DateTime; // Datum und Uhrzeit wie angegeben (ohne Umrechnung der Zeitzone)
            CultureInfo kultur;
            try { kultur = CultureInfo.GetCultureInfo(string.IsNullOrEmpty(isoCode) ? "de" : isoCode); }
            catch (CultureNotFoundException) { kultur = CultureInfo.InvariantCulture; }
            return DateTime.TryParse(datum, kultur, DateTimeStyles.AllowWhiteSpaces, out d) ? d : DateTime.MinValue;
        }
    }
}
