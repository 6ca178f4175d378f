namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Layout is four year digits, two type digits, at least six number digits: type 3 and number
    /// 57 give "03" and "000057" after the year.
    /// </summary>
    public static class RechnungsnummerHelfer
    {
        /// <summary>Rechnungsnummer aus Jahr, Belegart und laufender Nummer.</summary>
        /// <param name="jahr">Vierstelliges Kalenderjahr.</param>
        /// <param name="adressArtId">Belegart als zweistellige Kennzahl.</param>
        /// <param name="laufendeNummer">Laufende Nummer der Belegart.</param>
        public static string GetRechnungsnummer(int jahr, long adressArtId, int laufendeNummer)
            => $"{jahr:0000}{adressArtId:00}{laufendeNummer:000000}";
        /// <summary>
        /// The readers assume exactly four year digits and two type digits; a type above 99 shifts
        /// the split, and non-digits make Parse throw.
        /// </summary>
        public static int GetJahr(string rechnungsnummer)
            => int.Parse(rechnungsnummer.Substring(0, 4));
        public static long GetAdressArt(string rechnungsnummer)
            => long.Parse(rechnungsnummer.Substring(4, 2));
        public static int GetLaufendeNummer(string rechnungsnummer)
            => int.Parse(rechnungsnummer.Substring(6));
    }
}
