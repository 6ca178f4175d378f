/*
 * Defines one record of eBay revenue data as a set of properties, each tagged with a CSV column
 * header, a display name, a display order, and sometimes a format or Required flag. Display Order
 * numbers 1 to 12 fix the column sequence independently of the order in which the properties are
 * declared.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class EbayErloese
    {
        /// <summary>
        /// Required cannot fail on a DateTime, since it is never null; an unset value stays
        /// DateTime.MinValue and passes. The format gives two-digit day and month and a four-digit
        /// year, separated by dots.
        /// </summary>
        [Description("Auftragsdatum")]
        [Display(Name = "Auftragsdatum", Order = 1)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        [CsvHeader("Auftragsdatum")]                       // CSV-Header
        [Required]
        public DateTime Auftragsdatum { get; set; }

        [Description("Menge")]
        [Display(Name = "Menge", Order = 6)]
        [CsvHeader("Menge")]
        [Required]
        public int Menge { get; set; }

        /// <summary>
        /// The CSV header ends in EUR while the property ends in Euro, so matching a column must
        /// use the header text, not the property name.
        /// </summary>
        [Description("Artikelwert brutto in EUR (Positionswert)")]
        [Display(Name = "ArtikelwertBruttoInEUR", Order = 7)]
        [DisplayFormat(DataFormatString = "-XXXX,XX")]
        [CsvHeader("ArtikelwertBruttoInEUR")]
        [Required]
        public decimal ArtikelwertBruttoInEuro { get; set; }


        [Description("Mehrwertsteuersatz in Prozent")]
        [Display(Name = "MwstInProzent", Order = 8)]
        [DisplayFormat(DataFormatString = "XX,XX")]
        [CsvHeader("MwstInProzent")]
        public decimal MwstInProzent { get; set; }

        /// <summary>
        /// The property is named SteuerbetragInEuro, but its header and display name are MwstInEUR.
        /// </summary>
        [Description("Mehrwertsteuerbetrag in EUR")]
        [Display(Name = "MwstInEUR", Order = 9)]
        [DisplayFormat(DataFormatString = "-XXXX,XX")]
        [CsvHeader("MwstInEUR")]
        public decimal SteuerbetragInEuro { get; set; }

        /// <summary>
        /// This is declared before OrderId but has Order 11, so it appears near the end when sorted
        /// by Order.
        /// </summary>
        [Description("eBay-Verkaufsprovision (Marketplace-Fee) in EUR")]
        [Display(Name = "ProvisionInEUR", Order = 11)]
        [DisplayFormat(DataFormatString = "-XXXX,XX")]
        [CsvHeader("ProvisionInEUR")]
        public decimal ProvisionInEuro { get; set; }
        /// <summary>
        /// DataAnnotations Required rejects empty strings by default, so an OrderId left at
        /// string.Empty fails validation.
        /// </summary>
        [Description("eBay Order-Id")]
        [Display(Name = "OrderId", Order = 2)]
        [CsvHeader("OrderId")]                                          // Header in CSV
        [Required]
        public string OrderId { get; set; } = string.Empty;

        [Description("eBay LineItem-Id (Positions-Id innerhalb der Bestellung)")]
        [Display(Name = "LineItemId", Order = 3)]
        [CsvHeader("LineItemId")]
        public string LineItemId { get; set; } = string.Empty;

        [Description("Artikelbezeichnung")]
        [Display(Name = "Artikelbezeichnung", Order = 4)]
        [CsvHeader("Artikelbezeichnung")]
        [Required]
        public string Artikelbezeichnung { get; set; } = string.Empty;

        [Description("SKU (Lagerbestandseinheit) des Artikels")]
        [Display(Name = "SKU", Order = 5)]
        [CsvHeader("SKU")]
        public string SKU { get; set; } = string.Empty;

       
        [Description("Lieferland (ISO2)")]
        [Display(Name = "Lieferland", Order = 10)]
        [CsvHeader("Lieferland")]
        public string Lieferland { get; set; } = string.Empty;

      
        [Description("Waehrung")]
        [Display(Name = "Waehrung", Order = 12)]
        [CsvHeader("Waehrung")]
        public string Waehrung { get; set; } = string.Empty;
    }
  

}
