/*
 * Newtonsoft.Json maps two JSON shapes onto these plain data classes: a PayPal transaction report
 * and Billbee order-list and invoice responses. The PayPal classes form a tree. A report root
 * holds a list of Transaction_Details, and each entry carries transaction, payer and cart info,
 * with money held in small currency/value objects. Transaction_Amount is the one class with logic:
 * once deserialization finishes it derives a net amount as gross minus fee. The Billbee classes
 * wrap order records (Datum) or invoice data (Belege) in envelopes with error fields and, for
 * lists, paging.
 */
using Ralvitix.ModelsCS.Tools;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Ralvitix.ModelsCS.Tools.Billbee;
using static Ralvitix.ModelsCS.Tools.PaypalAPI;
using Microsoft.VisualBasic;

namespace Ralvitix.ModelsCS
{
    namespace Tools
    {
        /// <summary>
        /// Container for a token response; the outer class has no members of its own. A second
        /// class named AccessToken exists in Tools.Billbee, so code that imports both namespaces
        /// must qualify the name.
        /// </summary>
        public class AccessToken
        {
            public AccessToken() { }

            /// <summary>
            /// The property names are the snake_case JSON keys themselves, so no JsonProperty is
            /// needed. Renaming a property breaks its mapping, because Newtonsoft binds by name.
            /// </summary>
            public class TokenReturn
            {
                    public string scope { get; set; }
                    public string access_token { get; set; }
                    public string token_type { get; set; }
                    public string app_id { get; set; }
                    public int expires_in { get; set; }
                    public string nonce { get; set; }
             }
        }

        /// <summary>
        /// Only a grouping class. The using static directive at the top of the file lets its nested
        /// types be named without the PaypalAPI prefix.
        /// </summary>
        public class PaypalAPI
        {
            public PaypalAPI() { }
          
            /// <summary>
            /// Report root. JsonProperty maps each snake_case key to a German property name.
            /// </summary>
            public class PaypalJsonKonto
            {
                [JsonProperty("account_number")]
                public string Kontonummer { get; set; }

                [JsonProperty("start_date")]
                public DateTime DatumStart { get; set; }

                [JsonProperty("end_date")]
                public DateTime DatumEnde { get; set; }

                /// <summary>
                /// When the key is absent the list stays empty rather than null. An explicit JSON
                /// null still overwrites it with null.
                /// </summary>
                [JsonProperty("transaction_details")]
                public List<Transaction_Details> TransaktionsDetails { get; set; } = new List<Transaction_Details>();
            }

            /// <summary>
            /// Has the same mapped fields as PaypalJsonKonto, plus a self-typed list that can nest
            /// further lists.
            /// </summary>
            public class TransactionListe
            {
                [JsonProperty("account_number")]
                public string Kontonummer { get; set; }

                [JsonProperty("start_date")]
                public DateTime DatumStart { get; set; }

                [JsonProperty("end_date")]
                public DateTime DatumEnde { get; set; }

                /// <summary>
                /// This property has no JsonProperty and no initializer. It binds only to a key
                /// literally named PaypalTransaktionen and is null otherwise.
                /// </summary>
                public List<TransactionListe> PaypalTransaktionen { get; set; }

                [JsonProperty("transaction_details")]
                public List<Transaction_Details> TransaktionsDetails { get; set; } = new List<Transaction_Details>();
            }

            /// <summary>
            /// Any of the three parts is null when the JSON entry omits it, so readers must check
            /// each one before use.
            /// </summary>
            public class Transaction_Details
            {
                [JsonProperty("transaction_info")]
                public Transaction_Info TransaktionsInfo { get; set; }

                [JsonProperty("payer_info")]
                public Payer_Info PayerInfo { get; set; }

                [JsonProperty("cart_info")]
                public Cart_Info WarenkorbInfo { get; set; }
            }

        
            /// <summary>
            /// Core data of one transaction. The fee exists here as Gebuehrenbetrag, separate from
            /// the fee nested inside Transaktionshoehe.
            /// </summary>
            public class Transaction_Info
            {
                [JsonProperty("transaction_id")]
                public string Transaktionscode { get; set; }

