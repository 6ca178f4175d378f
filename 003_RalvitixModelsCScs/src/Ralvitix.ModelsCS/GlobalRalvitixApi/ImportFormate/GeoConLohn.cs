/*
 * Holds one record of an import format as a plain property set with no logic of its own. Its
 * attributes give each field a label and a Display Order from 1 to 13, so reflection-based code
 * can arrange the fields in a fixed sequence.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class GeoConLohn
    {
        /// <summary>
        /// Leaves every property at its default: 0 for numbers, null for strings, DateTime.MinValue
        /// for the date.
        /// </summary>
        public GeoConLohn()
        {
        }

        [Description("Firmennummer")]
        [Display(Name = "Firmennummer", Order = 1)]
        [Required]
        public int Firmennummer { get; set; }

        [Description("Personalnummer")]
        [Display(Name = "Personalnummer", Order = 2)]
        [Required]
        public int Personalnummer { get; set; }

        [Description("Lohnart")]
        [Display(Name = "Lohnart", Order = 3)]
        [Required]
        public int Lohnart { get; set; }

        [Description("Kostenstelle")]
        [Display(Name = "Kostenstelle", Order = 4)]
        public long Kostenstelle { get; set; }

        /// <summary>
        /// The leer properties hold Order positions 5, 6, 8, 9 and 13 and stay null unless set.
        /// </summary>
        [Description("leer1")]
        [Display(Name = "leer1", Order = 5)]
        public string leer1 { get; set; }

        [Description("leer2")]
        [Display(Name = "leer2", Order = 6)]
        public string leer2 { get; set; }

        /// <summary>
        /// Formatting with dd.MM.yyyy drops any time of day.
        /// </summary>
        [Description("Abrechnungszeitraum")]
        [Display(Name = "Abrechnungszeitraum", Order = 7)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        [Required]
        public DateTime Abrechnungszeitraum { get; set; }

        [Description("leer3")]
        [Display(Name = "leer3", Order = 8)]
        public string leer3 { get; set; }

        [Description("leer4")]
        [Display(Name = "leer4", Order = 9)]
        public string leer4 { get; set; }

        [Description("Anzahl Tage")]
        [Display(Name = "AnzahlTage", Order = 10)]
        public int AnzahlTage { get; set; }

        [Description("Anzahl Stunden")]
        [Display(Name = "AnzahlStunden", Order = 11)]
        public decimal AnzahlStunden { get; set; }

        /// <summary>
        /// Required on a non-nullable decimal is met even when unset, since the default 0 is never
        /// null.
        /// </summary>
        [Description("Betrag")]
        [Display(Name = "Betrag", Order = 12)]
        [DisplayFormat(DataFormatString = "-XXXXX.XX")]
        [Required]
        public decimal Betrag { get; set; }

        [Description("leer5")]
        [Display(Name = "leer5", Order = 13)]
        public string leer5 { get; set; }
    }
}
