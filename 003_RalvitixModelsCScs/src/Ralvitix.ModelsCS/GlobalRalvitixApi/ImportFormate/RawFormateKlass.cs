/*
 * Defines plain data classes for imported records: payments, order assignments, an order export
 * made of nested parts, and rows of a payment settlement report. None of the classes contains
 * logic. Each is a property bag whose attributes guide other code. Newtonsoft.Json reads and
 * writes the JsonProperty names where they are present, and falls back to the C# property names
 * where they are not. The DataAnnotations Description, Display and Required attributes carry
 * labels, ordering and validation rules that are only read by code inspecting them through
 * reflection.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    //-- Payments --//
    public class Zahlung
    {
        /// <summary>
        /// The parameterless constructor leaves every property at its default: strings null, ints
        /// and decimals 0, and both dates DateTime.MinValue. The class has no JsonProperty
        /// attributes, so JSON keys bind to the German property names, while the English names such
        /// as "amount" or "mopId" exist only in the Display metadata. Display Order numbers the 22
        /// properties 1 to 22 in declaration order. By default, [Required] rejects null and empty
        /// strings. On the int, decimal and DateTime properties it is always met, because a value
        /// type is never null.
        /// </summary>
        public Zahlung()
        {

        }

        /// <summary>
        /// Unique id of the payment
        /// </summary>
        /// <example>11211</example>
        [Description("Id")]
        [Display(Name = "id", Order = 1)]
        [Required]
        public int Id { get; set; }
        /// <summary>
        /// Amount of the payment
        /// </summary>
        /// <example>49,99</example>
        [Description("Betrag")]
        [Display(Name = "amount", Order = 2)]
        [Required]
        public decimal Betrag { get; set; }
        /// <summary>
        /// Currency of the payment
        /// </summary>
        /// <example>EUR</example>
        [Description("Waehrung")]
        [Display(Name = "currency", Order = 3)]
        [Required]
        public string Waehrung { get; set; }
        /// <summary>
        /// Exchange ratio of the payment
        /// </summary>
        /// <example>1</example>
        [Description("Wechselkurs")]
        [Display(Name = "exchangeRatio", Order = 4)]
        [Required]
        public decimal Wechselkurs { get; set; }
        /// <summary>
        /// Received date of the payment
        /// </summary>
        /// <example>2018-02-01T11:12:00</example>
        [Description("EingangsDatum")]
        [Display(Name = "receivedAt", Order = 5)]
        [Required]
        public System.DateTime EingangsDatum { get; set; }
        /// <summary>
        /// Imported date of the payment
        /// </summary>
        /// <example>2018-02-03T12:40:41</example>
        [Description("ImportDatum")]
        [Display(Name = "importedAt", Order = 6)]
        [Required]
        public System.DateTime ImportDatum { get; set; }
        /// <summary>
        /// MethodOfPaymentId of the payment
        /// </summary>
        /// <example>24</example>
        [Description("ZahlungsArtId")]
        [Display(Name = "mopId", Order = 7)]
        [Required]
        public int ZahlungsArtId { get; set; }
        /// <summary>
        /// parentId of the payment
        /// </summary>
        /// <example>null</example>
        [Description("ElternId")]
        [Display(Name = "parentId", Order = 8)]
        [Required]
        public string ElternId { get; set; }
        /// <summary>
        /// Debit or credit of the payment
        /// </summary>
        /// <example>credit</example>
        [Description("SollHaben")]
        [Display(Name = "type", Order = 9)]
        [Required]
        public string SollHaben { get; set; }
        /// <summary>
        /// Status of the payment
        /// </summary>
        /// <example>1</example>
        [Description("ZahlungsStatus")]
        [Display(Name = "status", Order = 10)]
        [Required]
        public string ZahlungsStatus { get; set; }
        /// <summary>
        /// Transaction status of the payment
        /// </summary>
        /// <example>booking</example>
        [Description("TransaktionsStatus")]
        [Display(Name = "transactionType", Order = 11)]
        [Required]
        public string TransaktionsStatus { get; set; }
        /// <summary>
        /// TransactionId of the payment
        /// </summary>
        /// <example>55555</example>
        [Description("TransaktionsId")]
        [Display(Name = "transactionId", Order = 12)]
        [Required]
        public string TransaktionsId { get; set; }
        /// <summary>
        /// ReferenceId of the payment
        /// </summary>
        /// <example>239</example>
        [Description("ReferenzId")]
        [Display(Name = "referenceId", Order = 13)]
        [Required]
        public string ReferenzId { get; set; }
        /// <summary>
        /// Usage of the payment
        /// </summary>
        /// <example>Bestellungsnr. 239, Max Mustermann</example>
        [Description("Verwendungszweck")]
        [Display(Name = "usage", Order = 14)]
        [Required]
        public string Verwendungszweck { get; set; }
        /// <summary>
        /// TransactionCode of the payment
        /// </summary>
        /// <example>null | 033</example>
        [Description("TransaktionsCode")]
        [Display(Name = "transactionCode", Order = 15)]
        [Required]
        public string TransaktionsCode { get; set; }
        /// <summary>
        /// refundId of the payment
        /// </summary>
        /// <example>null</example>
        [Description("RueckerstattungsId")]
        [Display(Name = "refundId", Order = 16)]
        [Required]
        public string RueckerstattungsId { get; set; }
        /// <summary>
        /// creditAmountId of the payment
        /// </summary>
        /// <example>null</example>
        [Description("GutschriftsId")]
        [Display(Name = "creditAmountId", Order = 17)]
        [Required]
        public string GutschriftsId { get; set; }
        /// <summary>
        /// orderReference of the payment
        /// </summary>
        /// <example>null</example>
        [Description("AuftragsReferenz")]
        [Display(Name = "orderReference", Order = 18)]
        [Required]
        public string AuftragsReferenz { get; set; }
        /// <summary>
        /// paymentText of the payment
        /// </summary>
        /// <example>null</example>
        [Description("ZahlungsText")]
        [Display(Name = "paymentText", Order = 19)]
        [Required]
        public string ZahlungsText { get; set; }
        /// <summary>
        /// Other method of payment
        /// </summary>
        /// <example>PayPal Transfer</example>
        [Description("ExternerTransaktionsTyp")]
        [Display(Name = "externTransactionTyp", Order = 20)]
        [Required]
        public string ExternerTransaktionsTyp { get; set; }
        /// <summary>
        /// externTransactionStatus of the payment
        /// </summary>
        /// <example>Verification pending</example>
        [Description("ExternerTransaktionsStatus")]
        [Display(Name = "externTransactionStatus", Order = 21)]
        [Required]
        public string ExternerTransaktionsStatus { get; set; }
        /// <summary>
        /// TransactionFee of the payment
        /// </summary>
        /// <example>2</example>
        [Description("TransaktionsGebuehr")]
        [Display(Name = "fee", Order = 22)]
        [Required]
        public decimal TransaktionsGebuehr { get; set; }
    }


    //-- Zuordnung --//

    public class Zuordnung
    {
        /// <summary>
        /// Pairs an order number with the time it was assigned. As with Zahlung, there is no
        /// JsonProperty, so JSON binds to AuftragsNummer and ZuordnungsDatum, and "id" and
        /// "assignedAt" appear only as Display names.
        /// </summary>
        public Zuordnung()
        {

        }

        /// <summary>
        /// Being an int, an unset order number reads as 0, which [Required] does not reject.
        /// </summary>
        [Description("AuftragsNummer")]
        [Display(Name = "id", Order = 1)]
        [Required]
        public int AuftragsNummer { get; set; }

        /// <summary>
        /// When not supplied, this stays at DateTime.MinValue rather than null.
        /// </summary>
        [Description("ZuordnungsDatum")]
        [Display(Name = "assignedAt", Order = 2)]
        [Required]
        public DateTime ZuordnungsDatum { get; set; }
    }


    //-- PlentyMarkets --//

    public class PlentyMarketsBestellung
    {
        /// <summary>
        /// Groups one order into seven nested parts, under the JSON keys ralvitix, order, document,
        /// orderAmount, orderItem, address and orderAmountVat, plus a uniqueId string. Each part is
        /// created by its property initializer, so a freshly constructed instance can be filled
        /// field by field without first allocating the parts. Each part is a single object rather
        /// than a list, so one instance carries exactly one item, one address and one tax line.
        /// </summary>
        [Description("ralvitix")]
        [Display(Name = "ralvitix", Order = 1)]
        [JsonProperty("ralvitix")]
        [Required]
        public PlentyMarketsRalvitix RalvitixParameter { get; set; } = new PlentyMarketsRalvitix();

        /// <summary>
        /// JSON binding uses the key "order", not the property name Bestellung. Renaming the C#
        /// property keeps the JSON format intact, but changing the JsonProperty value changes the
        /// wire format.
        /// </summary>
        [Description("order")]
        [Display(Name = "order", Order = 2)]
        [JsonProperty("order")]
        [Required]
        public Order Bestellung { get; set; } = new Order();

        [Description("document")]
        [Display(Name = "document", Order = 3)]
        [JsonProperty("document")]
        [Required]
        public Document Beleg { get; set; } = new Document();

        /// <summary>
        /// Holds the totals for the whole order, kept apart from the per-item prices in Position.
        /// </summary>
        [Description("orderAmount")]
        [Display(Name = "orderAmount", Order = 4)]
        [JsonProperty("orderAmount")]
        [Required]
        public OrderAmount Betrag { get; set; } = new OrderAmount();

        [Description("orderItem")]
        [Display(Name = "orderItem", Order = 5)]
        [JsonProperty("orderItem")]
        [Required]
        public OrderItem Position { get; set; } = new OrderItem();

        /// <summary>
        /// The delivery country and postal code sit here, while Order carries its own separate
        /// location name.
        /// </summary>
        [Description("address")]
        [Display(Name = "address", Order = 6)]
        [JsonProperty("address")]
        [Required]
        public Address Kunde { get; set; } = new Address();

        [Description("orderAmountVat")]
        [Display(Name = "orderAmountVat", Order = 7)]
        [JsonProperty("orderAmountVat")]
        [Required]
        public OrderAmountVat Steuerangaben { get; set; } = new OrderAmountVat();

        /// <summary>
        /// This is the only member with neither an initializer nor validation attributes. It stays
        /// null unless it is set in code or present in the JSON.
        /// </summary>
        [JsonProperty("uniqueId")]
        public string UniqueId { get; set; }
    }

    /// <summary>
    /// Declares no members of its own, so it serializes exactly like its base, with "type" and
    /// "pathDocuments". Because PlentyMarketsBestellung.RalvitixParameter is typed as the base
    /// class, an instance of this class can be assigned there.
    /// </summary>
    public class RalvitixParameter : PlentyMarketsRalvitix
    {
        public RalvitixParameter()
        {

        }
    }

    public class PlentyMarketsRalvitix
    {
        /// <summary>
        /// Both strings are null after construction. [Required] reports them as invalid until they
        /// are given non-empty values.
        /// </summary>
        public PlentyMarketsRalvitix()
        {

        }

        [Description("type")]
        [Display(Name = "type", Order = 1)]
        [JsonProperty("type")]
        [Required]
        public string Typ { get; set; }

        /// <summary>
        /// Kept as an unvalidated string: nothing here checks that it forms a well-formed path.
        /// </summary>
        [Description("pathDocuments")]
        [Display(Name = "pathDocuments", Order = 2)]
        [JsonProperty("pathDocuments")]
        [Required]
        public string BelegPfad { get; set; }
    }


    public class Order
    {
        /// <summary>
        /// Some properties keep lowercase C# names identical to their JSON keys, while others use
        /// German names. In every case, the JsonProperty value decides what Newtonsoft.Json reads
        /// and writes, so either kind of C# name can be changed without affecting the JSON.
        /// </summary>
        public Order()
        {

        }

        [Description("id")]
        [Display(Name = "id", Order = 1)]
        [JsonProperty("id")]
        [Required]
        public int id { get; set; }

        /// <summary>
        /// With Newtonsoft.Json's default date handling, an ISO 8601 string such as
        /// "2018-02-01T11:12:00" is parsed into this DateTime. A missing key leaves
        /// DateTime.MinValue.
        /// </summary>
        [Description("orderdate")]
        [Display(Name = "orderdate", Order = 2)]
        [JsonProperty("orderdate")]
        [Required]
        public DateTime BestellDatum { get; set; }

        [Description("contactId")]
        [Display(Name = "contactId", Order = 3)]
        [JsonProperty("contactId")]
        [Required]
        public int contactId { get; set; }

        /// <summary>
        /// Typed as float, so JSON numbers with a fractional part are accepted. A float keeps only
        /// about seven significant digits, however, so an integer such as 123456789 may not come
        /// back exactly as written.
        /// </summary>
        [Description("referrerId")]
        [Display(Name = "referrerId", Order = 4)]
        [JsonProperty("referrerId")]
        [Required]
        public float referrerId { get; set; }

        [Description("locationName")]
        [Display(Name = "locationName", Order = 5)]
        [JsonProperty("locationName")]
        [Required]
        public string SenderlandName { get; set; }

        /// <summary>
        /// An int: a JSON value that cannot be converted to an integer makes deserialization of the
        /// whole order fail.
        /// </summary>
        [Description("typeId")]
        [Display(Name = "typeId", Order = 6)]
        [JsonProperty("typeId")]
        [Required]
        public int typeId { get; set; }

        [Description("clientName")]
        [Display(Name = "clientName", Order = 7)]
        [JsonProperty("clientName")]
        [Required]
        public string clientName { get; set; }

        [Description("statusName")]
        [Display(Name = "kalkstatusNameuel", Order = 1)]
        [JsonProperty("statusName")]
        [Required]
        public string statusName { get; set; }

        /// <summary>
        /// Kept as a string, so leading zeros and non-numeric characters in external order numbers
        /// are preserved.
        /// </summary>
        [Description("externOrderId")]
        [Display(Name = "externOrderId", Order = 2)]
        [JsonProperty("externOrderId")]
        [Required]
        public string ExterneAuftragsNummer { get; set; }

        [Description("warehouse")]
        [Display(Name = "warehouse", Order = 3)]
        [JsonProperty("warehouse")]
        [Required]
        public string Lager { get; set; }

        [Description("documentNumber")]
        [Display(Name = "documentNumber", Order = 4)]
        [JsonProperty("documentNumber")]
        [Required]
        public string DokumentNummer { get; set; }

        /// <summary>
        /// The payment method arrives as a numeric code rather than a name. If the key is absent,
        /// it reads as 0.
        /// </summary>
        [Description("paymentMethod")]
        [Display(Name = "paymentMethod", Order = 5)]
        [JsonProperty("paymentMethod")]
        [Required]
        public int Zahlungsart { get; set; }
    }


    /// <summary>
    /// Belegparameters
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Only numberWithPrefix carries Description, Display and Required. The other five
        /// properties are bound by JsonProperty alone and have no validation rules.
        /// </summary>
        public Document()
        {

        }

        [Description("numberWithPrefix")]
        [Display(Name = "numberWithPrefix", Order = 1)]
        [JsonProperty("numberWithPrefix")]
        [Required]
        public string numberWithPrefix { get; set; }

        /// <summary>
        /// Declared as long, so ids above int.MaxValue (2147483647) still fit.
        /// </summary>
        [JsonProperty("documentId")]
        public long DocumentId { get; set; }

        [JsonProperty("documentType")]
        public string DocumentType { get; set; }

        [JsonProperty("docVerweis")]
        public string DocVerweis { get; set; }

        [JsonProperty("belegHinweis")]
        public string BelegHinweis { get; set; }

        /// <summary>
        /// If the key is absent from the JSON, the property keeps the bool default of false.
        /// </summary>
        [JsonProperty("istStorniert")]
        public bool IstStorniert { get; set; }
    }

    public class OrderAmount
    {
        /// <summary>
        /// Stores net and gross separately for the goods and for shipping. Nothing in this class
        /// derives one value from another, so each figure must be supplied on its own.
        /// </summary>
        public OrderAmount()
        {

        }

        [Description("grossTotal")]
        [Display(Name = "grossTotal", Order = 1)]
        [JsonProperty("grossTotal")]
        [Required]
        public decimal Brutto { get; set; }

        [Description("netTotal")]
        [Display(Name = "netTotal", Order = 2)]
        [JsonProperty("netTotal")]
        [Required]
        public decimal Netto { get; set; }

        /// <summary>
        /// A free-text currency code, checked only for being non-empty by [Required].
        /// </summary>
        [Description("currency")]
        [Display(Name = "currency", Order = 3)]
        [JsonProperty("currency")]
        [Required]
        public string Waehrung { get; set; }

        [Description("shippingCostsNet")]
        [Display(Name = "shippingCostsNet", Order = 4)]
        [JsonProperty("shippingCostsNet")]
        [Required]
        public decimal VersandNetto { get; set; }

        [Description("shippingCostsGross")]
        [Display(Name = "shippingCostsGross", Order = 5)]
        [JsonProperty("shippingCostsGross")]
        [Required]
        public decimal VersandBrutto { get; set; }
    }

    /// <summary>
    /// Orderparameters
    /// </summary>
    public class OrderItem
    {
        /// <summary>
        /// Quantity and both prices are decimals. A quantity such as 1.5 is therefore accepted, and
        /// monetary values avoid binary floating-point rounding.
        /// </summary>
        public OrderItem()
        {

        }

        [Description("id")]
        [Display(Name = "id", Order = 1)]
        [JsonProperty("id")]
        [Required]
        public int id { get; set; }

        [Description("itemName")]
        [Display(Name = "itemName", Order = 2)]
        [JsonProperty("itemName")]
        [Required]
        public string itemName { get; set; }

        [Description("quantity")]
        [Display(Name = "quantity", Order = 3)]
        [JsonProperty("quantity")]
        [Required]
        public decimal Stueckzahl { get; set; }

        [Description("priceGross")]
        [Display(Name = "priceGross", Order = 4)]
        [JsonProperty("priceGross")]
        [Required]
        public decimal BruttoPreis { get; set; }

        /// <summary>
        /// Like the gross price, this is stored as given. No relation between priceNet, priceGross
        /// and quantity is computed or checked.
        /// </summary>
        [Description("priceNet")]
        [Display(Name = "priceNet", Order = 5)]
        [JsonProperty("priceNet")]
        [Required]
        public decimal NettoPreis { get; set; }
    }
    /// <summary>
    /// Contact parameters
    /// </summary>
    public class Address
    {
        /// <summary>
        /// Every property here is a string except the VAT id. [Required] on each one means empty
        /// name or address lines fail validation, address2 and name2 included.
        /// </summary>
        public Address()
        {

        }

        [Description("name1")]
        [Display(Name = "name1", Order = 1)]
        [JsonProperty("name1")]
        [Required]
        public string name1 { get; set; }

        [Description("name2")]
        [Display(Name = "name2", Order = 2)]
        [JsonProperty("name2")]
        [Required]
        public string name2 { get; set; }

        [Description("address1")]
        [Display(Name = "address1", Order = 3)]
        [JsonProperty("address1")]
        [Required]
        public string address1 { get; set; }

        [Description("address2")]
        [Display(Name = "address2", Order = 4)]
        [JsonProperty("address2")]
        [Required]
        public string address2 { get; set; }

        [Description("town")]
        [Display(Name = "town", Order = 5)]
        [JsonProperty("town")]
        [Required]
        public string town { get; set; }

        /// <summary>
        /// The C# name differs from the JSON key "countryName". The two-letter code that follows is
        /// a separate, independently supplied value.
        /// </summary>
        [Description("countryName")]
        [Display(Name = "countryName", Order = 6)]
        [JsonProperty("countryName")]
        [Required]
        public string EmpfaengerLand { get; set; }

        /// <summary>
        /// Nothing enforces the length or casing of this code beyond its being non-empty.
        /// </summary>
        [Description("countryIso2")]
        [Display(Name = "countryIso2", Order = 7)]
        [JsonProperty("countryIso2")]
        [Required]
        public string countryIso2 { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft.Json can place a string, a number, null, or a JToken for
        /// nested JSON here. Consuming code must check the runtime type before using it.
        /// </summary>
        [Description("vatId")]
        [Display(Name = "vatId", Order = 8)]
        [JsonProperty("vatId")]
        [Required]
        public object UmsatzsteuerNummer { get; set; }

        /// <summary>
        /// A string rather than a number, so a postal code like "01067" keeps its leading zero.
        /// </summary>
        [Description("postalCode")]
        [Display(Name = "postalCode", Order = 9)]
        [JsonProperty("postalCode")]
        [Required]
        public string Postleitzahl { get; set; }
    }

    /// <summary>
    /// Taxes parameters
    /// </summary>
    public class OrderAmountVat
    {
        /// <summary>
        /// Holds a single rate with its net and gross amounts. No value is derived from the others
        /// inside this class.
        /// </summary>
        public OrderAmountVat()
        {

        }

        [Description("vatRate")]
        [Display(Name = "vatRate", Order = 1)]
        [JsonProperty("vatRate")]
        [Required]
        public decimal vatRate { get; set; }

        [Description("netTotal")]
        [Display(Name = "netTotal", Order = 2)]
        [JsonProperty("netTotal")]
        [Required]
        public decimal netTotal { get; set; }

        [Description("grossTotal")]
        [Display(Name = "grossTotal", Order = 3)]
        [JsonProperty("grossTotal")]
        [Required]
        public decimal grossTotal { get; set; }
    }


    //-- AmazonPay --//

    public class AmazonPay
    {
        /// <summary>
        /// Models one row of a payment settlement report. There are no JsonProperty attributes, so
        /// any JSON binding uses the English property names. The DisplayFormat on
        /// TransactionPostedDate only describes display and does not parse input. Its pattern gives
        /// the day without a leading zero, the culture's abbreviated month followed by a literal
        /// dot, a four-digit year, 24-hour time and the literal text UTC. The sample figures agree
        /// with each other: fixed fee 0,35 plus percentage fee 1,17 gives total fee 1,52, and 43,47
        /// minus 1,52 gives payout 41,95. Nothing in the class computes or checks these relations.
        /// </summary>
        public AmazonPay()
        {

        }

        /// <summary>
        /// Datum und Uhrzeit, Beispiel 2 janv. 2022 06:19:18 UTC
        /// </summary>
        /// <example> 2 janv. 2022 06:19:18 UTC </example>
        [Description("Datum und Uhrzeit, Beispiel 2 janv. 2022 06:19:18 UTC")]
        [Display(Name = "TransactionPostedDate", Order = 1)]
        [DisplayFormat(DataFormatString = "d MMM. yyyy HH:mm:ss UTC")]
        [Required]
        public DateTime TransactionPostedDate { get; set; }

        /// <summary>
        /// Bestell-ID
        /// </summary>
        /// <example>305-2179108-0836861</example>
        [Description("SellerOrderId")]
        [Display(Name = "SellerOrderId", Order = 2)]
        [Required]
        public string SellerOrderId { get; set; }

        /// <summary>
        /// Referenz-ID des Verkäufers
        /// </summary>
        /// <example>0F9Yhbr9HaLYerEqrly</example>
        [Description("SellerReferenceId")]
        [Display(Name = "SellerReferenceId", Order = 3)]
        [Required]
        public string SellerReferenceId { get; set; }

        /// <summary>
        /// Art der Transaktion. Transaktionen, deren Summen in der Spalte „Gesamtausschüttung (EUR)“ berücksichtigt werden, sind u. a. „Capture“, „Charge, "Charge Permission", "One-time charge", "Refund" und „Chargeback“.
        /// </summary>
        /// <example>Capture</example>
        [Description("TransactionType")]
        [Display(Name = "TransactionType", Order = 4)]
        [Required]
        public string TransactionType { get; set; }

        /// <summary>
        /// Währung, in der der Käufer belastet wurde
        /// </summary>
        /// <example>Euro</example>
        [Description("PresentmentCurrency")]
        [Display(Name = "PresentmentCurrency", Order = 5)]
        public string PresentmentCurrency { get; set; }

        /// <summary>
        /// Betrag, in der der Käufer belastet wurde
        /// </summary>
        /// <example>43,47</example>
        [Description("PresentmentAmount")]
        [Display(Name = "PresentmentAmount", Order = 6)]
        public decimal PresentmentAmount { get; set; }

        /// <summary>
        /// Umtauschfaktor von Presentment-Einheiten in Transaktionseinheiten
        /// </summary>
        /// <example>1</example>
        [Description("ForeignExchangeRate")]
        [Display(Name = "ForeignExchangeRate", Order = 7)]
        public decimal ForeignExchangeRate { get; set; }

        /// <summary>
        /// Saldo der Transaktion vor Abzug der Provision
        /// </summary>
        /// <example>43,47</example>
        [Description("TransactionAmount")]
        [Display(Name = "TransactionAmount", Order = 8)]
        [Required]
        public decimal TransactionAmount { get; set; }

        /// <summary>
        /// Fester Teil der Provision
        /// </summary>
        /// <example>0,35</example>
        [Description("TransactionFixedFee")]
        [Display(Name = "TransactionFixedFee", Order = 9)]
        public decimal TransactionFixedFee { get; set; }

        /// <summary>
        /// Variabler Teil der Provision
        /// </summary>
        /// <example>1,17</example>
        [Description("TransactionPercentageFee")]
        [Display(Name = "TransactionPercentageFee", Order = 10)]
        public decimal TransactionPercentageFee { get; set; }

        /// <summary>
        /// Gesamte Provision
        /// </summary>
        /// <example>1,52</example>
        [Description("TotalFee")]
        [Display(Name = "TotalFee", Order = 11)]
        [Required]
        public decimal TotalFee { get; set; }

        /// <summary>
        /// Einnahmen: Betrag der Transaktion abzuüglich Abgabe in Euro.
        /// </summary>
        /// <example>41,95</example>
        [Description("TotalPayoutEUR")]
        [Display(Name = "TotalPayout (EUR)", Order = 12)]
        [Required]
        public decimal TotalPayoutEUR { get; set; }

        /// <summary>
        /// Name des verkaufenden Geschäfts
        /// </summary>
        /// <example>Beispielshop</example>
        [Description("StoreName")]
        [Display(Name = "StoreName", Order = 13)]
        public string StoreName { get; set; }

        /// <summary>
        /// Zahlungsart des Käufers, z. B. Kreditkarte, Bankkonto, Amazon-Guthaben, Geschenkgutschein, Cashback-Gutschein oder Postpaid
        /// </summary>
        /// <example>Kreditkarte</example>
        [Description("PaymentType")]
        [Display(Name = "PaymentType", Order = 14)]
        [Required]
        public string PaymentType { get; set; }

        /// <summary>
        /// Bestellart. Die Bestellart ist „Physical-Order“ für physische Waren
        /// </summary>
        /// <example>Physical-Order</example>
        [Description("OrderType")]
        [Display(Name = "OrderType", Order = 15)]
        public string OrderType { get; set; }

        /// <summary>
        /// Verkaufskanal, der der Bestellung zugeordnet ist
        /// </summary>
        /// <example>Amazon.de</example>
        [Description("Channel")]
        [Display(Name = "Channel", Order = 16)]
        public string Channel { get; set; }

        /// <summary>
        /// Eindeutige Kennung jeder Auszahlung. Transaktionen, die in der gleichen Auszahlung enthalten sind, haben die gleiche Auszahlungs-ID
        /// </summary>
        /// <example>19686031141</example>
        [Description("SettlementId")]
        [Display(Name = "SettlementId", Order = 17)]
        public string SettlementId { get; set; }

        /// <summary>
        /// Die Referenz-ID, die Amazon jeder Amazon Payments-Bestellung zuweist
        /// </summary>
        /// <example>P01-2179108-0836861</example>
        [Description("AmazonOrderReferenceId")]
        [Display(Name = "AmazonOrderReferenceId", Order = 18)]
        [Required]
        public string AmazonOrderReferenceId { get; set; }

        /// <summary>
        /// Amazon Payments-Transaktions-ID
        /// </summary>
        /// <example>P01-2179108-0836861-C355911</example>
        [Description("AmazonTransactionId")]
        [Display(Name = "AmazonTransactionId", Order = 19)]
        [Required]
        public string AmazonTransactionId { get; set; }
    }
}