                [JsonProperty("paypal_reference_id")]
                public string Zugehoeriger_Transaktionscode { get; set; }

                /// <summary>
                /// This is a non-nullable DateTime, so a missing key leaves DateTime.MinValue. A
                /// JSON null cannot be converted into it.
                /// </summary>
                [JsonProperty("transaction_initiation_date")]
                public DateTime Datum { get; set; }

                [JsonProperty("transaction_amount")]
                public Transaction_Amount Transaktionshoehe { get; set; }

                [JsonProperty("fee_amount")]
                public Fee_Amount Gebuehrenbetrag { get; set; }

                /// <summary>
                /// The balance type stores its value as a string, unlike the decimal amounts, so it
                /// must be parsed before any arithmetic.
                /// </summary>
                [JsonProperty("available_balance")]
                public Available_Balance VerfuegbaresGuthaben { get; set; }

                [JsonProperty("invoice_id")]
                public string Rechnungsnummer { get; set; }
            }

            /// <summary>
            /// Fee amount. Newtonsoft converts a numeric JSON string such as "0.59" into the
            /// decimal.
            /// </summary>
            public class Fee_Amount
            {
                [JsonProperty("currency_code")]
                public string Waehrung { get; set; }

                /// <summary>
                /// The sign is kept as received, and it feeds straight into Transaction_Amount's
                /// net calculation. For example, gross 10.00 with fee 0.59 gives net 9.41, while
                /// gross 10.00 with fee -0.59 gives net 10.59.
                /// </summary>
                [JsonProperty("value")]
                public decimal Entgelt { get; set; }
            }

            public class Transaction_Amount
            {
                /// <summary>
                /// Gebuehr is created here so that a fresh instance never has a null fee. Netto is
                /// therefore computed from all-zero defaults.
                /// </summary>
                public Transaction_Amount()
                {
                    this.Gebuehr = new Fee_Amount();
                    // At this point Brutto and Entgelt are both 0, so Netto is 0. The real value
                    // comes only from BerechneNetto after deserialization.
                    this.Netto = this.Brutto - this.Gebuehr.Entgelt;
                }

                [JsonProperty("currency_code")]
                public string Waehrung { get; set; }

                [JsonProperty("value")]
                public decimal Brutto { get; set; }

                /// <summary>
                /// Netto has no JsonProperty. It is written out as "Netto", and a JSON key of that
                /// name would be read in but then overwritten by BerechneNetto.
                /// </summary>
                public decimal Netto { get; set; }

                /// <summary>
                /// This maps a fee_amount key nested inside the transaction_amount object. When
                /// that key is absent, the constructor's zero fee stays in place, so Netto equals
                /// Brutto.
                /// </summary>
                [JsonProperty("fee_amount")]
                public Fee_Amount Gebuehr { get; set; }

                /// <summary>
                /// Newtonsoft calls methods marked with this attribute after it has set all
                /// properties. The net therefore sees the final Brutto and Gebuehr.
                /// </summary>
                [System.Runtime.Serialization.OnDeserialized]
                private void BerechneNetto(System.Runtime.Serialization.StreamingContext context)
                {
                    // An explicit JSON null for the fee counts as 0. For example, Brutto 25.00
                    // with fee 0.73 gives 24.27, and with a null fee gives 25.00. Later changes to
                    // Brutto do not update Netto.
                    this.Netto = this.Brutto - (this.Gebuehr?.Entgelt ?? 0);
                }
            }

            /// <summary>
            /// The amount is kept as text, so callers must parse it with a culture that reads a dot
            /// as the decimal separator.
            /// </summary>
            public class Ending_Balance
            {
                [JsonProperty("currency_code")]
                public string Waehrung { get; set; }

                [JsonProperty("value")]
                public string Betrag { get; set; }
            }

            /// <summary>
            /// The balance is text, just like Ending_Balance.Betrag.
            /// </summary>
            public class Available_Balance
            {
                [JsonProperty("currency_code")]
                public string Waehrung { get; set; }

                [JsonProperty("value")]
                public string Guthaben { get; set; }
            }

