/*
 * Describes one imported payment row as fifteen annotated properties and has no behavior of its
 * own. Each property has a Display name, a Description that repeats that name, and [Required]. The
 * Display Order values run from 1 to 15 without gaps, so code that reads these attributes through
 * reflection can line up columns and validate a row.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class EasyCreditZahlungen
    {
        /// <summary>
        /// [Required] never fails on a long, because a value type is never null, so an absent ID
        /// leaves the default 0 in place.
        /// </summary>
        [Display(Name = "Vorgangs-ID", Order = 1)]
        [Description("Vorgangs-ID")]
        [Required]

        public long VorgangsId { get; set; }



        /// <summary>
        /// On strings, [Required] rejects null and, by default, the empty string too, so "" fails
        /// validation just like a missing value.
        /// </summary>
        [Display(Name = "Bestellnummer", Order = 2)]
        [Description("Bestellnummer")]
        [Required]

        public string Bestellnummer { get; set; }


        [Display(Name = "Shopkennung", Order = 3)]
        [Description("Shopkennung")]
        [Required]

        public string Shopkennung { get; set; }



        [Display(Name = "Vorname", Order = 4)]
        [Description("Vorname")]
        [Required]

        public string Vorname { get; set; }



        [Display(Name = "Nachname", Order = 5)]
        [Description("Nachname")]
        [Required]

        public string Nachname { get; set; }


        /// <summary>
        /// As with every DateTime in this class, an unset date stays DateTime.MinValue and still
        /// passes [Required].
        /// </summary>
        [Display(Name = "Bestelldatum", Order = 6)]
        [Description("Bestelldatum")]
        [Required]

        public DateTime Bestelldatum { get; set; }


        [Display(Name = "Lieferdatum", Order = 7)]
        [Description("Lieferdatum")]
        [Required]

        public DateTime Lieferdatum { get; set; }


        [Display(Name = "Abrechnungsdatum", Order = 8)]
        [Description("Abrechnungsdatum")]
        [Required]

        public DateTime Abrechnungsdatum { get; set; }


        /// <summary>
        /// AktuellerBetrag, RueckabwicklungsbetragGesamt and UrspruenglicherBetrag are three
        /// independent decimals, and nothing here computes one from the others or checks that they
        /// agree.
        /// </summary>
        [Display(Name = "aktueller Betrag in EUR", Order = 9)]
        [Description("aktueller Betrag in EUR")]
        [Required]

        public decimal AktuellerBetrag { get; set; }


        [Display(Name = "Erfassungsdatum Rückabwicklung", Order = 10)]
        [Description("Erfassungsdatum Rückabwicklung")]
        [Required]

        public DateTime ErfassungsDatumRueckabwicklung { get; set; }


        [Display(Name = "Buchungsdatum Rückabwicklung", Order = 11)]
        [Description("Buchungsdatum Rückabwicklung")]
        [Required]

        public DateTime BuchungsDatumRueckabwicklung { get; set; }


        [Display(Name = "Rückabwicklungsbetrag gesamt", Order = 12)]
        [Description("Rückabwicklungsbetrag gesamt")]
        [Required]

        public decimal RueckabwicklungsbetragGesamt { get; set; }


        [Display(Name = "ursprünglicher Betrag", Order = 13)]
        [Description("ursprünglicher Betrag")]
        [Required]

        public decimal UrspruenglicherBetrag { get; set; }


        [Display(Name = "TransactionsCode", Order = 14)]
        [Description("TransactionsCode")]
        [Required]

        public string Transaktionscode { get; set; }


        [Display(Name = "Status", Order = 15)]
        [Description("Status")]
        [Required]

        public string Status { get; set; }



    }
}
