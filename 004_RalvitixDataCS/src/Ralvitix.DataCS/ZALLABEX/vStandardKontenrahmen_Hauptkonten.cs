/*
 * Flat row for a main account in a standard chart, joined with the chart name, account type,
 * standard name and category, plus their ids.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System;

    public class vStandardKontenrahmen_Hauptkonten
    {
        public int KontoNR { get; set; }
        /// <summary>
        /// Unterkonto and Property are strings here but int? in
        /// vStandardKontenrahmen_Unterkonten_2, so moving values between the two needs parsing.
        /// </summary>
        public string Unterkonto { get; set; }
        public string Bezeichnung { get; set; }
        public string Kurzbezeichnung { get; set; }
        /// <summary>
        /// Verdichtungskonto is nullable, so an account may roll up into no other account.
        /// </summary>
        public Nullable<int> Verdichtungskonto { get; set; }
        public string Kontenrahmen { get; set; }
        public string Kontoart { get; set; }
        public string Standardbezeichnung { get; set; }
        public string KontenKategorie { get; set; }
        public long KontenartID { get; set; }
        public long KontorahmenID { get; set; }
        public Nullable<long> VerdichtungskontoID { get; set; }
        public long StandardID { get; set; }
        public long KontenKategorieID { get; set; }
        public string Property { get; set; }
    }
}
