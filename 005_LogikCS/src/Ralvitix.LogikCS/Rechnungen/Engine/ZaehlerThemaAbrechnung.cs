namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Feldgenaue fachliche Zuordnung: je Zaehlerthema ein Ziel, ein Mengenfeld und die
    /// begruendete Abrechnungsrelevanz.
    /// </summary>
    public sealed class ZaehlerThemaAbrechnung
    {
        /// <summary>
        /// Die Id des Zaehlerthemas (entspricht <c>ZaehlerThemenId</c> am Zaehlerdatum).
        /// </summary>
        public long ZaehlerThemenId { get; }

        /// <summary>
        /// In welche Rechnungsposition der Wert laeuft.
        /// </summary>
        public Zielposition Zielposition { get; }

        /// <summary>
        /// Welcher Wert des Zaehlerthemas verrechnet wird.
        /// </summary>
        public Mengenfeld Mengenfeld { get; }

        /// <summary>
        /// Ob das Thema ueberhaupt verrechnet wird.
        /// </summary>
        public bool Abrechnungsrelevant { get; }

        /// <summary>
        /// Erklaerung, was an der Zuordnung bewusst ist (zum Beispiel warum eine konfigurierte Zeile nicht
        /// abrechnungsrelevant ist).
        /// </summary>
        public string Bemerkung { get; }

        /// <summary>
        /// The target is a Zielposition, not an optional id, so every row has a target even when it
        /// is not billable.
        /// </summary>
        public ZaehlerThemaAbrechnung(long zaehlerThemenId, Zielposition zielposition, Mengenfeld mengenfeld,
            bool abrechnungsrelevant, string bemerkung = "")
        {
            ZaehlerThemenId = zaehlerThemenId;
            Zielposition = zielposition;
            Mengenfeld = mengenfeld;
            Abrechnungsrelevant = abrechnungsrelevant;
            // A missing remark becomes empty. Nothing requires a reason on rows that are not
            // relevant for billing.
            Bemerkung = bemerkung ?? string.Empty;
        }
    }
}
