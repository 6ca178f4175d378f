/*
 * Holds the fields of one imported payment record as settable properties, with no validation or
 * logic of its own.
 */
using System;

namespace Ralvitix.ModelsCS.CsvImport
{

    internal class PaypalZahlung
    {
        public DateTime Datum { get; set; }

        /// <summary>
        /// Datum and Uhrzeit are separate DateTime values, and nothing here combines them or
        /// applies Zeitzone.
        /// </summary>
        public DateTime Uhrzeit { get; set; }

        public string Zeitzone { get; set; }

        public string Beschreibung { get; set; }

        public string Waehrung { get; set; }

        public decimal Brutto { get; set; }

        public decimal Gebuehr { get; set; }

        /// <summary>
        /// Netto is set independently, and the class neither computes it from Brutto and Gebuehr
        /// nor checks it against them.
        /// </summary>
        public decimal Netto { get; set; }

        public decimal Guthaben { get; set; }

        public string Transaktionscode { get; set; }

        public string AbsenderMail { get; set; }

        public string Name { get; set; }

        public string Bankname { get; set; }

        public string Bankkonto { get; set; }

        public decimal VersandVerarbeitungsgebuehr { get; set; }

        public decimal Umsatzsteuer { get; set; }

        public string Rechnungsnummer { get; set; }

        public string ZugehoerigerAktionscode { get; set; }

        public string DokumentenAblageName { get; set; }
    }
}
