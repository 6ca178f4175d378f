using System.Globalization;

namespace Ralvitix.LogikCS.Tools
{
    public static class StringErweiterungen
    {
        /// <summary>
        /// Betrag aus dem Text (Kultur des Rechners, DATEV: "1234,56"); 0, wenn er sich nicht lesen lässt.
        /// </summary>
        public static decimal TryParse(this string wert)
        {
            return decimal.TryParse(wert, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal betrag) ? betrag : 0m;
        }

        /// <summary>
        /// Betrag aus dem Text mit dem angegebenen Dezimaltrenner (<see cref="DecimalExtentions.TryParse"/>).
        /// Ein Datum liest <see cref="DatumsTools.TryParse"/>.
        /// </summary>
        public static decimal TryParse(this string wert, string dezimalTrenner)
        {
            return DecimalExtentions.TryParse(wert, dezimalTrenner);
        }
    }
}
