/*
 * Defines three flat row types, one each for Shopify payments, eBay finances and easybill
 * invoices, which converters read by column position. The declaration order of the properties is
 * therefore the column order: inserting, removing or moving one shifts every later column. Dates
 * and ids are kept as text and amounts as decimals starting at 0. Every string starts empty, so a
 * row built without a value holds empty text rather than null.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>Shopify-Payments-Bilanztransaktion (API-Abruf → CSV ';'); Spaltenfolge = die der Konverter ShopifyZahlungen liest.</summary>
    public class ShopifyZahlungen
    {
        /// <summary>
        /// Kept as text, so this model does no date parsing or reformatting.
        /// </summary>
        public string Datum { get; set; } = string.Empty;
        public string Typ { get; set; } = string.Empty;
        public string Bestellnummer { get; set; } = string.Empty;
        public string TransaktionsId { get; set; } = string.Empty;
        public string AuszahlungsId { get; set; } = string.Empty;
        public string AuszahlungsStatus { get; set; } = string.Empty;
        public string AuszahlungsDatum { get; set; } = string.Empty;
        public string KartenMarke { get; set; } = string.Empty;
        /// <summary>
        /// Betrag is the ninth column, so in a ';' row it follows eight separators; Gebuehr and
        /// Netto are the tenth and eleventh columns.
        /// </summary>
        public decimal Betrag { get; set; }
        public decimal Gebuehr { get; set; }
        public decimal Netto { get; set; }
        public string QuellTyp { get; set; } = string.Empty;
        public string Zahlungsmethode { get; set; } = string.Empty;
        public string QuellId { get; set; } = string.Empty;
        public string Waehrung { get; set; } = string.Empty;
    }

    /// <summary>eBay-Finanztransaktion (sell/finances) als Zahlungszeile; Spaltenfolge = die der Konverter EbayZahlungen liest.</summary>
    public class EbayZahlungen
    {
        public string Datum { get; set; } = string.Empty;
        public string Typ { get; set; } = string.Empty;
        public string Bestellnummer { get; set; } = string.Empty;
        public string TransaktionsId { get; set; } = string.Empty;
        /// <summary>
        /// eBay rows carry both Bruttobetrag (fifth column) and Betrag (seventh), with Waehrung
        /// between them. Keeping them in place matters because the converter picks each one by
        /// position.
        /// </summary>
        public decimal Bruttobetrag { get; set; }
        public string Waehrung { get; set; } = string.Empty;
        public decimal Betrag { get; set; }
        public decimal Gebuehren { get; set; }
        public string Status { get; set; } = string.Empty;
        public string Kaeufer { get; set; } = string.Empty;
        /// <summary>
        /// Held as text beside the amounts; the model itself applies no sign to Betrag.
        /// </summary>
        public string Buchungsrichtung { get; set; } = string.Empty;
        public string AuszahlungsId { get; set; } = string.Empty;
        public string Verkaufsprotokollnummer { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public string Referenz { get; set; } = string.Empty;
    }

    /// <summary>easybill-Rechnung als Erloeszeile (API-Abruf → CSV ';'); Spaltenfolge = die der Konverter EasyBillErloese liest.</summary>
    public class EasyBillErloese
    {
        public string DokumentId { get; set; } = string.Empty;
        public string Rechnungsnummer { get; set; } = string.Empty;
        public string Bestellnummer { get; set; } = string.Empty;
        public string BelegReferenz { get; set; } = string.Empty;
        public string Typ { get; set; } = string.Empty;
        public string Datum { get; set; } = string.Empty;
        public string LandIso { get; set; } = string.Empty;
        public string KundenName { get; set; } = string.Empty;
        /// <summary>
        /// Netto, Brutto and Steuer are columns nine to eleven of the 26 easybill columns.
        /// </summary>
        public decimal Netto { get; set; }
        public decimal Brutto { get; set; }
        public decimal Steuer { get; set; }
        public string Waehrung { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public string Rechnungsland { get; set; } = string.Empty;
        public string Versandziel { get; set; } = string.Empty;
        public string Steuerart { get; set; } = string.Empty;
        public string Versandland { get; set; } = string.Empty;
        /// <summary>
        /// BezahltAm is text while BezahlterBetrag beside it is a decimal, so a row built without
        /// payment data has an empty date and an amount of 0.
        /// </summary>
        public string BezahltAm { get; set; } = string.Empty;
        public decimal BezahlterBetrag { get; set; }
        public string Titel { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        /// <summary>
        /// Oss is text rather than a flag, and the model does not restrict its values.
        /// </summary>
        public string Oss { get; set; } = string.Empty;
        public string BmdLand { get; set; } = string.Empty;
        public string UstIdKunde { get; set; } = string.Empty;
        public string TransaktionsId { get; set; } = string.Empty;
        public string Buchungsschluessel { get; set; } = string.Empty;
    }
}