            /// <summary>
            /// Payer details. Either property is null when its key is missing.
            /// </summary>
            public class Payer_Info
            {
                [JsonProperty("email_address")]
                public string Absender_E_Mail_Adresse { get; set; }

                [JsonProperty("payer_name")]
                public Payer_Name VollstaendigerName { get; set; }
            }

            /// <summary>
            /// Only alternate_full_name is mapped. Other keys in the payer_name object are ignored,
            /// since Newtonsoft skips unknown members by default.
            /// </summary>
            public class Payer_Name
            {
                [JsonProperty("alternate_full_name")]
                public string Name { get; set; }
            }

            /// <summary>
            /// The array is null, not empty, when the cart has no item_details key.
            /// </summary>
            public class Cart_Info
            {
                [JsonProperty("item_details")]
                public Item_Details[] ArtikelDetails { get; set; }
            }

            /// <summary>
            /// One cart line. It carries its own invoice number, separate from
            /// Transaction_Info.Rechnungsnummer.
            /// </summary>
            public class Item_Details
            {
                [JsonProperty("item_unit_price")]
                public Item_Unit_Price Artikelpreis { get; set; }

                [JsonProperty("tax_amounts")]
                public Tax_Amounts[] Steuerbetraege { get; set; }

                [JsonProperty("total_item_amount")]
                public Total_Item_Amount GesamtArtikelpreis { get; set; }

                [JsonProperty("invoice_number")]
                public string Rechnungsnummer { get; set; }
            }

            /// <summary>
            /// Each tax_amounts array element is an object with a single tax_amount key, so this
            /// wrapper adds one level of nesting.
            /// </summary>
            public class Tax_Amounts
            {
                [JsonProperty("tax_amount")]
                public Tax_Amount Steuerbetrag { get; set; }
            }

            /// <summary>
            /// The tax value is a string here, unlike the decimal item prices next to it, so sums
            /// need parsing first.
            /// </summary>
            public class Tax_Amount
            {
                [JsonProperty("currency_code")]
                public string Waehrung { get; set; }

                [JsonProperty("value")]
                public string Umsatzsteuer { get; set; }
            }

            /// <summary>
            /// Unit price as a decimal. There is no quantity field in this shape to multiply it
            /// with.
            /// </summary>
            public class Item_Unit_Price
            {
                [JsonProperty("currency_code")]
                public string Waehrung { get; set; }

                [JsonProperty("value")]
                public decimal Betrag { get; set; }
            }

            /// <summary>
            /// Line total as a decimal, read from total_item_amount.
            /// </summary>
            public class Total_Item_Amount
            {
                [JsonProperty("currency_code")]
                public string Waehrung { get; set; }

                [JsonProperty("value")]
                public decimal Brutto { get; set; }
            }
        }
    }

    namespace Tools.Billbee
    {
        /// <summary>
        /// Billbee account identifier. The attribute names equal the property names, so mapping
        /// matches them directly.
        /// </summary>
        public class AccessToken
        {
            [Newtonsoft.Json.JsonProperty("Id")]
            public int Id { get; set; }

            [Newtonsoft.Json.JsonProperty("Name")]
            public string Name { get; set; }
        }

        /// <summary>
        /// Grouping class for the Billbee response types; it has no state of its own.
        /// </summary>
        public class BillbeeQuelle
        {
            public BillbeeQuelle() { }

            /// <summary>
            /// Envelope for paged list responses. ErrorCode is nullable here, so a JSON null is
            /// accepted.
            /// </summary>
            public class Rootobject
            {
                public Paging Paging { get; set; }
                public object ErrorMessage { get; set; }
                public long? ErrorCode { get; set; }
                public string ErrorDescription { get; set; }
                /// <summary>
                /// Data stays null when the response carries no Data key, for example alongside an
                /// error.
                /// </summary>
                public Datum[] Data { get; set; }
            }

            /// <summary>
            /// Envelope for an invoice response. Unlike Rootobject, ErrorCode is a non-nullable
            /// int, so a JSON null there cannot be converted.
            /// </summary>
            public class RootobjectBelege
            {
                public object ErrorMessage { get; set; }
                public int ErrorCode { get; set; }
                public string ErrorDescription { get; set; }
                public Belege Data { get; set; }
            }

