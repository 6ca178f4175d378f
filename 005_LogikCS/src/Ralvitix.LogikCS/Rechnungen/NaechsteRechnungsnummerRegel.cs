namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Ermittlung der nächsten freien Laufnummer je (Jahr, Belegart).
    ///
    /// Vorrang: die kleinste freigegebene Nummer. Erst wenn keine vorhanden ist:
    /// aktueller Stand + 1, ohne Stand die 1.
    /// </summary>
    public static class NaechsteRechnungsnummerRegel
    {
        /// <summary>Nächste Laufnummer ohne Formatierung.</summary>
        /// <param name="kleinsteRueckgabe">Kleinste freigegebene Nummer, falls vorhanden.</param>
        /// <param name="aktuellerStand">Bisher belegte höchste Nummer, falls vorhanden.</param>
        public static int Naechste(int? kleinsteRueckgabe, int? aktuellerStand)
        {
            // A freed number is reused before the counter grows, so gaps are filled first: freed
            // 7, counter 12 gives 7.
            if (kleinsteRueckgabe.HasValue) return kleinsteRueckgabe.Value;
            // Counter 12 gives 13; there is no check against int.MaxValue.
            if (aktuellerStand.HasValue) return aktuellerStand.Value + 1;
            // With neither a freed number nor a counter, numbering starts at 1.
            return 1;
        }

        /// <summary>Nächste vollständige Rechnungsnummer.</summary>
        /// <param name="jahr">Vierstelliges Rechnungsjahr.</param>
        /// <param name="adressArtId">Belegart als zweistelliger Zahlenwert.</param>
        /// <param name="kleinsteRueckgabe">Kleinste freigegebene Nummer, falls vorhanden.</param>
        /// <param name="aktuellerStand">Bisher belegte höchste Nummer, falls vorhanden.</param>
        public static string NaechsteFormatiert(int jahr, long adressArtId, int? kleinsteRueckgabe, int? aktuellerStand)
            => RechnungsnummerHelfer.GetRechnungsnummer(jahr, adressArtId,
                Naechste(kleinsteRueckgabe, aktuellerStand));
    }
}
