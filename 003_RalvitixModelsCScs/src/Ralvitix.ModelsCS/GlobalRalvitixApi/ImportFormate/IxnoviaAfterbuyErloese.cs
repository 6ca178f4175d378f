/*
 * Holds one record of a revenue import format as plain settable members, with no methods or logic
 * of its own. Each member carries a Description, a lowercase Display name and a Display Order
 * number, so code that reads these attributes can match members to named or numbered columns. The
 * Order values run from 1 up to 184 with gaps (1, 3, 4, 8, 9, 13 and so on), and the last two
 * members are declared out of Order sequence (184 before 181). Several members are marked Required
 * for DataAnnotations validation.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>
    /// An unset instance has null strings, zero decimals and long, DateTime.MinValue dates, and
    /// MwStAusweisen true, since that is the only member with an initializer. Under Validator,
    /// Required on a string fails for null, empty or whitespace-only text, because
    /// AllowEmptyStrings is false by default. Required on a decimal or long never fails, because
    /// those values can't be null, so a zero passes. DateTime members such as Bezahlt and ReDatum
    /// carry no Required, yet they hold MinValue whenever they are not assigned. The Display names
    /// don't always repeat the member name: IsoLieferLand maps to "isoland", EndPreis to "epreis"
    /// and UstId to "usstid".
    /// </summary>
    public class IxnoviaAfterbuyErloese
    {
        /// <summary>
        /// Datum und Uhrzeit, Beispiel 2 janv. 2022 06:19:18 UTC
        /// </summary>
        [Description("Datum und Uhrzeit, Beispiel 2 janv. 2022 06:19:18 UTC"), Display(Name = "artikelnummer", Order = 1)]
        public string ArtikelNummer { get; set; }

        /// <summary>
        /// ArtikelBeschreibung
        /// </summary>
        [Description("ArtikelBeschreibung"), Display(Name = "artikelbeschreibung", Order = 3)]
        public string ArtikelBeschreibung { get; set; }

        /// <summary>
        /// Verkaufspreis
        /// </summary>
        [Description("Verkaufspreis"), Display(Name = "verkaufspreis", Order = 4)]
        [Required]
        public decimal Verkaufspreis { get; set; }

        /// <summary>
        /// Versandkosten
        /// </summary>
        [Description("Versandkosten"), Display(Name = "versandkosten", Order = 8)]
        [Required]
        public decimal Versandkosten { get; set; }
        /// <summary>
        /// Wunschzahlart
        /// </summary>
        [Description("Wunschzahlart"), Display(Name = "wunschzahlart", Order = 9)]
        public string Wunschzahlart { get; set; }

        /// <summary>
        /// Bezahlt
        /// </summary>
        [Description("Bezahlt"), Display(Name = "bezahlt", Order = 13)]
        public DateTime Bezahlt { get; set; }

        /// <summary>
        /// Versendet
        /// </summary>
        [Description("Versendet"), Display(Name = "versendet", Order = 14)]
        public DateTime Versendet { get; set; }

        /// <summary>
        /// MwSt
        /// </summary>
        [Description("MwSt"), Display(Name = "mwst", Order = 15)]
        public decimal MwSt { get; set; }

        /// <summary>
        /// MwStAusweisen
        /// </summary>
        [Description("MwStAusweisen"), Display(Name = "mwstausweisen", Order = 16)]
        public bool MwStAusweisen { get; set; } = true;


        /// <summary>
        /// Nachname
        /// </summary>
        [Description("Nachname"), Display(Name = "nachname", Order = 20)]
        public string Nachname { get; set; }

        /// <summary>
        /// IsoLieferLand
        /// </summary>
        [Description("IsoLieferLand"), Display(Name = "isoland", Order = 26)]
        [Required]
        public string IsoLieferLand { get; set; }

        /// <summary>
        /// ReNr
        /// </summary>
        [Description("ReNr"), Display(Name = "renr", Order = 54)]
        [Required]
        public string ReNr { get; set; }

        /// <summary>
        /// Menge
        /// </summary>
        [Description("Menge"), Display(Name = "menge", Order = 56)]
        [Required]
        public decimal Menge { get; set; }

        /// <summary>
        /// EndPreis
        /// </summary>
        [Description("EndPreis"), Display(Name = "epreis", Order = 57)]
        [Required]
        public decimal EndPreis { get; set; }

        /// <summary>
        /// Id has no summary, unlike the other members; its column name is "id" and its Order 58
        /// falls between EndPreis (57) and ReDatum (67). Because long is a value type, its Required
        /// check passes even when Id is never assigned and stays 0.
        /// </summary>
        [Description("Id"), Display(Name = "id", Order = 58)]
        [Required]
        public long Id { get; set; }

        /// <summary>
        /// ReDatum
        /// </summary>
        [Description("ReDatum"), Display(Name = "redatum", Order = 67)]
        public DateTime ReDatum { get; set; }

        /// <summary>
        /// Zahlung
        /// </summary>
        [Description("Zahlung"), Display(Name = "zahlung", Order = 72)]
        [Required]
        public decimal Zahlung { get; set; }

        /// <summary>
        /// KNummer
        /// </summary>
        [Description("KNummer"), Display(Name = "knummer", Order = 74)]
        [Required]
        public string KNummer { get; set; }

        /// <summary>
        /// KId
        /// </summary>
        [Description("KId"), Display(Name = "kid", Order = 75)]
        [Required]
        public string KId { get; set; }


        /// <summary>
        /// ArtikelNummer2
        /// </summary>
        [Description("ArtikelNummer2"), Display(Name = "artikelnummerneu1", Order = 84)]
        public string ArtikelNummer2 { get; set; }

        /// <summary>
        /// EbayTransId
        /// </summary>
        [Description("EbayTransId"), Display(Name = "ebaytransid", Order = 88)]
        [Required]
        public string EbayTransId { get; set; }

        /// <summary>
        /// PaypalTransactionId
        /// </summary>
        [Description("PaypalTransactionId"), Display(Name = "paypaltransactionid", Order = 95)]
        [Required]
        public string PaypalTransactionId { get; set; }
        /// <summary>
        /// UstId
        /// </summary>
        [Description("UstId"), Display(Name = "usstid", Order = 108)]
        [Required]
        public string UstId { get; set; }

        /// <summary>
        /// PlattformSpecificOrderid
        /// </summary>
        [Description("PlattformSpecificOrderid"), Display(Name = "platformspecificorderid", Order = 184)]
        [Required]
        public string PlattformSpecificOrderid;
        /// <summary>
        /// Art
        /// </summary>
        [Description("Art"), Display(Name = "art", Order = 181)]
        [Required]
        public string Art { get; set; }
    }
}
