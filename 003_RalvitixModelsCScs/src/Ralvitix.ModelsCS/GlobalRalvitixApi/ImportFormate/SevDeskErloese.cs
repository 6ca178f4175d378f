/*
 * Describes one invoice row as fourteen annotated properties, whose Display Order values run from
 * 1 to 14. Several fields share names with SevDeskRechnung, such as RechnungsNummer,
 * RechnungsDatum, Waehrung and ZahlungsStatus. Here the contact appears as the flat fields
 * KundenId, KundenNummer and KundenName, the amounts are nullable decimals, and the dates stay
 * strings.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class SevDeskErloese
    {
        [Display(Name = "Id", Order = 1)]
        [Description("Interne SevDesk-Id der Rechnung")]
        [Required]
        public string Id { get; set; }

        [Display(Name = "Rechnungsnummer", Order = 2)]
        [Description("Rechnungsnummer aus SevDesk (z.B. RE-2024-001)")]
        [Required]
        public string RechnungsNummer { get; set; }

        /// <summary>
        /// RechnungsDatum and FaelligkeitsDatum are strings, so [Required] only checks that the
        /// date text is present and not empty, and its format is never validated.
        /// </summary>
        [Display(Name = "Rechnungsdatum", Order = 3)]
        [Description("Datum der Ausgangsrechnung")]
        [Required]
        public string RechnungsDatum { get; set; }

        [Display(Name = "Fälligkeitsdatum", Order = 4)]
        [Description("Zahlungsfaelligkeit der Rechnung")]
        public string FaelligkeitsDatum { get; set; }
        

        /// <summary>
        /// NettoBetrag and UmsatzSteuerBetrag are nullable and not required, so null passes
        /// validation, and nothing checks that the net amount plus tax, such as 100.00 + 19.00,
        /// matches a gross amount of 119.00.
        /// </summary>
        [Display(Name = "Netto-Betrag", Order = 5)]
        [Description("Rechnungsbetrag ohne Umsatzsteuer")]
        
        public decimal? NettoBetrag { get; set; }


        [Display(Name = "USt-Betrag", Order = 6)]
        [Description("Umsatzsteuer-Betrag der Rechnung")]
        
        public decimal? UmsatzSteuerBetrag { get; set; }

        /// <summary>
        /// Because BruttoBetrag is decimal?, [Required] does reject null here, whereas a plain
        /// decimal would default to 0 and always pass.
        /// </summary>
        [Display(Name = "Brutto-Betrag", Order = 7)]
        [Description("Rechnungsbetrag inkl. Umsatzsteuer")]
        [Required]
        public decimal? BruttoBetrag { get; set; }

        [Display(Name = "Währung", Order = 8)]
        [Description("Rechnungswaehrung (z.B. EUR)")]
        public string Waehrung { get; set; }

        [Display(Name = "Status", Order = 9)]
        [Description("Rechnungsstatus aus SevDesk")]
        public string Status { get; set; }

        [Display(Name = "Zahlungsstatus", Order = 10)]
        [Description("Zahlungsstatus aus SevDesk")]
        public string ZahlungsStatus { get; set; }

        [Display(Name = "Kunden-Id", Order = 11)]
        [Description("Interne SevDesk-Id des Rechnungsempfaengers")]
        public string KundenId { get; set; }

        [Display(Name = "Kundennummer", Order = 12)]
        [Description("Kundennummer aus SevDesk (z.B. KD-001)")]
        public string KundenNummer { get; set; }

        [Display(Name = "Kundenname", Order = 13)]
        [Description("Firmen- oder Personenname des Rechnungsempfaengers")]
        public string KundenName { get; set; }

        [Display(Name = "Beschreibung", Order = 14)]
        [Description("Freitext-Beschreibungsfeld der Rechnung")]
        public string Beschreibung { get; set; }
    }
}
