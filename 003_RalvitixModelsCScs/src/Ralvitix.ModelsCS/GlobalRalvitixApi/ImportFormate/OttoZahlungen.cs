/*
 * Holds one row of a payment import as a plain data class. Each column property has Display
 * attributes that give its header name and position (Order 1 to 9). Required and DisplayFormat
 * state which values must be present and how dates and amounts are written.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class OttoZahlungen
    {

        [Description("Vorgangs-Typ, Beispiel SALE, PAYMENTFEE")]
        [Display(Name = "Vorgangstyp", Order = 1)]
        [Required]
        public string VorgangstypAlt { get; set; }


        /// <summary>
        /// This is the typed counterpart of VorgangstypAlt. It has no attributes, so it has no
        /// column position, and nothing in this class sets it from the string.
        /// </summary>
        public OttoVorgangsTyp Vorgangstyp { get; set; }

        /// <summary>
        /// Member names match the upper-case codes cited in VorgangstypAlt's description, such as
        /// SALE and PAYMENTFEE.
        /// </summary>
        public enum OttoVorgangsTyp
        {
            PAYMENT,
            PROVISION,
            PROVISION_CORRECTION,
            REFUND,
            SALE,
            SALE_REFUND,
            COMMISSION,
            COMMISSION_REVERSAL,
            PAYMENTFEE,
            PAYMENTFEE_REFUND,
            PURCHASE,
            VAT_CORRECTION,
            VAT_REFUND,
            SERVICE,
            MANDATE_CHECK_CREDIT,
            PAYMENTFEE_CANCELLATION,
            PARTIAL_REFUND
        }

        [Description("Forderungsdatum")]
        [Display(Name = "Forderungsdatum", Order = 2)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        [Required]
        public DateTime Forderungsdatum { get; set; }

        [Description("Rechnungs-Id")]
        [Display(Name = "RechnungID", Order = 3)]
        [Required]
        public string RechnungID { get; set; }

        /// <summary>
        /// The format string shows the written form: a comma as decimal separator and a minus sign
        /// for negative amounts.
        /// </summary>
        [Description("Betrag")]
        [Display(Name = "Betrag", Order = 4)]
        [DisplayFormat(DataFormatString = "-XXXX,XX")]
        [Required]
        public decimal Betrag { get; set; }

        [Description("Auftragsnummer")]
        [Display(Name = "Auftragsnummer", Order = 5)]
        [Required]
        public string Auftragsnummer { get; set; }

        /// <summary>
        /// Unlike Forderungsdatum, this date is kept as a string, so the property type itself does
        /// not enforce the dd.MM.yyyy form.
        /// </summary>
        [Description("Auftragsdatum")]
        [Display(Name = "Auftragsdatum", Order = 6)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        [Required]
        public string Auftragsdatum { get; set; }

        [Description("Vorgangs-Id")]
        [Display(Name = "VorgangsID", Order = 7)]
        [Required]
        public string VorgangsID { get; set; }

        [Description("Originalvorgangs-Id")]
        [Display(Name = "OriginalvorgangsID", Order = 8)]
        [Required]
        public string OriginalvorgangsID { get; set; }

        [Description("Zahlungsart, z.B. DIRECT_DEBIT, WIRE_TRANSFER")]
        [Display(Name = "Zahlungsart", Order = 9)]
        [Required]
        public string Zahlungsart { get; set; }
    }
}
