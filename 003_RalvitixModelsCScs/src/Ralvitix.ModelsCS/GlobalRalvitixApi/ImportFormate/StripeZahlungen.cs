/*
 * Holds one payout record read from JSON, with each property bound to a snake_case key through its
 * JsonProperty attribute. Data annotations give the validation rules and the display order and
 * labels. Property initializers supply defaults, so keys missing from the JSON keep those values.
 * Amounts are decimals. Dates are kept as the text they arrive in.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>
    ///  Die Payouts-Objekte stellen Auszahlungen dar, die aus freigegebenen verfügbaren Kundenzahlungen vorgenommen werden.
    ///  Sie werden von Banken-Clearinghäusern als Umsetzungen von Einzahlungen in ein Bank- oder anderes Kundenzahlungskonto 
    ///  übertragen. Um eine Übersicht über alle Kundenzahlungen zu erhalten, steht eine Liste der zurückgelegten Auszahlungsobjekte zur Verfügung.
    /// </summary>
    public class StripeZahlungen
    {
        /// <summary>
        /// Property initializers run when this constructor runs, so Newtonsoft can build an
        /// instance here and then overwrite only the keys present in the JSON.
        /// </summary>
        public StripeZahlungen()
        {
        }

        /// <summary>
        /// The default is an empty string, and Required rejects empty strings by default, so a
        /// record with no id fails validation.
        /// </summary>
        [Description("")]
        [Display(Name = "Id", Order = 1)]
        [Required]
        [JsonProperty("id")]
        public string Id { get; set; } = "";

        /// <summary>
        /// Starts as "payout"; any "object" value in the JSON replaces it.
        /// </summary>
        [Description("")]
        [Display(Name = "Object", Order = 2)]
        [Required]
        [JsonProperty("object")]
        public string Object { get; set; } = "payout";

        /// <summary>
        /// Decimal keeps the amount exact. Required on a non-nullable value type always passes,
        /// because the value can never be null, so a missing amount stays 0 without an error.
        /// </summary>
        [Description("")]
        [Display(Name = "Amount", Order = 3)]
        [Required]
        [JsonProperty("amount")]
        public decimal Betrag { get; set; }

        /// <summary>
        /// The date is stored as text, and no date parsing happens here. A caller must convert it
        /// before comparing or sorting.
        /// </summary>
        [Description("")]
        [Display(Name = "ArrivalDate", Order = 4)]
        [Required]
        [JsonProperty("arrival_date")]
        public string EingangsDatum { get; set; } = string.Empty;

        /// <summary>
        /// Like the other non-nullable members, Required cannot fail here; a missing key leaves
        /// false.
        /// </summary>
        [Description("")]
        [Display(Name = "Automatic", Order = 5)]
        [Required]
        [JsonProperty("automatic")]
        public bool Automatik { get; set; }

        [Description("")]
        [Display(Name = "Amount", Order = 6)]
        [Required]
        [JsonProperty("balance_transaction")]
        public string BalanceTransaction { get; set; } = string.Empty;

        /// <summary>
        /// Also kept as unparsed text; the empty default fails Required.
        /// </summary>
        [Description("")]
        [Display(Name = "Created", Order = 7)]
        [Required]
        [JsonProperty("created")]
        public string ErstellDatum { get; set; } = string.Empty;

        /// <summary>
        /// Together with Required, MinLength and MaxLength accept only exactly three characters:
        /// "eur" passes, while "" or "euro" fails.
        /// </summary>
        [Description("Waehrung")]
        [Display(Name = "Currency", Order = 8)]
        [DisplayFormat(DataFormatString = "usd")]
        [Required]
        [MinLength(3)]
        [MaxLength(3)]
        [JsonProperty("currency")]
        public string Waehrung { get; set; } = string.Empty;

        /// <summary>
        /// With no initializer or Required, this stays null when the key is absent and still
        /// validates.
        /// </summary>
        [Description("Beschreibung")]
        [Display(Name = "Description", Order = 9)]
        [JsonProperty("description")]
        public string Beschreibung { get; set; }

        // Gebuehr vor Richtung: der Konverter StripeZahlungen liest die Gebuehr aus Spalte 9
        [Description("")]
        [Display(Name = "Fee", Order = 10)]
        [Required]
        [JsonProperty("fee")]
        public decimal Gebuehr { get; set; }

        /// <summary>
        /// The empty default fails Required, so validation passes only when a destination is
        /// supplied.
        /// </summary>
        [Description("")]
        [Display(Name = "Destination", Order = 10)]
        [JsonProperty("destination")]
        [Required]
        public string Richtung { get; set; } = string.Empty;

        /// <summary>
        /// This and the next two failure fields are optional and stay null unless the JSON sets
        /// them.
        /// </summary>
        [Description("")]
        [Display(Name = "failure balance transaction", Order =11)]
        [JsonProperty("failure_balance_transaction")]
        public string FailureBalanceTransaction { get; set; }

        [Description("")]
        [Display(Name = "failure code", Order = 12)]
        [JsonProperty("failure_code")]
        public string FailureCode { get; set; } 

        [Description("")]
        [Display(Name = "failure message", Order = 13)]
        [JsonProperty("failure_message")]
        public string FailureMessage { get; set; }

        [Description("")]
        [Display(Name = "livemode", Order = 14)]
        [JsonProperty("livemode")]
        public bool LiveMode { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft stores a nested JSON object untyped, as a JObject, and
        /// the caller must cast it before use.
        /// </summary>
        [Description("")]
        [Display(Name = "metadata", Order = 15)]
        [JsonProperty("metadata")]
        public object metadata { get; set; }

        /// <summary>
        /// These string defaults stand in until the JSON supplies its own values.
        /// </summary>
        [Description("")]
        [Display(Name = "Method", Order = 16)]
        [JsonProperty("method")]
        public string Methode { get; set; } = "standard";

        [Description("")]
        [Display(Name = "Original Payout", Order = 17)]
        [JsonProperty("original_payout")]
        public string OriginalPayout { get; set; }

        [Description("")]
        [Display(Name = "Reconciliation Status", Order = 17)]
        [JsonProperty("reconciliation_status")]
        public string ReconciliationStatus { get; set; } = "not_applicable";

        [Description("")]
        [Display(Name = "Reversed by", Order = 18)]
        [JsonProperty("reversed_by")]
        public string ReversedBy { get; set; }

        [Description("")]
        [Display(Name = "Source Type", Order = 19)]
        [JsonProperty("source_type")]
        public string SourceType { get; set; } = "card";

        [Description("")]
        [Display(Name = "Statement Descriptor", Order = 20)]
        [JsonProperty("statement_descriptor")]
        public string StatementDescriptor { get; set; }

        /// <summary>
        /// Starts as "pending"; a value from the JSON replaces it.
        /// </summary>
        [Description("")]
        [Display(Name = "status", Order = 21)]
        [JsonProperty("status")]
        public string Status { get; set; } = "pending";

        [Description("")]
        [Display(Name = "Type", Order = 21)]
        [JsonProperty("type")]
        public string Typ { get; set; } = "bank_account";

        [Description("")]
        [Display(Name = "SellerMessage", Order = 21)]
        [JsonProperty("seller_message")]
        public string Verkaufermitteilung { get; set; } = string.Empty;

        /// <summary>
        /// Not Required, so the empty default passes validation when no order number arrives.
        /// </summary>
        [Description("")]
        [Display(Name = "OrderNumber", Order = 21)]
        [JsonProperty("oder´_number")]
        public string OrderNumber { get; set; } = string.Empty;
    }
}
