using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Ergebnis einer einzelnen Preisregel fuer eine konkrete Menge: eine Zeile der Staffel, ein
    /// Ueberhangblock, ein Stueckpreis oder eine Pauschale. Das Ergebnis wird am Ende in eine
    /// Rechnungsposition uebersetzt.
    /// </summary>
    public sealed class PreisRegelErgebnis
    {
        /// <summary>
        /// Die Menge, auf die die Regel angewendet wurde.
        /// </summary>
        public decimal Menge { get; }

        /// <summary>
        /// Die in Rechnung gestellte Anzahl.
        /// </summary>
        public decimal Anzahl { get; }

        /// <summary>
        /// Der netto Einzelpreis.
        /// </summary>
        public decimal Einzelpreis { get; }

        /// <summary>
        /// Der kaufmaennisch gerundete Gesamtbetrag (netto).
        /// </summary>
        public decimal Gesamtbetrag { get; }

        /// <summary>
        /// Die Bezeichnung, so wie sie auf der Rechnung erscheinen soll.
        /// </summary>
        public string Bezeichnung { get; }

        /// <summary>
        /// Der Beschreibungstext je Rechnungsposition (zum Beispiel gerechnete Menge).
        /// </summary>
        public string Beschreibung { get; }

        /// <summary>
        /// The total is fixed once here from the unrounded values. A later change to a property
        /// cannot make it drift.
        /// </summary>
        public PreisRegelErgebnis(decimal menge, decimal anzahl, decimal einzelpreis,
            string bezeichnung, string beschreibung = "")
        {
            Menge = menge;
            Anzahl = anzahl;
            Einzelpreis = einzelpreis;
            // Only the total is rounded, and Einzelpreis keeps its full precision. Example: 3 ×
            // 0.335 = 1.005 gives 1.01 here, where banker's rounding would give 1.00.
            Gesamtbetrag = Rundung.Kaufmaennisch(anzahl * einzelpreis);
            Bezeichnung = bezeichnung ?? string.Empty;
            Beschreibung = beschreibung ?? string.Empty;
        }

        /// <summary>
        /// Baut die Rechnungsposition so, dass Anzahl * Einzelpreis den kaufmaennisch gerundeten Gesamtbetrag
        /// ergibt, ohne dass das UI runden muss.
        /// </summary>
        public Rechnungsposition AlsRechnungsposition()
        {
            // The resulting position can carry a different unit price than Einzelpreis, namely
            // when the default rounding of the total differs from the commercial one.
            return Rundung.BauePosition(Bezeichnung, Anzahl, Einzelpreis, Beschreibung);
        }
    }
}