            /// <summary>
            /// Invoice data. Totals are float, which holds only about seven significant digits, so
            /// large amounts can lose cents.
            /// </summary>
            public class Belege
            {
                public string OrderNumber { get; set; }
                public string InvoiceNumber { get; set; }
                /// <summary>
                /// Declared as object, so it receives whatever Newtonsoft builds for an untyped
                /// value: a primitive, or a JObject or JArray for structured data.
                /// </summary>
                public object PDFData { get; set; }
                public DateTime? InvoiceDate { get; set; }
                public float TotalGross { get; set; }
                public float TotalNet { get; set; }
                /// <summary>
                /// Newtonsoft matches names case-insensitively by default, so this binds to a key
                /// spelled in any case.
                /// </summary>
                public string PDFDOWNLOADURL { get; set; }
            }

            /// <summary>
            /// Paging data is carried exactly as received. Nothing here checks that Page stays
            /// within TotalPages.
            /// </summary>
            public class Paging
            {
                public long Page { get; set; }
                public long TotalPages { get; set; }
                public long TotalRows { get; set; }
                public long PageSize { get; set; }
            }

            /// <summary>
            /// One order record. Most value fields are nullable so that JSON nulls do not fail
            /// conversion. The bool fields are not nullable and default to false when absent.
            /// </summary>
            public class Datum
            {
                public float? RebateDifference { get; set; }
                public Shippingid[] ShippingIds { get; set; }
                public bool AcceptLossOfReturnRight { get; set; }
                public string Id { get; set; }
                public string OrderNumber { get; set; }
                public long? State { get; set; }
                public long? VatMode { get; set; }
                public DateTime? CreatedAt { get; set; }
                public DateTime? ShippedAt { get; set; }
                /// <summary>
                /// Fields typed object, such as this one, receive raw tokens, so callers must test
                /// the runtime type before use.
                /// </summary>
                public object ConfirmedAt { get; set; }
                public DateTime? PayedAt { get; set; }
                public string SellerComment { get; set; }
                public Comment[] Comments { get; set; }
                public string InvoiceNumberPrefix { get; set; }
                public object InvoiceNumberPostfix { get; set; }
                public string InvoiceNumber { get; set; }
                public DateTime? InvoiceDate { get; set; }
                public Invoiceaddress InvoiceAddress { get; set; }
                public Shippingaddress ShippingAddress { get; set; }
                public long? PaymentMethod { get; set; }
                public float? ShippingCost { get; set; }
                /// <summary>
                /// Order money fields are nullable floats, so a missing value reads as null rather
                /// than 0.
                /// </summary>
                public float? TotalCost { get; set; }
                public float? AdjustmentCost { get; set; }
                public object AdjustmentReason { get; set; }
                public Orderitem[] OrderItems { get; set; }
                public string Currency { get; set; }
                public Seller Seller { get; set; }
                public object Buyer { get; set; }
                public object UpdatedAt { get; set; }
                public float? TaxRate1 { get; set; }
                public float? TaxRate2 { get; set; }
                public long? BillBeeOrderId { get; set; }
                public object BillBeeParentOrderId { get; set; }
                public string VatId { get; set; }
                public string[] Tags { get; set; }
                public float? ShipWeightKg { get; set; }
                public object LanguageCode { get; set; }
                public float? PaidAmount { get; set; }
                public object ShippingProfileId { get; set; }
                public long? ShippingProviderId { get; set; }
                public long? ShippingProviderProductId { get; set; }
                public string ShippingProviderName { get; set; }
                public string ShippingProviderProductName { get; set; }
                public object ShippingProfileName { get; set; }
                public object PaymentInstruction { get; set; }
                public object IsCancelationFor { get; set; }
                public string PaymentTransactionId { get; set; }
                public string DistributionCenter { get; set; }
                public string DeliverySourceCountryCode { get; set; }
                public string CustomInvoiceNote { get; set; }
                public string CustomerNumber { get; set; }
                public string PaymentReference { get; set; }
                public object ShippingServices { get; set; }
                public Customer Customer { get; set; }
                public History[] History { get; set; }
                public Payment[] Payments { get; set; }
                public DateTime? LastModifiedAt { get; set; }
                public object ArchivedAt { get; set; }
                public object RestoredAt { get; set; }
                public long? ApiAccountId { get; set; }
                public string ApiAccountName { get; set; }
                public string MerchantVatId { get; set; }
                public string CustomerVatId { get; set; }
                public bool IsFromBillbeeApi { get; set; }
                public string WebUrl { get; set; }
            }

