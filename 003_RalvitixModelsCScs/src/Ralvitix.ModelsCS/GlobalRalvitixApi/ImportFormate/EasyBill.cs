/*
 * Models one document row from an invoicing import. It holds ids, document type and title, order
 * and due dates, payment term, net, gross and VAT amounts, currency, tax option, four country
 * fields, cash-discount terms and customer references. Each property carries a Display name with
 * an Order position, and all but SkontoInTagen also carry a Description. Required marks the fields
 * an import has to supply. Strings start empty, dates at DateTime.MinValue and the currency at
 * EUR.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Security.Policy;
using System.Runtime.CompilerServices;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
  public class EasyBill
  {
    public EasyBill( ){ }
    
		#region Properties
		
		/// <summary>
		/// RequiredAttribute treats empty strings as missing by default, so a freshly built
		/// instance fails validation until Id and the other Required strings are filled.
		/// </summary>
		[Display(Name = "Id des Auftrages", Order = 1)]
		[Description("Id des Auftrages")]
		[Required()]
		public string Id { get; set; } = string.Empty;
		[Display(Name = "Dokument-Nummer", Order = 2)]
		[Description("Dokument-Nummer")]
		[Required()]
		public string DokumentNummer { get; set; } = string.Empty;
		[Display(Name = "Dokument-Typ", Order = 3)]
		[Description("Dokument-Typ")]
		public string DokumentTyp { get; set; } = string.Empty;
		[Display(Name = "Titel des Auftrages", Order = 4)]
		[Description("Titel des Auftrages")]
		public string Titel { get; set; } = string.Empty;
        /// <summary>
        /// Day-first format: day, then month, then four-digit year; DateTime.MinValue stands for a
        /// value that was not set.
        /// </summary>
        [Description("Auftragsdatum, Beispiel 05.10.2023")]
        [Display(Name = "Auftragsdatum", Order = 5)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        [Required()]
        public DateTime Datum { get; set; } = DateTime.MinValue;
        [Description("Faelligkeitsdatum, Beispiel 05.10.2023")]
        [Display(Name = "Fälligkeitsdatum", Order = 6)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        public DateTime Faelligkeitsdatum { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Stored independently of Faelligkeitsdatum; nothing here derives one from the other.
        /// </summary>
        [Display(Name = "Fälligkeit in Tagen", Order = 7)]
		[Description("Faelligkeit in Tagen")]
		public int FaelligkeitInTagen {
			get;
			set;
		}
		[Display(Name = "Netto-Betrag", Order = 8)]
		[Description("Netto-Betrag")]
		public decimal NettoBetrag {
			get;
			set;
		}
		/// <summary>
		/// A non-nullable decimal, so Required cannot reject it; an absent amount stays 0.
		/// </summary>
		[Display(Name = "Brutto Betrag", Order = 9)]
		[Description("Brutto Betrag")]
		[Required()]
		public decimal BruttoBetrag {
			get;
			set;
		}
		[Display(Name = "Betrag Umsatz-Steuer", Order = 10)]
		[Description("Betrag Umsatz-Steuer")]
		[Required()]
		public decimal UmsatzSteuerBetrag {
			get;
			set;
		}
		/// <summary>
		/// The only property that starts with a non-empty value.
		/// </summary>
		[Display(Name = "Währung", Order = 11)]
		[Description("Waehrung")]
		public string Waehrung { get; set; } = "EUR";
		[Display(Name = "Steuer-Option", Order = 12)]
		[Description("Steuer-Option")]
		public string SteuerOption { get; set; } = string.Empty;
		/// <summary>
		/// All four country fields are Required; the descriptions show two-letter codes, but no
		/// length or format check is applied in this class.
		/// </summary>
		[Display(Name = "Rechnungs-Land", Order = 13)]
		[Description("Rechnungs-Land, Beispiel DE")]
		[Required()]
		public string Rechnungsland { get; set; } = string.Empty;
		[Display(Name = "Land des Versand-Zieles", Order = 14)]
		[Description("Land des Versand-Zieles, Beispiel IT")]
		[Required()]
		public string VersandzielLand { get; set; } = string.Empty;
		[Display(Name = "Steuer-Land", Order = 15)]
		[Description("Steuer-Land")]
		[Required()]
		public string Steuerland { get; set; } = string.Empty;
		[Display(Name = "Versand-Land", Order = 16)]
		[Description("Versand-Land")]
		[Required()]
		public string Versandland { get; set; } = string.Empty;
		/// <summary>
		/// The discount percentage, days and amount are stored independently; SkontoBetrag is not
		/// computed from SkontoInProzent here.
		/// </summary>
		[Display(Name = "Skonto in Prozent", Order = 17)]
		[Description("Skonto in Prozent")]
		public decimal SkontoInProzent {
			get;
			set;
		}
		/// <summary>
		/// The only property without a Description attribute.
		/// </summary>
		[Display(Name = "Skonto in Tagen", Order = 18)]
		public int SkontoInTagen {
			get;
			set;
		}
		[Display(Name = "Skonto-Betrag", Order = 19)]
		[Description("Skonto-Betrag")]
		public decimal SkontoBetrag {
			get;
			set;
		}
		[Display(Name = "Bestell-Nummer", Order = 20)]
		[Description("Bestell-Nummer")]
		public string BestellNummer { get; set; } = string.Empty;
		[Display(Name = "Externe Id", Order = 21)]
		[Description("Externe Id")]
		public string ExterneId { get; set; } = string.Empty;
		[Display(Name = "Umsatzsteuer-Id des Kunden", Order = 22)]
		[Description("Umsatzsteuer-Id des Kunden")]
		public string KundeUmsatzSteuerId { get; set; } = string.Empty;
		#endregion
		
	}
}
