/*
 * Data model for one account-sheet line that keeps almost every field as raw text. Only Betrag,
 * Angelegt, Automatic, Eingabe and POS are typed, and only Documentenlink has an initial value, so
 * all other strings start as null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.AddisonToKK.Models.Addison
{
    public class KontoBlattZeile
    {
        public string Mandantennummer { get; set; }
        public string Ausgeziffert { get; set; }
        public string AusgeziffertKennung { get; set; }
        public string Kontonummer { get; set; }

        public string Buchungsdatum { get; set; }
        public string Buchungsschluessel { get; set; }
        public string Belegdatum { get; set; }
        public string Belegnummer_1 { get; set; }
        public string Belegnummer_2 { get; set; }
        public string Gegenkonto { get; set; }
        public string Waehrungsschluessel { get; set; }
        public string Waehrungskuerzel { get; set; }
        public string Transaktionsbetrag { get; set; }

        /// <summary>
        /// Betrag is decimal, next to the textual Transaktionsbetrag; nothing in this class
        /// converts one into the other.
        /// </summary>
        public decimal Betrag { get; set; }

        public string Steuerschluessel { get; set; }
        public string Steuer { get; set; }
        public string Skonto { get; set; }
        public string Buchungstext { get; set; }
        public string Nettodatum { get; set; }
        public string Valutadatum { get; set; }
        public string Skontierfaehiger_Betrag { get; set; }
        public string Kost_1 { get; set; }
        public string Kost_2 { get; set; }
        public string Menge { get; set; }
        public string Journalseite { get; set; }
        public string Buchungskreis { get; set; }
        public string Geprueft { get; set; }
        public string Angelegt_User { get; set; }
        /// <summary>
        /// Creation date and time exist as separate strings and also as the DateTime Angelegt, and
        /// this class does not keep them in step.
        /// </summary>
        public string Angelegt_Datum { get; set; }
        public string Angelegt_Uhrzeit { get; set; }
        public DateTime Angelegt { get; set; }
        public int Automatic { get; set; }
        public int Eingabe { get; set; }
        public int POS { get; set; }
        public string BuchungsId { get; set; }
        public string Documentenlink { get; set; } = "";
    }
}