            /// <summary>
            /// Invoice address. Its shape matches Shippingaddress, but the two are distinct types
            /// and cannot be assigned to each other.
            /// </summary>
            public class Invoiceaddress
            {
                public long? BillbeeId { get; set; }
                public string FirstName { get; set; }
                public string LastName { get; set; }
                public string Company { get; set; }
                public object NameAddition { get; set; }
                public string Street { get; set; }
                public string HouseNumber { get; set; }
                public string Zip { get; set; }
                public string City { get; set; }
                public string CountryISO2 { get; set; }
                public string Country { get; set; }
                public string Line2 { get; set; }
                public string Email { get; set; }
                public string State { get; set; }
                public string Phone { get; set; }
            }

            /// <summary>
            /// Shipping address. Copying from InvoiceAddress must be done field by field.
            /// </summary>
            public class Shippingaddress
            {
                public long? BillbeeId { get; set; }
                public string FirstName { get; set; }
                public string LastName { get; set; }
                public string Company { get; set; }
                public object NameAddition { get; set; }
                public string Street { get; set; }
                public string HouseNumber { get; set; }
                public string Zip { get; set; }
                public string City { get; set; }
                public string CountryISO2 { get; set; }
                public string Country { get; set; }
                public string Line2 { get; set; }
                public string Email { get; set; }
                public string State { get; set; }
                public string Phone { get; set; }
            }

            public class Seller
            {
                public string Platform { get; set; }
                public string BillbeeShopName { get; set; }
                public string Id { get; set; }
                public object Nick { get; set; }
                public object FirstName { get; set; }
                public object LastName { get; set; }
                public string FullName { get; set; }
                public string Email { get; set; }
                /// <summary>
                /// Initialised to 0, so an absent key yields 0 while an explicit JSON null yields
                /// null.
                /// </summary>
                public long? BillbeeShopId { get; set; } = 0;
            }

            /// <summary>
            /// Customer record. Its contact details nest as typed objects for the defaults and as
            /// object for the rest.
            /// </summary>
            public class Customer
            {
                public long? Id { get; set; }
                public string Name { get; set; }
                public string Email { get; set; }
                public string Tel1 { get; set; }
                public object Tel2 { get; set; }
                public long? Number { get; set; }
                public long? PriceGroupId { get; set; }
                public long? LanguageId { get; set; }
                public Defaultmailaddress DefaultMailAddress { get; set; }
                public object DefaultCommercialMailAddress { get; set; }
                public object DefaultStatusUpdatesMailAddress { get; set; }
                public Defaultphone1 DefaultPhone1 { get; set; }
                public object DefaultPhone2 { get; set; }
                public object DefaultFax { get; set; }
                public string VatId { get; set; }
                public long? Type { get; set; }
                public Metadata[] MetaData { get; set; }
                public object ArchivedAt { get; set; }
                public DateTime? RestoredAt { get; set; }
            }

            /// <summary>
            /// The fields here match Defaultphone1 and Metadata, yet the three are separate types.
            /// </summary>
            public class Defaultmailaddress
            {
                public long? Id { get; set; }
                public long? TypeId { get; set; }
                public string TypeName { get; set; }
                public string SubType { get; set; }
                public string Value { get; set; }
            }

            /// <summary>
            /// Default phone entry, typed like Defaultmailaddress.
            /// </summary>
            public class Defaultphone1
            {
                public long? Id { get; set; }
                public long? TypeId { get; set; }
                public string TypeName { get; set; }
                public string SubType { get; set; }
                public string Value { get; set; }
            }

