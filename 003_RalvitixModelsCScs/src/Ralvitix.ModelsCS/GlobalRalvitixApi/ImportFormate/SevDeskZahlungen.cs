/*
 * Describes one bank-transaction row as eight annotated properties with Display Order values from
 * 1 to 8. The contact reference of SevDeskTransaktion appears here as the flat fields KontaktId
 * and KontaktName, and the amount is a nullable decimal.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class SevDeskZahlungen
    {
        [Display(Name = "Id", Order = 1)]
        [Description("Interne SevDesk-Id der Kontotransaktion")]
        [Required]
        public string Id { get; set; }

        /// <summary>
        /// Buchungsdatum is text, so [Required] checks only that it is non-null and non-empty, not
        /// its date format.
        /// </summary>
        [Display(Name = "Buchungsdatum", Order = 2)]
        [Description("Wertstellungsdatum der Kontotransaktion")]
        [Required]
        public string Buchungsdatum { get; set; }

        /// <summary>
        /// As a decimal?, Betrag fails [Required] only when it is null, so an amount of 0 passes
        /// validation.
        /// </summary>
        [Display(Name = "Betrag", Order = 3)]
        [Description("Transaktionsbetrag: positiv bei Zahlungseingang, negativ bei Zahlungsausgang")]
        [Required]
        public decimal? Betrag { get; set; }

        [Display(Name = "Zahlungspartner", Order = 4)]
        [Description("Name des Zahlungsempfaengers oder -auftraggebers")]
        public string ZahlungsPartnerName { get; set; }


        [Display(Name = "Verwendungszweck", Order = 5)]
        [Description("Buchungstext bzw. Verwendungszweck der Transaktion")]
        public string Verwendungszweck { get; set; }

        [Display(Name = "Status", Order = 6)]
        [Description("Transaktionsstatus aus SevDesk")]
        public string Status { get; set; }

        [Display(Name = "Kontakt-Id", Order = 7)]
        [Description("SevDesk-Id des verknuepften Kontakts, leer wenn keine Verknuepfung")]
        public string KontaktId { get; set; }

        [Display(Name = "Kontaktname", Order = 8)]
        [Description("Name des verknuepften SevDesk-Kontakts")]
        public string KontaktName { get; set; }
    }
}
