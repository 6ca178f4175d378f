using System;

namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Stueckpreis je Menge: die Anzahl der Rechnungsposition ist die Menge selbst.
    /// </summary>
    public sealed class UnitPriceRegel : IPreisRegel
    {
        private readonly decimal _einzelpreis;

        public string Bezeichnung { get; }

        public UnitPriceRegel(decimal einzelpreis, string bezeichnung)
        {
            if (einzelpreis <= 0m)
                throw new ArgumentException("Ein Stückpreis von 0 oder kleiner ist keine gültige Preisregel.", "einzelpreis");
            _einzelpreis = einzelpreis;
            Bezeichnung = bezeichnung ?? string.Empty;
        }

        /// <summary>
        /// Liefert null, wenn der Mandant keinen Wert zur Position hat (Menge null) — dann entsteht keine Zeile.
        /// </summary>
        public PreisRegelErgebnis Berechne(decimal menge)
        {
            // Zero or negative quantities produce no position.
            if (menge <= 0m) return null;
            // The count is the quantity itself, so fractional quantities are billed pro rata.
            // Example: 12.5 units at 0.40 give a total of 5.00.
            return new PreisRegelErgebnis(
                menge: menge,
                anzahl: menge,
                einzelpreis: _einzelpreis,
                bezeichnung: Bezeichnung,
                beschreibung: "");
        }
    }
}
