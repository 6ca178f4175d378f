/*
 * Plain data classes that Newtonsoft.Json fills from JSON, with no methods and no shared state.
 * The root Otto holds a list of Resource entries and a list of Link entries. Each Resource nests
 * shipment, payment, partner, customer, delivery address, line items and several amount objects,
 * and the Gross/Net/Tax groups hold decimal amounts paired with a currency string. Two separate
 * result classes, OttoTokenErgebnis and OttoInstallationErgebnis, carry a success flag, a status
 * code, the extracted values and an error body. All types are nested in OttoApi, so outside code
 * names them as OttoApi.Resource and so on.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class OttoApi
    {
        public OttoApi()
        {
        }

        /// <summary>
        /// Its string members start as string.Empty rather than null, so a reader can test or
        /// concatenate them without a null check even when the request failed before any value was
        /// set.
        /// </summary>
        public sealed class OttoTokenErgebnis
        {
            public bool Erfolg { get; set; }
            public int StatusCode { get; set; }
            public string AccessToken { get; set; } = string.Empty;
            public string Scope { get; set; } = string.Empty;
            public int ExpiresIn { get; set; }
            /// <summary>
            /// Holds the response body text for the failure case. It stays empty when nothing has
            /// assigned it, so an empty value alone does not prove success; check Erfolg and
            /// StatusCode.
            /// </summary>
            public string FehlerBody { get; set; } = string.Empty;
        }

        public sealed class OttoInstallationErgebnis
        {
            public bool Erfolg { get; set; }
            public int StatusCode { get; set; }
            public string InstallationId { get; set; } = string.Empty;
            public string FehlerBody { get; set; } = string.Empty;
        }
        /// <summary>
        /// Newtonsoft matches JSON member names to these properties case-insensitively by default,
        /// so camelCase keys bind to the PascalCase names. Lists left absent in the JSON stay null
        /// here, because no initializer creates them.
        /// </summary>
        public class Otto
        {
                public List<Resource> Resources { get; set; }
                public List<Link> Links { get; set; }
        }
        /// <summary>
        /// None of these members has an initializer. A missing string or object stays null, a
        /// missing bool stays false, and a missing DateTime stays DateTime.MinValue, so a default
        /// date means "not supplied" rather than a real date.
        /// </summary>
        public class Resource
        {
            public string ReceiptType { get; set; }
                public bool IsRealReceipt { get; set; }
                public string ReceiptNumber { get; set; }
                public string LinkedReceiptNumber { get; set; }
                public DateTime CreationDate { get; set; }
                public string SalesOrderId { get; set; }
                public string OrderNumber { get; set; }
                public DateTime OrderDate { get; set; }
                public DateTime ShipmentDate { get; set; }
                public Shipment Shipment { get; set; }
                /// <summary>
                /// The attribute is needed because the property name differs from the JSON key
                /// beyond letter case. Without it, the "payment" object would not bind and Payments
                /// would stay null.
                /// </summary>
                [JsonProperty("payment")]
                public Payment Payments { get; set; }
                public Partner Partner { get; set; }
                public Customer Customer { get; set; }
                public DeliveryAddress DeliveryAddress { get; set; }
                public LineItems LineItems { get; set; }
                public List<Total> Totals { get; set; }
                public AmountDue AmountDue { get; set; }
                public TotalsGrossAmount TotalsGrossAmount { get; set; }
                /// <summary>
                /// Typed as object[], so Newtonsoft fills each element with a JToken (for example
                /// JObject) whose contents must be read dynamically.
                /// </summary>
                public object[] TotalsReductions { get; set; }
        }
        public class Shipment
        {
            public ShipFromAddress ShipFromAddress { get; set; }
        }
        public class ShipFromAddress
        {
            public string ZipCode { get; set; }
            public string CountryCode { get; set; }
        }
        public class Payment
        {
            public string PaymentProvider { get; set; }
            public string PaymentMethod { get; set; }
            public bool PaymentBreak { get; set; }
            public int InstallmentCount { get; set; }
        }
        public class Partner
        {
            public string PartnerName { get; set; }
            public string Street { get; set; }
            public string ZipCode { get; set; }
            public string City { get; set; }
            public string CountryCode { get; set; }
            public string VatId { get; set; }
            public string RepresentedBy { get; set; }
            public string RegisterCourt { get; set; }
            public string CommercialRegisterNumber { get; set; }
            public string ShopName { get; set; }
        }
        public class Customer
        {
            public InvoiceAddress InvoiceAddress { get; set; }
        }
        public class InvoiceAddress
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Street { get; set; }
            public string HouseNumber { get; set; }
            public string ZipCode { get; set; }
            public string City { get; set; }
            public string CountryCode { get; set; }
            public string Addition { get; set; }
        }
        public class DeliveryAddress
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Street { get; set; }
            public string HouseNumber { get; set; }
            public string ZipCode { get; set; }
            public string City { get; set; }
            public string CountryCode { get; set; }
            public string Addition { get; set; }
        }
        public class LineItems
        {
            public List<ItemPosition> ItemPositions { get; set; }
            /// <summary>
            /// These arrays are untyped as well. Their elements arrive as JToken values, and a JSON
            /// null or a missing key leaves the array itself null.
            /// </summary>
            public object[] ItemPartialRefundPositions { get; set; }
            public object[] ServicePositions { get; set; }
            public object[] ServicePartialRefundPositions { get; set; }
            public object[] DeliveryCosts { get; set; }
            public object[] DeliveryFeePartialRefundPositions { get; set; }
        }
        public class ItemPosition
        {
            public int LineNumber { get; set; }
                public string Sku { get; set; }
                public string ArticleNumber { get; set; }
                public string ProductTitle { get; set; }
                public string VariationAttributes { get; set; }
                /// <summary>
                /// Lists the item ids this position covers. Each PricetopayPerPositionItem carries
                /// its own PositionItemIds, so a price-to-pay entry can be tied back to a position
                /// by matching these strings.
                /// </summary>
                public List<string> PositionItemIds { get; set; }
                public int Quantity { get; set; }
                public UnitPrice UnitPrice { get; set; }
                public List<PricetopayPerPositionItem> PriceToPayPerPositionItems { get; set; }
                public Positionsum PositionSum { get; set; }
                /// <summary>
                /// Declared as a single object, so any JSON shape lands here as a JToken, or as
                /// null when it is absent.
                /// </summary>
                public object PriceModifications { get; set; }
        }
        /// <summary>
        /// TaxRate is kept as text, not a number, so it must be parsed before any arithmetic. The
        /// amounts are decimal, which keeps currency values free of binary floating-point rounding.
        /// </summary>
        public class UnitPrice
        {
            public string TaxType { get; set; }
                public string TaxRate { get; set; }
                public Gross Gross { get; set; }
                public Net Net { get; set; }
                public Tax Tax { get; set; }
        }
        public class Gross
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        public class Net
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        public class Tax
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        /// <summary>
        /// Gross1, Net1 and Tax1 have the same two members as Gross, Net and Tax. Values can be
        /// copied between them field by field, but the types are not assignable to one another.
        /// </summary>
        public class Positionsum
        {
            public string TaxType { get; set; }
                public string TaxRate { get; set; }
                public Gross1 Gross { get; set; }
                public Net1 Net { get; set; }
                public Tax1 Tax { get; set; }
        }
        public class Gross1
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        public class Net1
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        public class Tax1
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        public class PricetopayPerPositionItem
        {
            public List<string> PositionItemIds { get; set; }
            public Pricetopay PriceToPay { get; set; }
        }
        /// <summary>
        /// Gross2, Net2 and Tax2 repeat the same Amount-plus-Currency shape again, once per group
        /// of nested classes.
        /// </summary>
        public class Pricetopay
        {
            public string TaxType { get; set; }
                public string TaxRate { get; set; }
                public Gross2 Gross { get; set; }
                public Net2 Net { get; set; }
                public Tax2 Tax { get; set; }
        }
        public class Gross2
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        public class Net2
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        public class Tax2
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        /// <summary>
        /// A single amount with its currency. Absent values leave Amount at 0 and Currency null, so
        /// a zero here cannot be told apart from a missing object unless the object reference
        /// itself is checked.
        /// </summary>
        public class AmountDue
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        public class TotalsGrossAmount
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        /// <summary>
        /// One entry of the Totals list. Gross3, Net3 and Tax3 follow the same Amount-plus-Currency
        /// shape as the other numbered groups.
        /// </summary>
        public class Total
        {
            public string TaxType { get; set; }
                public string TaxRate { get; set; }
                public Gross3 Gross { get; set; }
                public Net3 Net { get; set; }
                public Tax3 Tax { get; set; }
        }
        public class Gross3
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        public class Net3
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        public class Tax3
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        /// <summary>
        /// Rel and Href are read as plain strings; nothing here resolves or follows the link.
        /// </summary>
        public class Link
        {
            public string Href { get; set; }
                public string Rel { get; set; }
        }
    }
}
