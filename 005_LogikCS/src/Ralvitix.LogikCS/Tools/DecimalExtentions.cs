using System.Globalization;

namespace Ralvitix.LogikCS.Tools
{
    public static class DecimalExtentions
    {
        /// <summary>
        /// Betrag aus dem Text mit dem angegebenen Dezimaltrenner ("," oder "."); der andere gilt als Tausendertrenner. 0, wenn er sich nicht lesen lässt.
        /// </summary>
        public static decimal TryParse(string wert, string dezimalTrenner)
        {
            if (string.IsNullOrWhiteSpace(wert)) return 0m;
            var format = new NumberFormatInfo
            {
                NumberDecimalSeparator = dezimalTrenner,
                NumberGroupSeparator = dezimalTrenner == "," ? "." : ",",
            };
            return decimal.TryParse(wert.Trim().Trim('"'), NumberStyles.Number, format, out decimal betrag) ? betrag : 0m;
        }
    }
}
