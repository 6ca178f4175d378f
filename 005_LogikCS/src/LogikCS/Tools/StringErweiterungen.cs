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
    }
}
