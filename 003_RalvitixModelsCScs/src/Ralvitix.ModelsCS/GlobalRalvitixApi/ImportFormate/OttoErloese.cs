/*
 * Holds one row of a revenue import as a plain object with nineteen settable columns. Each
 * property gives its Display attribute and its CsvHeader attribute the same name. Display Order
 * runs from 1 to 19 without gaps, so a column's zero-based index is Order minus one. String
 * columns start as string.Empty and the other columns start at their type defaults, so a fresh row
 * has no null members.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate {
    public class OttoErloese {
        // Reihenfolge = Display-Order = Spalten, die der Konverter OttoErloese nach Index liest (0 Belegnr, 3 Artikel, 4 SKU, 7 UrspBelegnr, 9 AuftragsNr, 10 Auftragsdatum, 14 Brutto, 16 Provision, 17 MwSt-Satz)
        [Description("Belegnummer")]
        [Display(Name = "Belegnr", Order = 1)]
        [CsvHeader("Belegnr")]
        [Required]
        public string Belegnummer { get; set; } = string.Empty;

        /// <summary>
        /// Required from DataAnnotations rejects empty strings by default, so a row whose Posnr
        /// keeps its string.Empty start value fails validation, as do the other required text
        /// columns.
        /// </summary>
        [Description("Positionsnummer innerhalb des Belegs")]
        [Display(Name = "Posnr", Order = 2)]
        [CsvHeader("Posnr")]
        [Required]
        public string Positionsnummer { get; set; } = string.Empty;

        [Description("Otto-Artikelnummer")]
        [Display(Name = "OTTOArtikelNr", Order = 3)]
        [CsvHeader("OTTOArtikelNr")]
        public string OttoArtikelNummer { get; set; } = string.Empty;

        [Description("Artikelbezeichnung")]
        [Display(Name = "Artikelbezeichnung", Order = 4)]
        [CsvHeader("Artikelbezeichnung")]
        [Required]
        public string Artikelbezeichnung { get; set; } = string.Empty;

        [Description("SKU (Lagerbestandseinheit) des Artikels")]
        [Display(Name = "SKU", Order = 5)]
        [CsvHeader("SKU")]
        public string SKU { get; set; } = string.Empty;

        [Description("Provisionsgruppe des Artikels")]
        [Display(Name = "Provisionsgruppe", Order = 6)]
        [CsvHeader("Provisionsgruppe")]
        public string Provisionsgruppe { get; set; } = string.Empty;

        [Description("Otto-interne Positions-Item-Id")]
        [Display(Name = "PositionItemId", Order = 7)]
        [CsvHeader("PositionItemId")]
        public string PositionItemId { get; set; } = string.Empty;

        /// <summary>
        /// Order 8 gives index 7 in the index list above, so this column is read even for ordinary
        /// sales, where it stays empty.
        /// </summary>
        [Description("Belegnummer des Ursprungsbelegs (nur bei Retouren/Korrekturen befuellt)")]
        [Display(Name = "UrspBelegnr", Order = 8)]
        [CsvHeader("UrspBelegnr")]
        public string UrsprungsBelegnummer { get; set; } = string.Empty;

        [Description("Otto-Sales-Order-Id")]
        [Display(Name = "SalesOrderId", Order = 9)]
        [CsvHeader("SalesOrderId")]
        public string SalesOrderId { get; set; } = string.Empty;

        [Description("Auftragsnummer")]
        [Display(Name = "AuftragsNr", Order = 10)]
        [CsvHeader("AuftragsNr")]
        [Required]
        public string AuftragsNummer { get; set; } = string.Empty;

        /// <summary>
        /// DateTime is a value type, so Required always finds a value here, and a row that never
        /// receives a date holds DateTime.MinValue. The format shows a two-digit day and month and
        /// a four-digit year, separated by dots.
        /// </summary>
        [Description("Auftragsdatum")]
        [Display(Name = "Auftragsdatum", Order = 11)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        [CsvHeader("Auftragsdatum")]
        [Required]
        public DateTime Auftragsdatum { get; set; }

        [Description("Leistungsdatum des Versands")]
        [Display(Name = "LeistungsdatumVersand", Order = 12)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        [CsvHeader("LeistungsdatumVersand")]
        public DateTime LeistungsdatumVersand { get; set; }

        /// <summary>
        /// Outside returns this keeps its default, DateTime.MinValue, unless a caller sets it.
        /// </summary>
        [Description("Leistungsdatum der Retoure (nur bei Retouren befuellt)")]
        [Display(Name = "LeistungsdatumRetoure", Order = 13)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        [CsvHeader("LeistungsdatumRetoure")]
        public DateTime LeistungsdatumRetoure { get; set; }

        /// <summary>
        /// An int always has a value for Required, and an unset quantity reads as 0.
        /// </summary>
        [Description("Menge")]
        [Display(Name = "Menge", Order = 14)]
        [CsvHeader("Menge")]
        [Required]
        public int Menge { get; set; }

        /// <summary>
        /// Order 15 gives index 14, the gross amount in the list above. Using decimal keeps cent
        /// amounts exact rather than binary-rounded.
        /// </summary>
        [Description("Artikelwert brutto in EUR (Positionswert)")]
        [Display(Name = "ArtikelwertBruttoInEUR", Order = 15)]
        [DisplayFormat(DataFormatString = "-XXXX,XX")]
        [CsvHeader("ArtikelwertBruttoInEUR")]
        [Required]
        public decimal ArtikelwertBruttoInEuro { get; set; }

        /// <summary>
        /// Order 16 gives index 15, which is not in the list above. The provision entry at index 16
        /// is ProvisionInEuro, with Order 17.
        /// </summary>
        [Description("Otto-Verkaufsprovision in Prozent")]
        [Display(Name = "ProvisionInProzent", Order = 16)]
        [DisplayFormat(DataFormatString = "XX,XX")]
        [CsvHeader("ProvisionInProzent")]
        public decimal ProvisionInProzent { get; set; }

        [Description("Otto-Verkaufsprovision in EUR")]
        [Display(Name = "ProvisionInEUR", Order = 17)]
        [DisplayFormat(DataFormatString = "-XXXX,XX")]
        [CsvHeader("ProvisionInEUR")]
        public decimal ProvisionInEuro { get; set; }

        /// <summary>
        /// Order 18 gives index 17, the tax rate in the list above.
        /// </summary>
        [Description("Mehrwertsteuersatz in Prozent")]
        [Display(Name = "MwstInProzent", Order = 18)]
        [DisplayFormat(DataFormatString = "XX,XX")]
        [CsvHeader("MwstInProzent")]
        [Required]
        public decimal MwstInProzent { get; set; }

        /// <summary>
        /// Order 19 gives index 18, which is absent from the list above, yet Required still applies
        /// during validation.
        /// </summary>
        [Description("Mehrwertsteuerbetrag in EUR")]
        [Display(Name = "MwstInEUR", Order = 19)]
        [DisplayFormat(DataFormatString = "-XXXX,XX")]
        [CsvHeader("MwstInEUR")]
        [Required]
        public decimal MwstInEuro { get; set; }
    }
}
