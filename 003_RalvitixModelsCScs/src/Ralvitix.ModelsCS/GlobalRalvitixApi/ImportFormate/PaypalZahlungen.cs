/*
 * Holds one PayPal transaction row, with the amounts as decimals, the time as a DateTime and every
 * string starting empty.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>Zeile der PayPal-API-CSV; die Reihenfolge ist die des PayPal-Exports, den der Konverter PaypalZahlungen nach Spaltenindex liest.</summary>
    public class PaypalZahlungen
    {
        public string Datum { get; set; } = string.Empty;
        /// <summary>
        /// Only the time is a DateTime while Datum stays text, so the date and time of one
        /// transaction live in different types.
        /// </summary>
        public DateTime Uhrzeit { get; set; }
        public string Zeitzone { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public string Waehrung { get; set; } = string.Empty;
        /// <summary>
        /// Brutto, Gebuehr, Netto and Guthaben are four adjacent decimal columns, sixth to ninth,
        /// and default to 0.
        /// </summary>
        public decimal Brutto { get; set; }
        public decimal Gebuehr { get; set; }
        public decimal Netto { get; set; }
        public decimal Guthaben { get; set; }
        public string Transaktionscode { get; set; } = string.Empty;
        public string AbsenderMail { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Bankname { get; set; } = string.Empty;
        public string Bankkonto { get; set; } = string.Empty;
        public decimal VersandUndBearbeitungsgebuehr { get; set; }
        public decimal Umsatzsteuer { get; set; }
        public string Rechnungsnummer { get; set; } = string.Empty;
        public string ZugehoerigerAktionscode { get; set; } = string.Empty;
    }
}
