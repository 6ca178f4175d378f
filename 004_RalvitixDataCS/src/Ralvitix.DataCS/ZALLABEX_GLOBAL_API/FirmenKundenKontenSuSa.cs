/*
 * Keeps one account's yearly figures for a customer: a Wirtschaftsjahr, the account number and
 * kind, an EbWert and fourteen numbered Soll and Haben amounts.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class FirmenKundenKontenSuSa
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        /// <summary>
        /// A short, so the year must fit in -32768 to 32767; together with FirmenKundenId and
        /// KontoNummer it identifies the row's account and year, though no key over them is
        /// declared here.
        /// </summary>
        public short Wirtschaftsjahr { get; set; }
        public string KontoNummer { get; set; }
        public byte KontoArt { get; set; }
        public string Kurzbezeichnung { get; set; }
        /// <summary>
        /// EbWert and all 28 SollBis and HabenBis amounts are nullable decimals, so an empty column
        /// reads null, not 0. With SollBis03 = 100 and HabenBis03 = null, SollBis03 - HabenBis03
        /// yields null, while SollBis03 - HabenBis03.GetValueOrDefault() yields 100.
        /// </summary>
        public Nullable<decimal> EbWert { get; set; }
        public Nullable<decimal> SollBis01 { get; set; }
        public Nullable<decimal> SollBis02 { get; set; }
        public Nullable<decimal> SollBis03 { get; set; }
        public Nullable<decimal> SollBis04 { get; set; }
        public Nullable<decimal> SollBis05 { get; set; }
        public Nullable<decimal> SollBis06 { get; set; }
        public Nullable<decimal> SollBis07 { get; set; }
        public Nullable<decimal> SollBis08 { get; set; }
        public Nullable<decimal> SollBis09 { get; set; }
        public Nullable<decimal> SollBis10 { get; set; }
        public Nullable<decimal> SollBis11 { get; set; }
        public Nullable<decimal> SollBis12 { get; set; }
        public Nullable<decimal> SollBis13 { get; set; }
        public Nullable<decimal> SollBis14 { get; set; }
        public Nullable<decimal> HabenBis01 { get; set; }
        public Nullable<decimal> HabenBis02 { get; set; }
        public Nullable<decimal> HabenBis03 { get; set; }
        public Nullable<decimal> HabenBis04 { get; set; }
        public Nullable<decimal> HabenBis05 { get; set; }
        public Nullable<decimal> HabenBis06 { get; set; }
        public Nullable<decimal> HabenBis07 { get; set; }
        public Nullable<decimal> HabenBis08 { get; set; }
        public Nullable<decimal> HabenBis09 { get; set; }
        public Nullable<decimal> HabenBis10 { get; set; }
        public Nullable<decimal> HabenBis11 { get; set; }
        public Nullable<decimal> HabenBis12 { get; set; }
        public Nullable<decimal> HabenBis13 { get; set; }
        public Nullable<decimal> HabenBis14 { get; set; }
        public System.DateTime LetzteAktualisierung { get; set; }
    
        /// <summary>
        /// FirmenKunden has no collection of this class, so the link can be followed only from this
        /// row to the customer.
        /// </summary>
        public virtual FirmenKunden FirmenKunden { get; set; }
    }
}
