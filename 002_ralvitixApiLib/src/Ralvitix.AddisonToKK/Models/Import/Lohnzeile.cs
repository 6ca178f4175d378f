using System;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.AddisonToKK.Models.Import
{
    /// <summary>
    /// One payroll record with the fixed record type "L". Each Display attribute gives the field's
    /// column name, and its Order gives the position, running 1 to 13 without gaps.
    /// </summary>
    public class Lohnzeile : ILohnImport
    {
        /// <summary>
        /// Fixer, nicht änderbarer Wert.
        /// </summary>
        [Display(Name = "SATZART", Order = 1), MaxLength(1), Required]
        public string Satzart { get; } = "L";

        /// <summary>
        /// Bis zu sechs Ziffern langer Nummernwert einer KK-Firma.
        /// </summary>
        [Display(Name = "FIRMENNUMMER", Order = 2), Required, MinLength(5), MaxLength(6)]
        public long Firmennummer { get; set; } = 0;

        /// <summary>
        /// Ziffernfolge.
        /// </summary>
        [Display(Name = "PERSONALNUMMER", Order = 3), MinLength(1), Required]
        public uint Personalnummer { get; set; } = 0;

        /// <summary>
        /// Ziffernfolge.
        /// </summary>
        [Display(Name = "LOHNART", Order = 4), MinLength(4), MaxLength(6), Required]
        public uint Lohnart { get; set; } = 0;

        /// <summary>
        /// Bis zu sechs Ziffern langer Nummernwert einer KK-Firna.
        /// </summary>
        [Display(Name = "KOSTENSTELLE", Order = 5)]
        public uint Kostenstelle { get; set; } = 0;

        /// <summary>
        /// Bis zu sechs Ziffern langer Nummernwert einer KK-Firna.
        /// </summary>
        [Display(Name = "KOSTENTRAEGER", Order = 6)]
        public uint Kostentraeger { get; set; } = 0;

        /// <summary>
        /// Defaults to DateTime.MinValue, so MinValue here means no billing day was set.
        /// </summary>
        [Display(Name = "ABRECHNUNGSTAG", Order = 7)]
        public DateTime Abrechnungstag { get; set; } = DateTime.MinValue;

        /// <summary>
        /// The only date marked Required. It also starts at DateTime.MinValue until assigned.
        /// </summary>
        [Display(Name = "ABRECHNUNGSZEITRAUM", Order = 8), Required]
        public DateTime Abrechnungszeitraum { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Fields at Order 9 to 13 default to 0, so an unset value cannot be told apart from an
        /// explicit zero.
        /// </summary>
        [Display(Name = "LOHNSATZ", Order = 9)]
        public decimal Lohnsatz { get; set; } = 0;

        [Display(Name = "PROZENTSATZ", Order = 10)]
        public double Prozentsatz { get; set; } = 0;

        [Display(Name = "ANZAHLTAGE", Order = 11)]
        public double AnzahlTage { get; set; } = 0;

        [Display(Name = "ANZAHLSTUNDEN", Order = 12)]
        public double AnzahlStunden { get; set; } = 0;

        [Display(Name = "BETRAG", Order = 13)]
        public double Betrag { get; set; } = 0;
    }
}
