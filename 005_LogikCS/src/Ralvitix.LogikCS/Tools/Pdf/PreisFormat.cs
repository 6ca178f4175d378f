/*
 * Formats decimals with a comma as decimal separator, dots for grouping and no currency symbol.
 * Amounts get two decimals, unit prices two to six and quantities up to three, chosen by counting
 * the value's significant fractional digits.
 */
using System;
using System.Globalization;

namespace Ralvitix.LogikCS.Tools.Pdf
{
    public static class PreisFormat
    {
        public const int MaxNachkommastellenEinzelpreis = 6;
        public const int MaxNachkommastellenAnzahl = 3;

        private const string WaehrungsFormat = "C";

        private static readonly NumberFormatInfo ZahlenFormat = NumberFormatInfo.ReadOnly(new NumberFormatInfo()
        {
            NumberDecimalSeparator = ",",
            NumberGroupSeparator = ".",
            CurrencyDecimalSeparator = ",",
            CurrencyGroupSeparator = ".",
            CurrencyDecimalDigits = 2,
            CurrencySymbol = "",
            CurrencyNegativePattern = 1,
            NumberNegativePattern = 1
        });

        public static string Geldbetrag(decimal zahl)
        {
            return zahl.ToString(WaehrungsFormat, ZahlenFormat);
        }

        public static string Einzelpreis(decimal zahl)
        {
            // Example: 1.2345 has four digits, which stays within the 2 to 6 range and gives
            // "1,2345". 1.5 has one digit, which is raised to two, so the plain amount path yields
            // "1,50".
            int nkStellen = Math.Min(Math.Max(Nachkommastellen(zahl), ZahlenFormat.CurrencyDecimalDigits), MaxNachkommastellenEinzelpreis);
            if (nkStellen == ZahlenFormat.CurrencyDecimalDigits)
                return Geldbetrag(zahl);
            // Clones the shared format because it is read-only, so the copy can carry the changed
            // digit count.
            NumberFormatInfo ZahlenFormat2 = (NumberFormatInfo)ZahlenFormat.Clone();
            ZahlenFormat2.CurrencyDecimalDigits = nkStellen;
            return zahl.ToString(WaehrungsFormat, ZahlenFormat2);
        }

        public static string Anzahl(decimal zahl)
        {
            int nkStellen = Math.Min(Nachkommastellen(zahl), MaxNachkommastellenAnzahl);
            return zahl.ToString("N" + nkStellen.ToString(), ZahlenFormat);
        }

        public static int Nachkommastellen(decimal wert)
        {
            int nachkommastellen = 0;
            // Each pass shifts one digit left and drops the integer part. Trailing zeros end the
            // loop early, so 1.50 counts as one digit.
            decimal nachkomma = wert - Math.Truncate(wert);
            while (nachkomma != decimal.Zero && nachkommastellen < 28)
            {
                nachkomma *= 10;
                nachkomma -= Math.Truncate(nachkomma);
                nachkommastellen++;
            }
            return nachkommastellen;
        }
    }
}
