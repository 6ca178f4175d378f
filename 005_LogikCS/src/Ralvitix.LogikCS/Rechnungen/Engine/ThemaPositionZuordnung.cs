namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Konfiguration eines Zaehlerthemas: verbindet ein Zaehlerthema mit einer Preisposition, dem Mengenfeld und
    /// der Kennzeichnung, ob die Zeile abrechnungsrelevant ist. Ein Thema ist genau dann "konfiguriert",
    /// wenn es eine Zuordnungszeile hat.
    /// </summary>
    public sealed class ThemaPositionZuordnung
    {
        /// <summary>
        /// Die Id des Zaehlerthemas (entspricht <c>ZaehlerThemenId</c> am Zaehlerdatum).
        /// </summary>
        public long ZaehlerThemenId { get; }

        /// <summary>
        /// Die Preisposition. Fehlt sie bei einer als abrechnungsrelevant markierten Zeile ist die Konfiguration
        /// unvollstaendig (Ausnahme, kein stilles Berechnen mit 0 Euro).
        /// </summary>
        public long? PreispositionId { get; }

        /// <summary>
        /// Welcher Wert des Zaehlerthemas verrechnet wird.
        /// </summary>
        public Mengenfeld Mengenfeld { get; }

        /// <summary>
        /// Abrechnungsrelevanz je Konfigurationszeile. Ein bewusst nicht abrechnungsrelevantes Thema wird nicht
        /// verrechnet, aber ausgewiesen.
        /// </summary>
        public bool Abrechnungsrelevant { get; }

        /// <summary>
        /// Erklaerung, warum ein Thema nicht verrechnet wird.
        /// </summary>
        public string Bemerkung { get; }

        /// <summary>
        /// Any combination is accepted, including a relevant row without PreispositionId. The
        /// exception described at PreispositionId is not raised here, and nothing checks that
        /// ZaehlerThemenId is unique.
        /// </summary>
        public ThemaPositionZuordnung(long zaehlerThemenId, long? preispositionId, Mengenfeld mengenfeld,
            bool abrechnungsrelevant, string bemerkung = "")
        {
            ZaehlerThemenId = zaehlerThemenId;
            PreispositionId = preispositionId;
            Mengenfeld = mengenfeld;
            Abrechnungsrelevant = abrechnungsrelevant;
            // The remark defaults to empty, so a row that is not relevant may carry no
            // explanation.
            Bemerkung = bemerkung ?? string.Empty;
        }
    }
}
