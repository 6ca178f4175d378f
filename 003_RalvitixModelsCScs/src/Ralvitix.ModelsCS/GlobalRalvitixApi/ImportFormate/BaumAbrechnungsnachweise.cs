/*
 * Describes one row of a settlement statement import, with DataAnnotations attributes giving each
 * field's column header, position and expected text format. Display Order numbers the seven
 * columns 1 to 7, and only the first three are marked Required.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class BaumAbrechnungsnachweise
    {
        public BaumAbrechnungsnachweise() { }
        /// <summary>
        /// The date stays a string, and nothing here parses it, so the dd.MM.yyyy format only
        /// documents the expected input and an invalid date is still stored as text.
        /// </summary>
        [Description("Abrechnungsdatum, Beispiel 05.03.2026"), Display(Name = nameof(Abrechnungsdatum), Order = 1), DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        [Required]
        public string? Abrechnungsdatum { get; set; }
        [Description("Abrechnungsnummer, Beispiel 17526303"), Display(Name = nameof(Abrechnungsnummer), Order = 2)]
        [Required]
        public string? Abrechnungsnummer { get; set; }
        [Description("Forderung"), Display(Name = nameof(Forderung), Order = 3), DisplayFormat(DataFormatString = "-XXXX,XX")]
        [Required]
        public decimal Forderung { get; set; }
        [Description("Ab- und Zusetzungen"), Display(Name = "Ab- und Zusetzungen", Order = 4), DisplayFormat(DataFormatString = "-XXXX,XX")]
        public decimal AbUndZusetzungen { get; set; }
        [Description("Verrechnungen"), Display(Name = nameof(Verrechnungen), Order = 5), DisplayFormat(DataFormatString = "-XXXX,XX")]
        public decimal Verrechnungen { get; set; }
        [Description("Gebühren inkl. MwSt."), Display(Name = "Gebühren inkl. MwSt.", Order = 6), DisplayFormat(DataFormatString = "-XXXX,XX")]
        public decimal GebuehrenInklMwSt { get; set; }
        [Description("Zahlungsbetrag (wird nicht verbucht)"), Display(Name = nameof(Zahlungsbetrag), Order = 7), DisplayFormat(DataFormatString = "-XXXX,XX")]
        public decimal Zahlungsbetrag { get; set; }
    }
}
