namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Der Anteil der Werte eines Zaehlerdatums am Mandanten (Buchungsnachweis).
    /// </summary>
    public sealed class ZaehlerBeitrag
    {
        /// <summary>
        /// Id des Zaehlerdatums.
        /// </summary>
        public long ZaehlerId { get; }

        /// <summary>
        /// Das Zaehlerthema (ZaehlerThemenId am Zaehlerdatum).
        /// </summary>
        public long ZaehlerThemenId { get; }

        /// <summary>
        /// Die Kundennummer (Mandant) des Zaehlerdatums.
        /// </summary>
        public string KundenNummer { get; }

        /// <summary>
        /// Anteil der AnzahlImporte.
        /// </summary>
        public int AnteilImporte { get; }

        /// <summary>
        /// Anteil der AnzahlBelege, als eigene Quelle neben den Importen.
        /// </summary>
        public int AnteilBelege { get; }

        /// <summary>
        /// Imports and receipts are kept as separate shares so that each source stays traceable.
        /// The values are stored unchecked, including zero or negative ones.
        /// </summary>
        public ZaehlerBeitrag(long zaehlerId, long zaehlerThemenId, string kundenNummer, int anteilImporte, int anteilBelege)
        {
            ZaehlerId = zaehlerId;
            ZaehlerThemenId = zaehlerThemenId;
            // A missing customer number becomes empty, which groups such contributions under the
            // empty key.
            KundenNummer = kundenNummer ?? string.Empty;
            AnteilImporte = anteilImporte;
            AnteilBelege = anteilBelege;
        }
    }
}
