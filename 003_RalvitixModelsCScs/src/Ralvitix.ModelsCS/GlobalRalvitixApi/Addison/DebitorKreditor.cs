/*
 * Holds one account record as a plain mutable property bag with no behaviour or validation. Every
 * string property starts as an empty string rather than null. Several amounts are nullable
 * decimals, so a value that was never set stays distinct from zero. The three long keys are
 * unchecked here, so any link to other records is made outside this class.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    public  class DebitorKreditor
    {
        /// <summary>
        /// Defaults to 0 when never assigned, and nothing in this class checks that it is unique.
        /// </summary>
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long FirmenKundenId { get; set; }
        public string FirmenNr { get; set; } = string.Empty;
        public string KundenNummer { get; set; } = string.Empty;
        public string KontoNummer { get; set; } = string.Empty;
        public string Bezeichnung { get; set; } = string.Empty;
        public string Bezeichnung2 { get; set; } = string.Empty;
        public string KurzBezeichnung { get; set; } = string.Empty;
        public string Strasse { get; set; } = string.Empty;
        public string PLZ { get; set; } = string.Empty;
        public string Ort { get; set; } = string.Empty;
        public string Land { get; set; } = string.Empty;
        public string Ansprechpartner { get; set; } = string.Empty;
        public string Telefon1 { get; set; } = string.Empty;
        public string Telefon2 { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        /// <summary>
        /// A plain int with no range check, so it reads 0 until it is set.
        /// </summary>
        public int KontoArt { get; set; }
        /// <summary>
        /// Null means no balance was supplied, while 0 is a real balance, so callers must handle
        /// both cases.
        /// </summary>
        public decimal? Saldo { get; set; }
        /// <summary>
        /// Reads DateTime.MinValue until assigned, and its Kind is not fixed by this class.
        /// </summary>
        public DateTime LetzteAktualisierung { get; set; }
        public string WebAdresse { get; set; } = string.Empty;
        public string Mobil { get; set; } = string.Empty;
        public string Telefax { get; set; } = string.Empty;
        public string UstId { get; set; } = string.Empty;
        /// <summary>
        /// Like Saldo, these nullable amounts keep a missing limit or turnover apart from a value
        /// of 0.
        /// </summary>
        public decimal? Kreditlimit { get; set; }
        public decimal? KreditlimitVersichert { get; set; }
        public decimal? WarenUmsatz { get; set; }
        public string Steuernummer { get; set; } = string.Empty;
        public string IBAN1 { get; set; } = string.Empty;
        public string BIC1 { get; set; } = string.Empty;
        public string Bankname1 { get; set; } = string.Empty;
        public string Hinweis { get; set; } = string.Empty;
        /// <summary>
        /// Both flags default to false when never assigned.
        /// </summary>
        public bool Gesperrt { get; set; }
        public string FreiesFeld { get; set; } = string.Empty;
        public bool HatOpVerwaltung { get; set; }
        public string AzvDaten { get; set; } = string.Empty;
        public string Zahlungsart { get; set; } = string.Empty;
        public string Zahlungskondition { get; set; } = string.Empty;
        public string Steuerschluessel { get; set; } = string.Empty;
        public string SepaMandatBasis { get; set; } = string.Empty;
        public string SepaMandatFirma { get; set; } = string.Empty;
        public string FreiesFeld1 { get; set; } = string.Empty;
        public string FreiesFeld2 { get; set; } = string.Empty;
        public string FreiesFeld3 { get; set; } = string.Empty;
        public string FreiesFeld4 { get; set; } = string.Empty;
        public string FreiesFeld5 { get; set; } = string.Empty;
        public string PersonenKundennummer { get; set; } = string.Empty;
        public string Sortierschluessel { get; set; } = string.Empty;
        /// <summary>
        /// Unlike the string Steuerschluessel, this is a nullable int, and nothing keeps the two
        /// properties in step.
        /// </summary>
        public int? SteuerSL { get; set; } 
    }
}
