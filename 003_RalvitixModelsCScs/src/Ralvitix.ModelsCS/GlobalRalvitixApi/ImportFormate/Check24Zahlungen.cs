/*
 * Models one imported row of order payment data as a plain property bag, one property per column.
 * Display gives each column's header text and its position through Order, and Description gives a
 * longer label. Required and DisplayFormat add validation and formatting hints. Amounts come in
 * gross/net pairs for turnover, marketplace fee, payment fee and corrections, and tax rate and
 * customs number follow at the end. String properties have no initializer, so they stay null when
 * a column is not filled.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class Check24Zahlungen
    {
        [Display(Name = "Shop", Order = 1)]
        [Description("Shop/Plattform")]
        public string Shop { get; set; }

        /// <summary>
        /// The property is a non-nullable DateTime, and RequiredAttribute only rejects null. An
        /// unset value is therefore DateTime.MinValue and still passes validation. The format
        /// string gives a 24-hour pattern with seconds.
        /// </summary>
        [Display(Name = "Datum (Bestellung)", Order = 2)]
        [Description("Datum der Bestellung")]
        [DisplayFormat(DataFormatString = "yyyy-MM-dd HH:mm:ss")]
        [Required]
        public DateTime DatumBestellung { get; set; }

        /// <summary>
        /// This property is not Required, and being non-nullable it reads as DateTime.MinValue when
        /// no shipping date was set.
        /// </summary>
        [Display(Name = "Datum (Versand)", Order = 3)]
        [Description("Datum des Versandes")]
        [DisplayFormat(DataFormatString = "yyyy-MM-dd HH:mm:ss")]
        public DateTime DatumVersand { get; set; }

        /// <summary>
        /// For strings, RequiredAttribute by default rejects null, empty and whitespace-only
        /// values, so this is the one mandatory text column.
        /// </summary>
        [Display(Name = "Bestell-Nr. (Marktplatz)", Order = 4)]
        [Description("Bestell-Nummer (Markt-Platz)")]
        [Required]
        public string BestellNummerMarktplatz { get; set; }

        [Display(Name = "Bestell-Nr. (Shop)", Order = 5)]
        [Description("Bestell-Nummer (Shop)")]
        public string BestellNummerShop { get; set; }

        /// <summary>
        /// A plain int, so a missing count reads as 0 rather than null.
        /// </summary>
        [Display(Name = "Artikelanzahl", Order = 6)]
        [Description("Anzahl der Artikel")]
        public int ArtikelAnzahl { get; set; }

        [Display(Name = "Vor-und Nachname", Order = 7)]
        [Description("Vor- und Nachname des Bestellers")]
        public string VorNachNameBesteller { get; set; }

        /// <summary>
        /// The mask describes German notation with an optional minus sign, a dot for thousands and
        /// a comma for decimals, for example -1.234,56. Because decimal is non-nullable, Required
        /// accepts 0.
        /// </summary>
        [Display(Name = "Marktplatzumsatz in Euro (Brutto)", Order = 8)]
        [Description("Marktplatzumsatz in Euro (Brutto)")]
        [DisplayFormat(DataFormatString = "-XX.XXX,XX")]
        [Required]
        public decimal UmsatzBrutto { get; set; }

        [Display(Name = "Marktplatzumsatz in Euro (Netto)", Order = 9)]
        [Description("Marktplatzumsatz in Euro (Netto)")]
        [DisplayFormat(DataFormatString = "-XX.XXX,XX")]
        public decimal UmsatzNetto { get; set; }

        /// <summary>
        /// Same rules as the turnover pair: the gross value is marked Required, the net value is
        /// optional, and both default to 0.
        /// </summary>
        [Display(Name = "Marktplatzgebühr in Euro (Brutto)", Order = 10)]
        [Description("Marktplatzgebühr in Euro (Brutto)")]
        [DisplayFormat(DataFormatString = "-XX.XXX,XX")]
        [Required]
        public decimal MarktGebuehrBrutto { get; set; }

        [Display(Name = "Marktplatzgebühr in Euro (Netto)", Order = 11)]
        [Description("Marktplatzgebühr in Euro (Netto)")]
        [DisplayFormat(DataFormatString = "-XX.XXX,XX")]
        public decimal MarktGebuehrNetto { get; set; }

        [Display(Name = "Zahlungsgebühr in Euro (Brutto)", Order = 12)]
        [Description("Zahlungsgebühr in Euro (Brutto)")]
        [DisplayFormat(NullDisplayText = "0", DataFormatString = "-XX.XXX,XX")]
        [Required]
        public decimal ZahlungsGebuehrBrutto { get; set; }

        [Display(Name = "Zahlungsgebühr in Euro (Netto)", Order = 13)]
        [Description("Zahlungsgebühr in Euro (Netto)")]
        [DisplayFormat(NullDisplayText = "0", DataFormatString = "-XX.XXX,XX")]
        public decimal ZahlungsGebuehrNetto { get; set; }

        /// <summary>
        /// Correction amounts use the same gross/net and mask conventions as the fee columns above.
        /// </summary>
        [Display(Name = "Korrekturbuchungen in Euro (Brutto)", Order = 14)]
        [Description("Korrekturbuchungen in Euro (Brutto)")]
        [DisplayFormat(NullDisplayText = "0", DataFormatString = "-XX.XXX,XX")]
        [Required]
        public decimal KorrekturBuchungBrutto { get; set; }

        [Display(Name = "Korrekturbuchungen in Euro (Netto)", Order = 14)]
        [Description("Korrekturbuchungen in Euro (Netto)")]
        [DisplayFormat(NullDisplayText = "0", DataFormatString = "-XX.XXX,XX")]
        public decimal KorrekturBuchungNetto { get; set; }

        [Display(Name = "Korrekturtext", Order = 15)]
        [Description("Korrekturtext")]
        public string KorrekturText { get; set; }

        [Display(Name = "Partnernummer", Order = 16)]
        [Description("Partner-Nummer")]
        public string PartnerNummer { get; set; }

        [Display(Name = "Produktname", Order = 17)]
        [Description("Produkt-Name")]
        public string ProduktName { get; set; }

        /// <summary>
        /// The tax rate is held as a decimal with the same German number mask as the money amounts.
        /// </summary>
        [Display(Name = "Steuersatz", Order = 18)]
        [Description("Steuersatz")]
        [DisplayFormat(DataFormatString = "-XX.XXX,XX")]
        [Required]
        public decimal Steuersatz { get; set; }

        /// <summary>
        /// If no customs tariff number is present, this formatting hint shows the literal text null
        /// instead of an empty cell.
        /// </summary>
        [Display(Name = "Zolltarifnummer", Order = 19)]
        [Description("Zolltarif-Nummer")]
        [DisplayFormat(NullDisplayText = "null")]
        public string ZolltarifNummer { get; set; }
    }
}
