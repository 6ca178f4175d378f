using System;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Kaufmaennisches Runden auf zwei Dezimalstellen. Nutzt bewusst <see cref="MidpointRounding.AwayFromZero"/>,
    /// weil die .NET-Standardrundung eine Bankrundung ist.
    /// </summary>
    public static class Rundung
    {
        public static decimal Kaufmaennisch(decimal wert)
        {
            // Example: 2.345 becomes 2.35. The default rounding would give 2.34.
            return decimal.Round(wert, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Baut eine Rechnungsposition so, dass <c>Anzahl * Einzelpreis</c> dem kaufmaennisch gerundeten
        /// Gesamtbetrag entspricht. Weicht die Standardrundung des Gesamtbetrags davon ab, wird der Einzelpreis
        /// angepasst.
        /// </summary>
        public static Rechnungsposition BauePosition(string name, decimal anzahl, decimal einzelpreis, string beschreibung = "")
        {
            decimal gesamt = Kaufmaennisch(anzahl * einzelpreis);
            decimal gespeicherterEinzelpreis = einzelpreis;
            // The two roundings differ only on exact midpoints. The check for zero avoids dividing
            // by zero, and a zero count keeps the original unit price.
            if (anzahl != 0m && decimal.Round(anzahl * einzelpreis, 2) != gesamt)
            {
                // Example: 3 × 0.335 has a total of 1.01 and a stored price of 1.01 / 3.
                // Multiplying back rounds to 1.01 within decimal precision.
                gespeicherterEinzelpreis = gesamt / anzahl;
            }

            return new Rechnungsposition
            {
                Name = name,
                Beschreibung = beschreibung ?? string.Empty,
                Anzahl = anzahl,
                Nettopreis = gespeicherterEinzelpreis
            };
        }
    }
}
