/*
 * Maps one row of a payment-provider transaction export. It holds time, payment method, currency,
 * amount, status, payment id and a description meant to carry the order number. It also holds
 * customer name, bank account and BIC, settlement currency and amount, settlement reference and
 * refunded amount. Display names are English while Descriptions are German. Every property is
 * Required, and every amount is kept as a string.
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
  public class MollieZahlung
  {
    /// <summary>
    /// Leaves every string null; the Required strings fail validation until filled, and Datum stays
    /// DateTime.MinValue.
    /// </summary>
    public MollieZahlung( ){ }
    
    #region Properties
    /// <summary>
    /// Minute precision, day first, for example 05.10.2023 14:30 parses with this pattern.
    /// </summary>
    [Description("Datum/ Uhrzeit")]
    [Display(Name = "Date", Order = 1)]
    [DisplayFormat(DataFormatString = "dd.MM.yyyy HH:mm")]
    [Required()]
    public DateTime Datum { get; set; } 
	[Description("Zahlmethode ")]
    [Display(Name = "Payment method", Order = 2)]
    [Required()]
    public string TransaktionTyp { get; set; }
	[Description("Währung")]
    [Display(Name = "Currency", Order = 3)]
    [Required()]
    public string Waehrung { get; set; }
	/// <summary>
	/// Kept as text; the pattern uses a point before the decimals, for example -1234.50, unlike the
	/// comma pattern of the other imports, so parsing needs a point-decimal culture.
	/// </summary>
	[Description("Betrag")]
    [Display(Name = "Amount", Order = 4)]
    [DisplayFormat(DataFormatString = "-XXXX.XX")]
    [Required()]
    public string Betrag { get; set; }
	[Description("Status")]
    [Display(Name = "Status", Order = 5)]
    [Required()]
    public string Status { get; set; }
	[Description("ID")]
    [Display(Name = "ID", Order = 6)]
    [Required()]
    public string ZahlID { get; set; }
	[Description("Beschreibung hier soll die Bestellnummer enthalten sein")]
    [Display(Name = "Description", Order = 7)]
    [Required()]
    public string Transaktionsreferenz { get; set; }
	[Description("Kundenname")]
    [Display(Name = "Consumer name", Order = 8)]
    [Required()]
    public string KundenName { get; set; }
	[Description("Kontonummer")]
    [Display(Name = "Consumer bank account", Order = 9)]
    [Required()]
    public string KundenKonto { get; set; }
	[Description("BIC")]
    [Display(Name = "Consumer BIC", Order = 10)]
    [Required()]
    public string KundenBIC { get; set; }
    [Description("Settlement currency")]
    [Display(Name = "Settlement currency", Order = 11)]
    [Required()]
    public string Kontowaehrung { get; set; }
	/// <summary>
	/// Labelled Settlement amount; same point-decimal string pattern as Betrag.
	/// </summary>
	[Description("Settlement amount")]
    [Display(Name = "Settlement amount", Order = 12)]
    [DisplayFormat(DataFormatString = "-XXXX.XX")]
    [Required()]
    public string XXX_12 { get; set; }
	/// <summary>
	/// The label, not the property name, says which column it holds: Settlement reference.
	/// </summary>
	[Description("Auszahlungsreferenz")]
    [Display(Name = "Settlement reference", Order = 13)]
    [Required()]
    public string Zahlungsmethode { get; set; }
	/// <summary>
	/// Also a string in the point-decimal pattern.
	/// </summary>
	[Description("Rückzahlungsbetrag")]
    [Display(Name = "Amount refunded", Order = 14)]
    [DisplayFormat(DataFormatString = "-XXXX.XX")]
    [Required()]
    public string Rueckzahlungsbetrag { get; set; }
    #endregion

  }
}
