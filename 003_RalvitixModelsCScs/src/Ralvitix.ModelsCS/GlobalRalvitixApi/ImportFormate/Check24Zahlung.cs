/*
 * Describes one row of a marketplace payment import as a plain property bag with no logic. It
 * holds the order and shipping dates, the marketplace and shop order numbers, the item count and
 * the buyer name. It also holds gross and net amounts for turnover, marketplace fee, payment fee
 * and corrections, plus a correction text, partner number, product name, tax rate and customs
 * tariff number. Each property carries a Description and a Display name with an Order position.
 * Dates and amounts also carry a DisplayFormat pattern.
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
  public class Check24Zahlung
  {
    /// <summary>
    /// Leaves every property at its type default: strings null, DateTime values at
    /// DateTime.MinValue, decimals and the int at 0.
    /// </summary>
    public Check24Zahlung( ){ }
    
  #region Properties
		[Description("Shop/Plattform")]
		[Display(Name = "Shop", Order = 1)]
    public string Shop { get; set; }
    /// <summary>
    /// The type is a non-nullable DateTime, so it is never null and Required cannot reject it; an
    /// unset value stays DateTime.MinValue.
    /// </summary>
    [Description("Datum der Bestellung")]
    [Display(Name = "Datum (Bestellung)", Order = 2)]
    [DisplayFormat(DataFormatString = "yyyy-MM-dd HH:mm:ss")]
    [Required()]
    public DateTime DatumBestellung { get; set; }
    /// <summary>
    /// Not required; when left unset it holds DateTime.MinValue rather than null, since the type is
    /// not nullable.
    /// </summary>
    [Description("Datum des Versandes")]
    [Display(Name = "Datum (Versand)", Order = 3)]
    [DisplayFormat(DataFormatString = "yyyy-MM-dd HH:mm:ss")]
    public DateTime DatumVersand { get; set; }
    /// <summary>
    /// As a string, RequiredAttribute with default settings rejects null, empty and whitespace-only
    /// values here.
    /// </summary>
    [Description("Bestell-Nummer (Markt-Platz)")]
    [Display(Name = "Bestell-Nr. (Marktplatz)", Order = 4)]
    [Required()]
    public string BestellNummerMarktplatz { get; set; }
    [Description("Bestell-Nummer (Shop)")]
    [Display(Name = "Bestell-Nr. (Shop)", Order = 5)]
    public string BestellNummerShop { get; set; }
    /// <summary>
    /// Defaults to 0 when no count is set.
    /// </summary>
    [Description("Anzahl der Artikel")]
    [Display(Name = "Artikelanzahl", Order = 6)]
    public int ArtikelAnzahl { get; set; }
    [Description("Vor- und Nachname des Bestellers")]
    [Display(Name = "Vor-und Nachname", Order = 7)]
    public string VorNachNameBesteller { get; set; }
    /// <summary>
    /// The pattern describes German-style amounts: an optional leading minus, dots grouping
    /// thousands and a comma before two decimals, for example -1.234,56. Being a decimal, the value
    /// is 0 rather than null when absent.
    /// </summary>
    [Description("Marktplatzumsatz in Euro (Brutto)")]
    [Display(Name = "Marktplatzumsatz in Euro (Brutto)", Order = 8)]
    [DisplayFormat(DataFormatString = "-XX.XXX,XX")]
    [Required()]
    public decimal UmsatzBrutto { get; set; }
    [Description("Marktplatzumsatz in Euro (Netto)")]
    [Display(Name = "Marktplatzumsatz in Euro (Netto)", Order = 9)]
    [DisplayFormat(DataFormatString = "-XX.XXX,XX")]
    public decimal UmsatzNetto { get; set; }
    /// <summary>
    /// Same amount pattern as the turnover fields; the net counterpart below is not Required.
    /// </summary>
    [Description("Marktplatzgebühr in Euro (Brutto)")]
    [Display(Name = "Marktplatzgebühr in Euro (Brutto)", Order = 10)]
    [DisplayFormat(DataFormatString = "-XX.XXX,XX")]
    [Required()]
    public decimal MarktGebuehrBrutto { get; set; }
    [Description("Marktplatzgebühr in Euro (Netto)")]
    [Display(Name = "Marktplatzgebühr in Euro (Netto)", Order = 11)]
    [DisplayFormat(DataFormatString = "-XX.XXX,XX")]
    public decimal MarktGebuehrNetto { get; set; }
    /// <summary>
    /// The type is a non-nullable decimal, so it holds 0 rather than null when absent.
    /// </summary>
    [Description("Zahlungsgebühr in Euro (Brutto)")]
    [Display(Name = "Zahlungsgebühr in Euro (Brutto)", Order = 12)]
    [DisplayFormat(NullDisplayText = "0", DataFormatString = "-XX.XXX,XX")]
    [Required()]
    public decimal ZahlungsGebuehrBrutto { get; set; }
    [Description("Zahlungsgebühr in Euro (Netto)")]
    [Display(Name = "Zahlungsgebühr in Euro (Netto)", Order = 13)]
    [DisplayFormat(NullDisplayText = "0", DataFormatString = "-XX.XXX,XX")]
    public decimal ZahlungsGebuehrNetto { get; set; }
    [Description("Korrekturbuchungen in Euro (Brutto)")]
    [Display(Name = "Korrekturbuchungen in Euro (Brutto)", Order = 14)]
    [DisplayFormat(NullDisplayText = "0", DataFormatString = "-XX.XXX,XX")]
    [Required()]
    public decimal KorrekturBuchungBrutto { get; set; }
		/// <summary>
		/// Carries the same Order, 14, as KorrekturBuchungBrutto; the properties after it continue
		/// from 15.
		/// </summary>
		[Description("Korrekturbuchungen in Euro (Netto)")]
		[Display(Name = "Korrekturbuchungen in Euro (Netto)", Order = 14)]
		[DisplayFormat(NullDisplayText = "0", DataFormatString = "-XX.XXX,XX")]
		public decimal KorrekturBuchungNetto { get; set; }

		[Description("Korrekturtext")]
    [Display(Name = "Korrekturtext", Order = 15)]
    public string KorrekturText { get; set; }
    [Description("Partner-Nummer")]
    [Display(Name = "Partnernummer", Order = 16)]
    public string PartnerNummer { get; set; }
    [Description("Produkt-Name")]
    [Display(Name = "Produktname", Order = 17)]
    public string ProduktName { get; set; }
    /// <summary>
    /// Required and formatted with the same comma-decimal amount pattern as the money fields.
    /// </summary>
    [Description("Steuersatz")]
    [Display(Name = "Steuersatz", Order = 18)]
    [DisplayFormat(DataFormatString = "-XX.XXX,XX")]
    [Required()]
    public decimal Steuersatz { get; set; }
    /// <summary>
    /// A string without an initializer, so it is null until set; NullDisplayText then shows the
    /// literal text null.
    /// </summary>
    [Description("Zolltarif-Nummer")]
    [Display(Name = "Zolltarifnummer", Order = 19)]
    [DisplayFormat(NullDisplayText = "null")]
    public string ZolltarifNummer { get; set; }
  #endregion

  }
}
