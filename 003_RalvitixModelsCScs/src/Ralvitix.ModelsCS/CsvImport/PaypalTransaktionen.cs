/*
 * Models one row of a transaction CSV export as PaypalTransaktion, with text, decimal amount and
 * count columns, and groups many such rows in PaypalTransaktionen together with booking records
 * and notes for the person processing the import. Both classes only hold data, and no column is
 * checked or derived here.
 */
namespace Ralvitix.ModelsCS.CsvImport
{
    using Addison;
    using AddisonBuchungssatz = Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz;
    using Ralvitix.ModelsCS.Schnittstellen;
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// One parsed row, with each column a separate settable property; strings default to null and
    /// numbers to zero when a value is never assigned.
    /// </summary>
    public class PaypalTransaktion
    {
        public DateTime Datum { get; set; }
        public string Name { get; set; }
        public string Typ { get; set; }
        public string Status { get; set; }
        public string Waehrung { get; set; }
        /// <summary>
        /// Amounts use decimal so currency values keep exact cents; Netto is stored as given and is
        /// not computed from Brutto and Gebuehr here.
        /// </summary>
        public decimal Brutto { get; set; }
        public decimal Gebuehr { get; set; }
        public decimal Netto { get; set; }
        public string AbsenderMail { get; set; }
        public string EmpfaengerMail { get; set; }
        public string Transaktionscode { get; set; }
        public string Lieferadresse { get; set; }
        public string AdressStatus { get; set; }
        public string Artikelbezeichnung { get; set; }
        public string Artikelnummer { get; set; }
        public decimal VersandBearbeitungsgebuehr { get; set; }
        public decimal Versicherungsbetrag { get; set; }
        public decimal Umsatzsteuer { get; set; }
        public string Option1Name { get; set; }
        public string Option1Wert { get; set; }
        public string Option2Name { get; set; }
        public string Option2Wert { get; set; }
        public string ZugehoerigerTransaktionscode { get; set; }
        public string Rechnungsnummer { get; set; }
        public string Zollnummer { get; set; }
        /// <summary>
        /// Whole-number quantity that stays 0 unless assigned.
        /// </summary>
        public int Anzahl { get; set; }
        public string Empfangsnummer { get; set; }
        public decimal Guthaben { get; set; }
        public string Adresszeile1 { get; set; }
        public string Adresszusatz { get; set; }
        public string Ort { get; set; }
        public string Bundesland { get; set; }
        public string PLZ { get; set; }
        public string Land { get; set; }
        public string Telefon { get; set; }
        public string Betreff { get; set; }
        public string Hinweis { get; set; }
        public string Laendervorwahl { get; set; }
        public string AuswirkungAufGuthaben { get; set; }
    }

    public class PaypalTransaktionen : IDataBaseLogik
    {
        public string ImportQuelle { get; set; }
        public DateTime AnlageDatum { get; set; }
        /// <summary>
        /// A public field, not a property like its neighbours; it starts as an empty list, as do
        /// the booking list and notes below.
        /// </summary>
        public List<PaypalTransaktion> CsvTransaktionen = new List<PaypalTransaktion>();
        public List<AddisonBuchungssatz> AddisonBuchungssatz { get; set; } = new List<AddisonBuchungssatz>();
        public StringBuilder WichtigeHinweiseFuerDenBearbeiter { get; set; } = new StringBuilder();
    }
}