            /// <summary>
            /// One customer metadata entry. The array holding these is null when the key is
            /// missing.
            /// </summary>
            public class Metadata
            {
                public long? Id { get; set; }
                public long? TypeId { get; set; }
                public string TypeName { get; set; }
                public string SubType { get; set; }
                public string Value { get; set; }
            }

            /// <summary>
            /// Shipment entry. Provider and carrier codes are numeric, and their meanings are not
            /// defined here.
            /// </summary>
            public class Shippingid
            {
                public long? BillbeeId { get; set; }
                public string ShippingId { get; set; }
                public string Shipper { get; set; }
                public DateTime? Created { get; set; }
                public string TrackingUrl { get; set; }
                public long? ShippingProviderId { get; set; }
                public long? ShippingProviderProductId { get; set; }
                public long? ShippingCarrier { get; set; }
                public long? ShipmentType { get; set; }
            }

            /// <summary>
            /// FromCustomer defaults to false when the key is missing.
            /// </summary>
            public class Comment
            {
                public long? Id { get; set; }
                public bool FromCustomer { get; set; }
                public string Text { get; set; }
                public string Name { get; set; }
                public DateTime? Created { get; set; }
            }

            /// <summary>
            /// Order line. Here Attribute means BillbeeQuelle.Attribute, not System.Attribute,
            /// because the compiler finds nested type names before imported namespaces.
            /// </summary>
            public class Orderitem
            {
                public long? BillbeeId { get; set; }
                public string TransactionId { get; set; }
                public Product Product { get; set; }
                /// <summary>
                /// Quantity and prices are nullable floats, so line totals can be null and carry
                /// float rounding.
                /// </summary>
                public float? Quantity { get; set; }
                public float? TotalPrice { get; set; }
                public float? TaxAmount { get; set; }
                public long? TaxIndex { get; set; }
                public float? Discount { get; set; }
                public Attribute[] Attributes { get; set; }
                public bool GetPriceFromArticleIfAny { get; set; }
                public bool IsCoupon { get; set; }
                public object ShippingProfileId { get; set; }
                public bool DontAdjustStock { get; set; }
                public float? UnrebatedTotalPrice { get; set; }
                public object SerialNumber { get; set; }
                public string InvoiceSKU { get; set; }
            }

            /// <summary>
            /// Product data. Id and OldId are object, so numeric or string identifiers both bind
            /// without conversion errors.
            /// </summary>
            public class Product
            {
                public object OldId { get; set; }
                public object Id { get; set; }
                public string Title { get; set; }
                public long? Weight { get; set; }
                public string SKU { get; set; }
                public string SkuOrId { get; set; }
                public bool? IsDigital { get; set; }
                public object Images { get; set; }
                public string EAN { get; set; }
                public object PlatformData { get; set; }
                public string TARICCode { get; set; }
                public string CountryOfOrigin { get; set; }
                public long? BillbeeId { get; set; }
                /// <summary>
                /// Like Seller.BillbeeShopId, this starts at 0 and becomes null only on an explicit
                /// JSON null.
                /// </summary>
                public long? Type { get; set; } = 0;
            }

            /// <summary>
            /// A named attribute on an order line, with an optional price.
            /// </summary>
            public class Attribute
            {
                public string Id { get; set; }
                public string Name { get; set; }
                public string Value { get; set; }
                public float? Price { get; set; }
            }

            /// <summary>
            /// One order history event. EmployeeName is untyped and may hold any token.
            /// </summary>
            public class History
            {
                public DateTime? Created { get; set; }
                public string EventTypeName { get; set; }
                public string Text { get; set; }
                public object EmployeeName { get; set; }
                public long? TypeId { get; set; }
            }

            /// <summary>
            /// Payment entry. PayValue is a nullable float, and PaymentType is a numeric code whose
            /// meanings are not defined here.
            /// </summary>
            public class Payment
            {
                public long? BillbeeId { get; set; }
                public string TransactionId { get; set; }
                public DateTime? PayDate { get; set; }
                public long? PaymentType { get; set; }
                public string SourceTechnology { get; set; }
                public string SourceText { get; set; }
                public float? PayValue { get; set; }
                public string Purpose { get; set; }
                public string Name { get; set; }
            }        
        }        
    }
}
