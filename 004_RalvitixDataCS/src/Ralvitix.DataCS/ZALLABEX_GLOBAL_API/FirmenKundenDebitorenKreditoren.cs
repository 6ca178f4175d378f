/*
 * Holds one debtor or creditor account of a customer, with address, contact, tax, bank, balance,
 * credit and payment fields and several free text fields, linked to FirmenKunden by
 * FirmenKundenId.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class FirmenKundenDebitorenKreditoren
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        public string KontoNummer { get; set; }
        /// <summary>
        /// A byte, so the account kind code can only range from 0 to 255; this class does not fix
        /// which codes stand for which kind.
        /// </summary>
        public byte KontoArt { get; set; }
        public string Bezeichnung { get; set; }
        public string Bezeichnung2 { get; set; }
        public string KurzBezeichnung { get; set; }
        public string Strasse { get; set; }
        public string PLZ { get; set; }
        public string Ort { get; set; }
        public string Land { get; set; }
        public string Ansprechpartner { get; set; }
        public string Telefon1 { get; set; }
        public string Telefon2 { get; set; }
        public string Email { get; set; }
        public string WebAdresse { get; set; }
        public string Mobil { get; set; }
        public string Telefax { get; set; }
        public string UstId { get; set; }
        public string Steuernummer { get; set; }
        /// <summary>
        /// Only one bank set is modelled, numbered 1 as IBAN1, BIC1 and Bankname1.
        /// </summary>
        public string IBAN1 { get; set; }
        public string BIC1 { get; set; }
        public string Bankname1 { get; set; }
        /// <summary>
        /// Saldo, both credit limits and WarenUmsatz are nullable decimals, so a missing figure
        /// stays null and is not confused with a real amount of 0.00.
        /// </summary>
        public Nullable<decimal> Saldo { get; set; }
        /// <summary>
        /// Non-nullable, so it always holds a date; a record built without setting it carries
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime LetzteAktualisierung { get; set; }
        public Nullable<decimal> Kreditlimit { get; set; }
        public Nullable<decimal> KreditlimitVersichert { get; set; }
        public Nullable<decimal> WarenUmsatz { get; set; }
        public bool Gesperrt { get; set; }
        public string Hinweis { get; set; }
        public string FreiesFeld { get; set; }
        public bool HatOpVerwaltung { get; set; }
        public Nullable<int> SteuerSL { get; set; }
        public string AzvDaten { get; set; }
        public string Zahlungsart { get; set; }
        public string Zahlungskondition { get; set; }
        public string Steuerschluessel { get; set; }
        public string SepaMandatBasis { get; set; }
        public string SepaMandatFirma { get; set; }
        /// <summary>
        /// FreiesFeld1 to FreiesFeld5 exist alongside the unnumbered FreiesFeld above; all are
        /// plain strings with no format imposed here.
        /// </summary>
        public string FreiesFeld1 { get; set; }
        public string FreiesFeld2 { get; set; }
        public string FreiesFeld3 { get; set; }
        public string FreiesFeld4 { get; set; }
        public string FreiesFeld5 { get; set; }
        public string Kundennummer { get; set; }
        public string Sortierschluessel { get; set; }
    
        public virtual FirmenKunden FirmenKunden { get; set; }
    }
}
