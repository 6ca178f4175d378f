using System;

namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Pauschale: eine Position je Mandant, Menge irrelevant — sonst wie eine Position mit Anzahl 1.
    /// </summary>
    public sealed class PauschalRegel : IPreisRegel
    {
        private readonly decimal _betrag;

        public string Bezeichnung { get; }

        public PauschalRegel(decimal betrag, string bezeichnung)
        {
            // A zero or negative amount is rejected, so every flat-fee position has a positive
            // price.
            if (betrag <= 0m)
                throw new ArgumentException("Eine Pauschale von 0 oder kleiner ist keine gültige Preisregel.", "betrag");
            _betrag = betrag;
            Bezeichnung = bezeichnung ?? string.Empty;
        }

        /// <summary>
        /// Liefert null, wenn der Mandant keinen Wert zur Position hat (Menge null).
        /// </summary>
        public PreisRegelErgebnis Berechne(decimal menge)
        {
            // The quantity does not affect the price, but it must be positive. Zero means the
            // client has no value and gets no position.
            if (menge <= 0m) return null;
            return new PreisRegelErgebnis(
                menge: menge,
                anzahl: 1m,
                einzelpreis: _betrag,
                bezeichnung: Bezeichnung,
                beschreibung: "Pauschale");
        }
    }
}
