/*
 * Describes one payment transaction row as a record that can be validated, with the timestamp as
 * DateTime, money as decimal and identifiers as strings. Required marks the members a validator
 * must find set. Display Order, not declaration position, fixes the column sequence, so
 * SellerOrderId (Order 2) comes before SellerReferenceId (Order 3) although it is declared later.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;

internal class AmazonPayment
{
    /// <summary>
    /// The pattern gives a four-digit year, month and day, a literal T, a 24-hour time, a space and
    /// the zzz offset, for example +01:00.
    /// </summary>
    [Description("Datum/Uhrzeit ISO8601")]
    [Display(Name = "TransactionPostedDate", Order = 1)]
    [DisplayFormat(DataFormatString = "yyyy-MM-ddTHH:mm:ss zzz")]
    [Required]
    public DateTime TransactionPostedDate { get; set; }

    /// <summary>
    /// Strings start as null despite their non-nullable type. A row whose SettlementId is never
    /// assigned therefore fails Required, which also rejects empty strings by default.
    /// </summary>
    [Description("Abrechnungs-ID")]
    [Display(Name = "SettlementId", Order = 17)]
    [Required]
    public string SettlementId { get; set; } = null!;

    [Description("Amazon Transaktions-ID")]
    [Display(Name = "AmazonTransactionId", Order = 19)]
    [Required]
    public string AmazonTransactionId { get; set; } = null!;

    [Description("Verkäufer-Referenz-ID")]
    [Display(Name = "SellerReferenceId", Order = 3)]
    public string SellerReferenceId { get; set; } = null!;

    [Description("Transaktionstyp")]
    [Display(Name = "TransactionType", Order = 4)]
    [Required]
    public string TransactionType { get; set; } = null!;

    [Description("Amazon Bestellreferenz-ID")]
    [Display(Name = "AmazonOrderReferenceId", Order = 18)]
    public string AmazonOrderReferenceId { get; set; } = null!;

    [Description("Verkäufer-Bestell-ID")]
    [Display(Name = "SellerOrderId", Order = 2)]
    public string SellerOrderId { get; set; } = null!;

    [Description("Shopname")]
    [Display(Name = "StoreName", Order = 13)]
    public string StoreName { get; set; } = null!;

    [Description("Währungscode ISO 4217")]
    [Display(Name = "CurrencyCode", Order = 5)]
    [Required]
    public string CurrencyCode { get; set; } = null!;

    [Description("Transaktionsbeschreibung")]
    [Display(Name = "TransactionDescription", Order = 6)]
    public string TransactionDescription { get; set; } = null!;

    /// <summary>
    /// A decimal can't be null, so Required is met even when the amount was never set and stays 0.
    /// </summary>
    [Description("Transaktionsbetrag")]
    [Display(Name = "TransactionAmount", Order = 8)]
    [Required]
    public decimal TransactionAmount { get; set; }

    [Description("Transaktionsprozentgebühr")]
    [Display(Name = "TransactionPercentageFee", Order = 10)]
    public decimal TransactionPercentageFee { get; set; }

    [Description("Transaktionsfestgebühr")]
    [Display(Name = "TransactionFixedFee", Order = 9)]
    public decimal TransactionFixedFee { get; set; }

    /// <summary>
    /// The total is stored as given; nothing here derives it from the fixed and percentage fees or
    /// from the net amount.
    /// </summary>
    [Description("Gesamtgebühr")]
    [Display(Name = "TotalTransactionFee", Order = 11)]
    [Required]
    public decimal TotalTransactionFee { get; set; }

    [Description("Netto-Transaktionsbetrag")]
    [Display(Name = "NetTransactionAmount", Order = 12)]
    [Required]
    public decimal NetTransactionAmount { get; set; }
}
