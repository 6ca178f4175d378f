/*
 * Defines plain Newtonsoft.Json data classes for the JSON body of an order list response, so the
 * whole body can be read in one deserialization call. ShopwareOrderResponse is the root, and its
 * Data list holds ShopwareOrder objects. Each order reaches CartPrice, OrderCustomer,
 * OrderTransaction, OrderDelivery (with its address, country, shipping method and delivery time),
 * Document and RoundingConfig. Every property carries a JsonProperty attribute naming its JSON
 * key, so C# names can differ from the keys without changing the mapping. Parts that are not
 * modelled are typed object or List<object> and arrive as raw JSON tokens. The classes hold no
 * logic and no shared state.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>
    /// Static container, so it cannot be instantiated and each model is referenced by its nested
    /// name, e.g. ShopwareApi.ShopwareOrder. The nested classes are ordinary classes with implicit
    /// public parameterless constructors, which Newtonsoft.Json uses to create them while
    /// deserializing.
    /// </summary>
    public static class ShopwareApi
    {
        /// <summary>
        /// Root type for a whole response, e.g.
        /// JsonConvert.DeserializeObject&lt;ShopwareApi.ShopwareOrderResponse&gt;(json). With
        /// default serializer settings, keys not declared in these classes are skipped, so extra
        /// fields in the response do not stop the read.
        /// </summary>
        public class ShopwareOrderResponse
        {
            /// <summary>
            /// Declared as int, so a count above int.MaxValue fails to read. With default settings
            /// a missing key gives 0 and a JSON null fails, because int is not nullable. The value
            /// is taken as sent and is not compared with Data.Count.
            /// </summary>
            [JsonProperty("total")]
            public int Total { get; set; }

            /// <summary>
            /// Null when the key is absent or null, and an empty list for an empty JSON array. Code
            /// that loops over the orders has to handle the null case separately.
            /// </summary>
            [JsonProperty("data")]
            public List<ShopwareOrder> Data { get; set; }

            /// <summary>
            /// Typed object, so Newtonsoft.Json keeps whatever arrives as a raw token, such as a
            /// JObject for an object or a JArray for an array, and does not interpret it.
            /// </summary>
            [JsonProperty("aggregations")]
            public object Aggregations { get; set; }
        }

        /// <summary>
        /// One order. Amount fields are non-nullable decimals, while timestamps and most nested
        /// records are nullable references. A missing amount therefore reads as 0, but a missing
        /// date or nested object reads as null.
        /// </summary>
        public class ShopwareOrder
        {
            /// <summary>
            /// Typed object rather than OrderExtensions, so this holds the raw JSON token. Getting
            /// an OrderExtensions from it needs an explicit conversion, such as ToObject on the
            /// token.
            /// </summary>
            [JsonProperty("extensions")]
            public object Extensions { get; set; }

            /// <summary>
            /// The leading underscore belongs to the JSON key. The attribute links that key to a
            /// property name without the underscore.
            /// </summary>
            [JsonProperty("_uniqueIdentifier")]
            public string UniqueIdentifier { get; set; }

            [JsonProperty("versionId")]
            public string VersionId { get; set; }

            /// <summary>
            /// List&lt;object&gt; accepts only a JSON array or null here, and a JSON object under
            /// this key cannot be read into the list. OrderAddress, Country and ShippingMethod type
            /// the same key as object, which accepts either shape.
            /// </summary>
            [JsonProperty("translated")]
            public List<object> Translated { get; set; }

            /// <summary>
            /// Nullable, so an absent or null timestamp stays null instead of becoming
            /// DateTime.MinValue. A DateTime has no offset field, so any offset in the source text
            /// is not kept as written after parsing.
            /// </summary>
            [JsonProperty("createdAt")]
            public DateTime? CreatedAt { get; set; }

            [JsonProperty("updatedAt")]
            public DateTime? UpdatedAt { get; set; }

            [JsonProperty("orderNumber")]
            public string OrderNumber { get; set; }

            [JsonProperty("currencyId")]
            public string CurrencyId { get; set; }

            /// <summary>
            /// Non-nullable decimal, so a missing key reads as 0. A calculation that multiplies an
            /// amount by this factor would then give 0, with no sign that the key was absent.
            /// </summary>
            [JsonProperty("currencyFactor")]
            public decimal CurrencyFactor { get; set; }

            [JsonProperty("salesChannelId")]
            public string SalesChannelId { get; set; }

            [JsonProperty("billingAddressId")]
            public string BillingAddressId { get; set; }

            [JsonProperty("billingAddressVersionId")]
            public string BillingAddressVersionId { get; set; }

            /// <summary>
            /// OrderDateTime and OrderDate are separate keys that are read independently. Nothing
            /// here keeps the two consistent.
            /// </summary>
            [JsonProperty("orderDateTime")]
            public DateTime? OrderDateTime { get; set; }

            [JsonProperty("orderDate")]
            public DateTime? OrderDate { get; set; }

            /// <summary>
            /// Full price breakdown as a CartPrice object. The flat AmountTotal, AmountNet,
            /// PositionPrice and TaxStatus below are separate keys read on their own, so they can
            /// be compared with this object but are not linked to it by this code.
            /// </summary>
            [JsonProperty("price")]
            public CartPrice Price { get; set; }

            /// <summary>
            /// decimal keeps an amount such as 19.99 exact in base ten, where double would store a
            /// binary approximation. A JSON null here fails with default settings, because the type
            /// is not nullable.
            /// </summary>
            [JsonProperty("amountTotal")]
            public decimal AmountTotal { get; set; }

            [JsonProperty("amountNet")]
            public decimal AmountNet { get; set; }

            [JsonProperty("positionPrice")]
            public decimal PositionPrice { get; set; }

            [JsonProperty("taxStatus")]
            public string TaxStatus { get; set; }

            /// <summary>
            /// Same CalculatedPrice shape as each delivery's ShippingCosts and each transaction's
            /// Amount, so one piece of reading code can serve all three.
            /// </summary>
            [JsonProperty("shippingCosts")]
            public CalculatedPrice ShippingCosts { get; set; }

            [JsonProperty("shippingTotal")]
            public decimal ShippingTotal { get; set; }

            /// <summary>
            /// Buyer as recorded on the order. Its CustomFields use OrderCustomerCustomFields, not
            /// the order-level CustomFields class.
            /// </summary>
            [JsonProperty("orderCustomer")]
            public OrderCustomer OrderCustomer { get; set; }

            /// <summary>
            /// Currency, Language, SalesChannel, Addresses and BillingAddress stay raw JSON tokens;
            /// only their id strings are typed. Reading a field from them needs token access by
            /// key.
            /// </summary>
            [JsonProperty("currency")]
            public object Currency { get; set; }

            [JsonProperty("languageId")]
            public string LanguageId { get; set; }

            [JsonProperty("language")]
            public object Language { get; set; }

            [JsonProperty("salesChannel")]
            public object SalesChannel { get; set; }

            [JsonProperty("addresses")]
            public List<object> Addresses { get; set; }

            [JsonProperty("billingAddress")]
            public object BillingAddress { get; set; }

            [JsonProperty("deepLinkCode")]
            public string DeepLinkCode { get; set; }

            /// <summary>
            /// int, so a number beyond int.MaxValue fails to deserialize. A missing key reads as 0.
            /// </summary>
            [JsonProperty("autoIncrement")]
            public int AutoIncrement { get; set; }

            [JsonProperty("stateId")]
            public string StateId { get; set; }

            /// <summary>
            /// Typed list: each element is read into OrderDelivery, which in turn brings in the
            /// address, country, shipping method and delivery time. It is null when the key is
            /// absent, not an empty list.
            /// </summary>
            [JsonProperty("deliveries")]
            public List<OrderDelivery> Deliveries { get; set; }

            /// <summary>
            /// Line items are not modelled. Each element stays a raw JSON token, so reading any of
            /// its fields needs token access by key.
            /// </summary>
            [JsonProperty("lineItems")]
            public List<object> LineItems { get; set; }

            /// <summary>
            /// Each element becomes an OrderTransaction, whose Amount is a full CalculatedPrice.
            /// </summary>
            [JsonProperty("transactions")]
            public List<OrderTransaction> Transactions { get; set; }

            /// <summary>
            /// Each Document may carry a typed DocumentConfig, which may in turn carry a Media
            /// logo.
            /// </summary>
            [JsonProperty("documents")]
            public List<Document> Documents { get; set; }

            [JsonProperty("tags")]
            public object Tags { get; set; }

            [JsonProperty("affiliateCode")]
            public string AffiliateCode { get; set; }

            [JsonProperty("campaignCode")]
            public string CampaignCode { get; set; }

            [JsonProperty("customerComment")]
            public string CustomerComment { get; set; }

            /// <summary>
            /// Plain string list that is null when the key is absent; the strings are not parsed.
            /// </summary>
            [JsonProperty("ruleIds")]
            public List<string> RuleIds { get; set; }

            [JsonProperty("createdById")]
            public string CreatedById { get; set; }

            [JsonProperty("createdBy")]
            public object CreatedBy { get; set; }

            [JsonProperty("updatedById")]
            public string UpdatedById { get; set; }

            [JsonProperty("updatedBy")]
            public object UpdatedBy { get; set; }

            /// <summary>
            /// ItemRounding and TotalRounding share the RoundingConfig class and are read
            /// independently. Each is null if its key is missing.
            /// </summary>
            [JsonProperty("itemRounding")]
            public RoundingConfig ItemRounding { get; set; }

            [JsonProperty("totalRounding")]
            public RoundingConfig TotalRounding { get; set; }

            [JsonProperty("source")]
            public object Source { get; set; }

            /// <summary>
            /// Order-level custom fields are read into the fixed CustomFields class. Only its
            /// declared keys are kept, and with default settings any other custom field in the JSON
            /// object is dropped. OrderDelivery.CustomFields is typed object instead, so there
            /// every key survives as a raw token.
            /// </summary>
            [JsonProperty("customFields")]
            public CustomFields CustomFields { get; set; }

            /// <summary>
            /// A plain string; this code does not parse or check its format.
            /// </summary>
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// Typed shape for an order's extensions object. ShopwareOrder.Extensions is declared as
        /// object, so deserializing an order does not produce this class on its own. It is filled
        /// only when that token is converted to it.
        /// </summary>
        public class OrderExtensions
        {
            [JsonProperty("foreignKeys")]
            public ForeignKeysExtension ForeignKeys { get; set; }

            [JsonProperty("search")]
            public SearchExtension Search { get; set; }
        }

        /// <summary>
        /// Shared under the foreignKeys key by OrderExtensions, OrderCustomerExtensions,
        /// OrderTransactionExtensions, DocumentExtensions and DocumentConfigExtensions. Its
        /// Extensions list needs a JSON array or null.
        /// </summary>
        public class ForeignKeysExtension
        {
            [JsonProperty("extensions")]
            public List<object> Extensions { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }

            [JsonProperty("subscriptionId")]
            public string SubscriptionId { get; set; }
        }

        /// <summary>
        /// Repeats a few order-style keys (the unique identifier, translated, autoIncrement and
        /// orderNumber) inside the search extension, read as sent.
        /// </summary>
        public class SearchExtension
        {
            [JsonProperty("extensions")]
            public List<object> Extensions { get; set; }

            [JsonProperty("_uniqueIdentifier")]
            public string UniqueIdentifier { get; set; }

            [JsonProperty("translated")]
            public List<object> Translated { get; set; }

            /// <summary>
            /// Nullable here, unlike ShopwareOrder.AutoIncrement. A missing or null value therefore
            /// reads as null rather than 0 or a failed read.
            /// </summary>
            [JsonProperty("autoIncrement")]
            public int? AutoIncrement { get; set; }

            [JsonProperty("orderNumber")]
            public string OrderNumber { get; set; }
        }

        /// <summary>
        /// Price breakdown of the whole order. NetPrice, TotalPrice, PositionPrice and RawTotal are
        /// each read as sent. Nothing here recomputes one of them from the others or from
        /// CalculatedTaxes.
        /// </summary>
        public class CartPrice
        {
            [JsonProperty("extensions")]
            public List<object> Extensions { get; set; }

            [JsonProperty("netPrice")]
            public decimal NetPrice { get; set; }

            [JsonProperty("totalPrice")]
            public decimal TotalPrice { get; set; }

            /// <summary>
            /// One CalculatedTax per computed tax, next to the TaxRules that were applied. Both
            /// lists are null when their keys are missing, and both need JSON arrays.
            /// </summary>
            [JsonProperty("calculatedTaxes")]
            public List<CalculatedTax> CalculatedTaxes { get; set; }

            [JsonProperty("taxRules")]
            public List<TaxRule> TaxRules { get; set; }

            [JsonProperty("positionPrice")]
            public decimal PositionPrice { get; set; }

            [JsonProperty("taxStatus")]
            public string TaxStatus { get; set; }

            /// <summary>
            /// Non-nullable decimal like the other amounts in this class, so it reads as 0 when the
            /// key is absent.
            /// </summary>
            [JsonProperty("rawTotal")]
            public decimal RawTotal { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// One tax line whose values are read as given. For example, {"tax": 19, "taxRate": 19,
        /// "price": 119} yields the decimals 19, 19 and 119, and no arithmetic in this code links
        /// them. Extensions must be a JSON array or null.
        /// </summary>
        public class CalculatedTax
        {
            [JsonProperty("extensions")]
            public List<object> Extensions { get; set; }

            [JsonProperty("tax")]
            public decimal Tax { get; set; }

            [JsonProperty("taxRate")]
            public decimal TaxRate { get; set; }

            [JsonProperty("price")]
            public decimal Price { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// TaxRate and Percentage are separate decimals. Percentage is read as sent and not scaled,
        /// so 100 stays 100 rather than becoming 1.
        /// </summary>
        public class TaxRule
        {
            [JsonProperty("extensions")]
            public List<object> Extensions { get; set; }

            [JsonProperty("taxRate")]
            public decimal TaxRate { get; set; }

            [JsonProperty("percentage")]
            public decimal Percentage { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// Shared shape for shipping costs and transaction amounts. Quantity is decimal, so a
        /// fractional value such as 1.5 reads without loss. TotalPrice is read as sent and is not
        /// recomputed from UnitPrice times Quantity.
        /// </summary>
        public class CalculatedPrice
        {
            [JsonProperty("extensions")]
            public List<object> Extensions { get; set; }

            [JsonProperty("unitPrice")]
            public decimal UnitPrice { get; set; }

            [JsonProperty("quantity")]
            public decimal Quantity { get; set; }

            [JsonProperty("totalPrice")]
            public decimal TotalPrice { get; set; }

            [JsonProperty("calculatedTaxes")]
            public List<CalculatedTax> CalculatedTaxes { get; set; }

            [JsonProperty("taxRules")]
            public List<TaxRule> TaxRules { get; set; }

            /// <summary>
            /// ReferencePrice, ListPrice and RegulationPrice stay raw JSON tokens, or null when the
            /// JSON value is null. They are not interpreted.
            /// </summary>
            [JsonProperty("referencePrice")]
            public object ReferencePrice { get; set; }

            [JsonProperty("listPrice")]
            public object ListPrice { get; set; }

            [JsonProperty("regulationPrice")]
            public object RegulationPrice { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// Customer data copied onto the order. Extensions, VatIds, Customer, Salutation and Order
        /// stay raw tokens. OrderDeliveries is a List&lt;object&gt;, so it needs a JSON array or
        /// null.
        /// </summary>
        public class OrderCustomer
        {
            [JsonProperty("extensions")]
            public object Extensions { get; set; }

            [JsonProperty("_uniqueIdentifier")]
            public string UniqueIdentifier { get; set; }

            [JsonProperty("versionId")]
            public string VersionId { get; set; }

            [JsonProperty("createdAt")]
            public DateTime? CreatedAt { get; set; }

            [JsonProperty("updatedAt")]
            public DateTime? UpdatedAt { get; set; }

            [JsonProperty("email")]
            public string Email { get; set; }

            [JsonProperty("orderId")]
            public string OrderId { get; set; }

            [JsonProperty("salutationId")]
            public string SalutationId { get; set; }

            [JsonProperty("firstName")]
            public string FirstName { get; set; }

            [JsonProperty("lastName")]
            public string LastName { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            /// <summary>
            /// Typed object, so a JSON array of ids, a single value or null is accepted without a
            /// type mismatch.
            /// </summary>
            [JsonProperty("vatIds")]
            public object VatIds { get; set; }

            [JsonProperty("company")]
            public string Company { get; set; }

            [JsonProperty("customerNumber")]
            public string CustomerNumber { get; set; }

            [JsonProperty("customerId")]
            public string CustomerId { get; set; }

            [JsonProperty("customer")]
            public object Customer { get; set; }

            [JsonProperty("salutation")]
            public object Salutation { get; set; }

            /// <summary>
            /// Kept as the raw string sent, not parsed into an address type.
            /// </summary>
            [JsonProperty("remoteAddress")]
            public string RemoteAddress { get; set; }

            [JsonProperty("orderVersionId")]
            public string OrderVersionId { get; set; }

            /// <summary>
            /// Read into a class with a single declared key. With default settings, any other
            /// customer custom field in the JSON is dropped.
            /// </summary>
            [JsonProperty("customFields")]
            public OrderCustomerCustomFields CustomFields { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }

            [JsonProperty("order")]
            public object Order { get; set; }

            [JsonProperty("orderDeliveries")]
            public List<object> OrderDeliveries { get; set; }
        }

        /// <summary>
        /// Models exactly one custom field key, whose value is held as a string. A JSON object
        /// under that key would not read into it.
        /// </summary>
        public class OrderCustomerCustomFields
        {
            [JsonProperty("payPalExpressPayerId")]
            public string PayPalExpressPayerId { get; set; }
        }

        /// <summary>
        /// Typed shape for a customer's extensions. OrderCustomer.Extensions is object, so this
        /// class is filled only by an explicit conversion. The internal_mapping_storage key keeps
        /// its underscores in JSON, and the attribute maps it to InternalMappingStorage.
        /// </summary>
        public class OrderCustomerExtensions
        {
            [JsonProperty("foreignKeys")]
            public ForeignKeysExtension ForeignKeys { get; set; }

            [JsonProperty("internal_mapping_storage")]
            public object InternalMappingStorage { get; set; }
        }

        /// <summary>
        /// One payment transaction of the order. PaymentMethod, StateMachineState and
        /// ValidationData stay raw tokens. Captures is a List&lt;object&gt; and needs a JSON array
        /// or null.
        /// </summary>
        public class OrderTransaction
        {
            [JsonProperty("extensions")]
            public object Extensions { get; set; }

            [JsonProperty("_uniqueIdentifier")]
            public string UniqueIdentifier { get; set; }

            [JsonProperty("versionId")]
            public string VersionId { get; set; }

            [JsonProperty("createdAt")]
            public DateTime? CreatedAt { get; set; }

            [JsonProperty("updatedAt")]
            public DateTime? UpdatedAt { get; set; }

            [JsonProperty("orderId")]
            public string OrderId { get; set; }

            [JsonProperty("orderVersionId")]
            public string OrderVersionId { get; set; }

            [JsonProperty("paymentMethodId")]
            public string PaymentMethodId { get; set; }

            [JsonProperty("paymentMethodName")]
            public string PaymentMethodName { get; set; }

            /// <summary>
            /// A full CalculatedPrice, not a plain number, so the numeric total sits at
            /// Amount.TotalPrice. Amount itself is null when the key is missing.
            /// </summary>
            [JsonProperty("amount")]
            public CalculatedPrice Amount { get; set; }

            [JsonProperty("stateId")]
            public string StateId { get; set; }

            [JsonProperty("paymentMethod")]
            public object PaymentMethod { get; set; }

            [JsonProperty("stateMachineState")]
            public object StateMachineState { get; set; }

            [JsonProperty("captures")]
            public List<object> Captures { get; set; }

            [JsonProperty("validationData")]
            public object ValidationData { get; set; }

            /// <summary>
            /// Transaction custom fields are read into a fixed class, so any custom field not
            /// declared there is dropped under default settings.
            /// </summary>
            [JsonProperty("customFields")]
            public OrderTransactionCustomFields CustomFields { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// The attributes map snake_case JSON keys to PascalCase properties, so the key strings,
        /// not the property names, must match the payload. All six properties are nullable, so each
        /// reads as null when its key is absent.
        /// </summary>
        public class OrderTransactionCustomFields
        {
            [JsonProperty("easycredit_transaction_id")]
            public string EasycreditTransactionId { get; set; }

            [JsonProperty("easycredit_technical_transaction_id")]
            public string EasycreditTechnicalTransactionId { get; set; }

            [JsonProperty("swag_paypal_order_id")]
            public string SwagPaypalOrderId { get; set; }

            [JsonProperty("swag_paypal_partner_attribution_id")]
            public string SwagPaypalPartnerAttributionId { get; set; }

            /// <summary>
            /// bool? keeps three states: JSON true gives true, false gives false, and null or an
            /// absent key gives null. That lets "not sent" be told apart from false.
            /// </summary>
            [JsonProperty("swag_paypal_is_sandbox")]
            public bool? SwagPaypalIsSandbox { get; set; }

            [JsonProperty("swag_paypal_resource_id")]
            public string SwagPaypalResourceId { get; set; }
        }

        public class OrderTransactionExtensions
        {
            [JsonProperty("foreignKeys")]
            public ForeignKeysExtension ForeignKeys { get; set; }
        }

        /// <summary>
        /// One delivery of the order. ShippingOrderAddress and ShippingMethod are typed and nest
        /// further into Country and DeliveryTime. Order, StateMachineState and CustomFields stay
        /// raw tokens, and Positions and Translated are List&lt;object&gt; that need JSON arrays.
        /// </summary>
        public class OrderDelivery
        {
            [JsonProperty("extensions")]
            public object Extensions { get; set; }

            [JsonProperty("_uniqueIdentifier")]
            public string UniqueIdentifier { get; set; }

            [JsonProperty("versionId")]
            public string VersionId { get; set; }

            [JsonProperty("translated")]
            public List<object> Translated { get; set; }

            [JsonProperty("createdAt")]
            public DateTime? CreatedAt { get; set; }

            [JsonProperty("updatedAt")]
            public DateTime? UpdatedAt { get; set; }

            [JsonProperty("orderId")]
            public string OrderId { get; set; }

            [JsonProperty("orderVersionId")]
            public string OrderVersionId { get; set; }

            [JsonProperty("shippingOrderAddressId")]
            public string ShippingOrderAddressId { get; set; }

            [JsonProperty("shippingOrderAddressVersionId")]
            public string ShippingOrderAddressVersionId { get; set; }

            [JsonProperty("shippingMethodId")]
            public string ShippingMethodId { get; set; }

            /// <summary>
            /// Null when the key is absent and empty for an empty JSON array, so code reading the
            /// codes must allow for both cases.
            /// </summary>
            [JsonProperty("trackingCodes")]
            public List<string> TrackingCodes { get; set; }

            /// <summary>
            /// The earliest and latest shipping dates are separate nullable values. Nothing here
            /// checks that the earliest is not after the latest.
            /// </summary>
            [JsonProperty("shippingDateEarliest")]
            public DateTime? ShippingDateEarliest { get; set; }

            [JsonProperty("shippingDateLatest")]
            public DateTime? ShippingDateLatest { get; set; }

            [JsonProperty("shippingCosts")]
            public CalculatedPrice ShippingCosts { get; set; }

            /// <summary>
            /// The full nested address sits here alongside the ShippingOrderAddressId string. The
            /// two are read independently and not cross-checked.
            /// </summary>
            [JsonProperty("shippingOrderAddress")]
            public OrderAddress ShippingOrderAddress { get; set; }

            [JsonProperty("stateId")]
            public string StateId { get; set; }

            [JsonProperty("stateMachineState")]
            public object StateMachineState { get; set; }

            /// <summary>
            /// Typed ShippingMethod, which in turn carries a typed DeliveryTime; it is null when
            /// the key is absent.
            /// </summary>
            [JsonProperty("shippingMethod")]
            public ShippingMethod ShippingMethod { get; set; }

            [JsonProperty("order")]
            public object Order { get; set; }

            [JsonProperty("positions")]
            public List<object> Positions { get; set; }

            [JsonProperty("customFields")]
            public object CustomFields { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// An address stored on the order. Country is typed and filled from the nested object,
        /// while CountryState, Order and Salutation stay raw tokens. OrderDeliveries is a
        /// List&lt;object&gt; and needs a JSON array or null.
        /// </summary>
        public class OrderAddress
        {
            [JsonProperty("extensions")]
            public object Extensions { get; set; }

            [JsonProperty("_uniqueIdentifier")]
            public string UniqueIdentifier { get; set; }

            [JsonProperty("versionId")]
            public string VersionId { get; set; }

            /// <summary>
            /// Typed object here, unlike the List&lt;object&gt; used on ShopwareOrder and
            /// OrderDelivery, so both a JSON object and an array are accepted.
            /// </summary>
            [JsonProperty("translated")]
            public object Translated { get; set; }

            [JsonProperty("createdAt")]
            public DateTime? CreatedAt { get; set; }

            [JsonProperty("updatedAt")]
            public DateTime? UpdatedAt { get; set; }

            [JsonProperty("countryId")]
            public string CountryId { get; set; }

            [JsonProperty("countryStateId")]
            public string CountryStateId { get; set; }

            [JsonProperty("salutationId")]
            public string SalutationId { get; set; }

            [JsonProperty("firstName")]
            public string FirstName { get; set; }

            [JsonProperty("lastName")]
            public string LastName { get; set; }

            [JsonProperty("street")]
            public string Street { get; set; }

            [JsonProperty("zipcode")]
            public string Zipcode { get; set; }

            [JsonProperty("city")]
            public string City { get; set; }

            [JsonProperty("company")]
            public string Company { get; set; }

            [JsonProperty("department")]
            public string Department { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("vatId")]
            public string VatId { get; set; }

            [JsonProperty("phoneNumber")]
            public string PhoneNumber { get; set; }

            [JsonProperty("additionalAddressLine1")]
            public string AdditionalAddressLine1 { get; set; }

            [JsonProperty("additionalAddressLine2")]
            public string AdditionalAddressLine2 { get; set; }

            /// <summary>
            /// Filled only when the JSON nests a country object under this key. Otherwise it is
            /// null, while CountryId may still hold a value.
            /// </summary>
            [JsonProperty("country")]
            public Country Country { get; set; }


            [JsonProperty("countryState")]
            public object CountryState { get; set; }

            [JsonProperty("order")]
            public object Order { get; set; }

            [JsonProperty("salutation")]
            public object Salutation { get; set; }

            [JsonProperty("orderDeliveries")]
            public List<object> OrderDeliveries { get; set; }

            [JsonProperty("orderId")]
            public string OrderId { get; set; }

            [JsonProperty("orderVersionId")]
            public string OrderVersionId { get; set; }

            [JsonProperty("customFields")]
            public object CustomFields { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// Country record nested in an address. Its flags are bool? and Position is int?, so an
        /// absent value reads as null rather than false or 0. Relation keys such as states,
        /// translations and taxRules stay raw tokens.
        /// </summary>
        public class Country
        {
            [JsonProperty("extensions")]
            public object Extensions { get; set; }

            [JsonProperty("_uniqueIdentifier")]
            public string UniqueIdentifier { get; set; }

            [JsonProperty("versionId")]
            public string VersionId { get; set; }

            [JsonProperty("translated")]
            public object Translated { get; set; }

            [JsonProperty("createdAt")]
            public DateTime? CreatedAt { get; set; }

            [JsonProperty("updatedAt")]
            public DateTime? UpdatedAt { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("iso")]
            public string Iso { get; set; }

            [JsonProperty("position")]
            public int? Position { get; set; }

            [JsonProperty("active")]
            public bool? Active { get; set; }

            [JsonProperty("shippingAvailable")]
            public bool? ShippingAvailable { get; set; }

            [JsonProperty("iso3")]
            public string Iso3 { get; set; }

            [JsonProperty("displayStateInRegistration")]
            public bool? DisplayStateInRegistration { get; set; }

            [JsonProperty("forceStateInRegistration")]
            public bool? ForceStateInRegistration { get; set; }

            [JsonProperty("checkVatIdPattern")]
            public bool? CheckVatIdPattern { get; set; }

            [JsonProperty("vatIdPattern")]
            public string VatIdPattern { get; set; }

            [JsonProperty("states")]
            public object States { get; set; }

            [JsonProperty("translations")]
            public object Translations { get; set; }

            [JsonProperty("orderAddresses")]
            public object OrderAddresses { get; set; }

            [JsonProperty("customerAddresses")]
            public object CustomerAddresses { get; set; }

            [JsonProperty("salesChannelDefaultAssignments")]
            public object SalesChannelDefaultAssignments { get; set; }

            [JsonProperty("salesChannels")]
            public object SalesChannels { get; set; }

            [JsonProperty("taxRules")]
            public object TaxRules { get; set; }

            [JsonProperty("currencyCountryRoundings")]
            public object CurrencyCountryRoundings { get; set; }

            [JsonProperty("postalCodeRequired")]
            public bool? PostalCodeRequired { get; set; }

            [JsonProperty("isEu")]
            public bool? IsEu { get; set; }

            [JsonProperty("checkPostalCodePattern")]
            public bool? CheckPostalCodePattern { get; set; }

            [JsonProperty("checkAdvancedPostalCodePattern")]
            public bool? CheckAdvancedPostalCodePattern { get; set; }

            [JsonProperty("advancedPostalCodePattern")]
            public string AdvancedPostalCodePattern { get; set; }

            /// <summary>
            /// The JSON key is defaultPostalCodePattern, while the property is named
            /// DefaultPostalCode. The attribute, not the name, decides the mapping, so the property
            /// can be renamed freely but the key string cannot.
            /// </summary>
            [JsonProperty("defaultPostalCodePattern")]
            public string DefaultPostalCode { get; set; }

            [JsonProperty("addressFormat")]
            public object AddressFormat { get; set; }

            [JsonProperty("customFields")]
            public object CustomFields { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// Shipping method attached to a delivery. Among its related records only DeliveryTime is
        /// typed. Prices is a List&lt;object&gt; and needs a JSON array or null, and the remaining
        /// relations stay raw tokens.
        /// </summary>
        public class ShippingMethod
        {
            [JsonProperty("extensions")]
            public object Extensions { get; set; }

            [JsonProperty("_uniqueIdentifier")]
            public string UniqueIdentifier { get; set; }

            [JsonProperty("versionId")]
            public string VersionId { get; set; }

            [JsonProperty("translated")]
            public object Translated { get; set; }

            [JsonProperty("createdAt")]
            public DateTime? CreatedAt { get; set; }

            [JsonProperty("updatedAt")]
            public DateTime? UpdatedAt { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("active")]
            public bool? Active { get; set; }

            [JsonProperty("position")]
            public int? Position { get; set; }

            [JsonProperty("description")]
            public string Description { get; set; }

            [JsonProperty("trackingUrl")]
            public string TrackingUrl { get; set; }

            [JsonProperty("deliveryTimeId")]
            public string DeliveryTimeId { get; set; }

            /// <summary>
            /// Typed, so the delivery time's Min, Max and Unit can be read without token access.
            /// </summary>
            [JsonProperty("deliveryTime")]
            public DeliveryTime DeliveryTime { get; set; }

            [JsonProperty("translations")]
            public object Translations { get; set; }

            [JsonProperty("orderDeliveries")]
            public object OrderDeliveries { get; set; }

            [JsonProperty("salesChannelDefaultAssignments")]
            public object SalesChannelDefaultAssignments { get; set; }


            [JsonProperty("salesChannels")]
            public object SalesChannels { get; set; }

            [JsonProperty("availabilityRule")]
            public object AvailabilityRule { get; set; }

            [JsonProperty("availabilityRuleId")]
            public string AvailabilityRuleId { get; set; }

            [JsonProperty("prices")]
            public List<object> Prices { get; set; }

            [JsonProperty("mediaId")]
            public string MediaId { get; set; }

            [JsonProperty("taxId")]
            public string TaxId { get; set; }

            [JsonProperty("media")]
            public object Media { get; set; }

            [JsonProperty("tags")]
            public object Tags { get; set; }

            [JsonProperty("taxType")]
            public string TaxType { get; set; }

            [JsonProperty("technicalName")]
            public string TechnicalName { get; set; }

            [JsonProperty("tax")]
            public object Tax { get; set; }

            [JsonProperty("appShippingMethod")]
            public object AppShippingMethod { get; set; }

            [JsonProperty("customFields")]
            public object CustomFields { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// Min and Max are int? and Unit is a string. For example, {"min": 1, "max": 3, "unit":
        /// "day"} reads as Min 1, Max 3 and Unit "day". Nothing here checks Min against Max or
        /// validates the unit.
        /// </summary>
        public class DeliveryTime
        {
            [JsonProperty("extensions")]
            public object Extensions { get; set; }

            [JsonProperty("_uniqueIdentifier")]
            public string UniqueIdentifier { get; set; }

            [JsonProperty("versionId")]
            public string VersionId { get; set; }

            [JsonProperty("translated")]
            public object Translated { get; set; }

            [JsonProperty("createdAt")]
            public DateTime? CreatedAt { get; set; }

            [JsonProperty("updatedAt")]
            public DateTime? UpdatedAt { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("min")]
            public int? Min { get; set; }

            [JsonProperty("max")]
            public int? Max { get; set; }

            [JsonProperty("unit")]
            public string Unit { get; set; }

            [JsonProperty("shippingMethods")]
            public object ShippingMethods { get; set; }

            [JsonProperty("translations")]
            public object Translations { get; set; }

            [JsonProperty("products")]
            public object Products { get; set; }

            [JsonProperty("customFields")]
            public object CustomFields { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// A document linked to the order. Unlike most records here it has no updatedAt key. Its
        /// Config, when present, is read into DocumentConfig.
        /// </summary>
        public class Document
        {
            [JsonProperty("extensions")]
            public object Extensions { get; set; }

            [JsonProperty("_uniqueIdentifier")]
            public string UniqueIdentifier { get; set; }

            [JsonProperty("versionId")]
            public string VersionId { get; set; }

            [JsonProperty("createdAt")]
            public DateTime? CreatedAt { get; set; }

            [JsonProperty("orderId")]
            public string OrderId { get; set; }

            [JsonProperty("orderVersionId")]
            public string OrderVersionId { get; set; }

            [JsonProperty("documentTypeId")]
            public string DocumentTypeId { get; set; }

            [JsonProperty("documentMediaFileId")]
            public string DocumentMediaFileId { get; set; }

            [JsonProperty("fileType")]
            public string FileType { get; set; }

            [JsonProperty("deepLinkCode")]
            public string DeepLinkCode { get; set; }

            [JsonProperty("documentNumber")]
            public string DocumentNumber { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }

            /// <summary>
            /// Null when the document JSON has no config key or holds a null value there.
            /// </summary>
            [JsonProperty("config")]
            public DocumentConfig Config { get; set; }
        }

        /// <summary>
        /// Document.Extensions is typed object, so this class is filled only through an explicit
        /// conversion of that token.
        /// </summary>
        public class DocumentExtensions
        {
            [JsonProperty("foreignKeys")]
            public ForeignKeysExtension ForeignKeys { get; set; }
        }

        /// <summary>
        /// Settings stored with a document. DisplayPrices is a plain bool, so an absent key reads
        /// as false and a JSON null fails under default settings. DocumentDate is nullable, and the
        /// company and bank fields are plain strings read as sent.
        /// </summary>
        public class DocumentConfig
        {
            [JsonProperty("extensions")]
            public object Extensions { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("displayPrices")]
            public bool DisplayPrices { get; set; }

            /// <summary>
            /// Logo is read into the small Media class, which keeps only file name, extension,
            /// size, path and id.
            /// </summary>
            [JsonProperty("logo")]
            public Media Logo { get; set; }

            [JsonProperty("documentNumber")]
            public string DocumentNumber { get; set; }

            [JsonProperty("documentDate")]
            public DateTime? DocumentDate { get; set; }

            [JsonProperty("companyAddress")]
            public string CompanyAddress { get; set; }

            [JsonProperty("companyName")]
            public string CompanyName { get; set; }

            [JsonProperty("companyEmail")]
            public string CompanyEmail { get; set; }

            [JsonProperty("vatId")]
            public string VatId { get; set; }

            [JsonProperty("bankName")]
            public string BankName { get; set; }

            [JsonProperty("bankIban")]
            public string BankIban { get; set; }
        }

        /// <summary>
        /// Extension shape for a document config. DocumentConfig.Extensions is object, so this
        /// class is filled only by explicit conversion.
        /// </summary>
        public class DocumentConfigExtensions
        {
            [JsonProperty("foreignKeys")]
            public ForeignKeysExtension ForeignKeys { get; set; }
        }

        /// <summary>
        /// Rounding settings used by both ItemRounding and TotalRounding. Decimals, Interval and
        /// RoundForNet are non-nullable, so absent keys read as 0, 0 and false. A zero Interval
        /// matters to any code that divides by it.
        /// </summary>
        public class RoundingConfig
        {
            [JsonProperty("extensions")]
            public List<object> Extensions { get; set; }

            [JsonProperty("decimals")]
            public int Decimals { get; set; }

            [JsonProperty("interval")]
            public decimal Interval { get; set; }

            [JsonProperty("roundForNet")]
            public bool RoundForNet { get; set; }

            [JsonProperty("apiAlias")]
            public string ApiAlias { get; set; }
        }

        /// <summary>
        /// Keeps five keys of a media record. Any other key in the JSON object is dropped under
        /// default settings.
        /// </summary>
        public class Media
        {
            [JsonProperty("fileName")]
            public string FileName { get; set; }

            [JsonProperty("fileExtension")]
            public string FileExtension { get; set; }

            /// <summary>
            /// long, so values above int.MaxValue still read correctly. A missing key reads as 0.
            /// </summary>
            [JsonProperty("fileSize")]
            public long FileSize { get; set; }

            [JsonProperty("path")]
            public string Path { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }
        }

        /// <summary>
        /// Fixed set of order-level custom field keys, all prefixed cbax in the JSON. The string
        /// fields read as null when missing, and CbaxStatistics is a nested object read into its
        /// own class.
        /// </summary>
        public class CustomFields
        {
            [JsonProperty("cbaxExternalOrderOrdernumber")]
            public string CbaxExternalOrderOrdernumber { get; set; }

            [JsonProperty("cbaxExternalOrderCarrier")]
            public string CbaxExternalOrderCarrier { get; set; }

            [JsonProperty("cbaxExternalOrderCarrierExpanded")]
            public string CbaxExternalOrderCarrierExpanded { get; set; }

            [JsonProperty("cbaxExternalOrderInternalComment")]
            public string CbaxExternalOrderInternalComment { get; set; }

            [JsonProperty("cbaxExternalOrderPaymentInstruction")]
            public string CbaxExternalOrderPaymentInstruction { get; set; }

            [JsonProperty("cbaxStatistics")]
            public CbaxStatistics CbaxStatistics { get; set; }
        }

        /// <summary>
        /// All three single values are decimal?, so a missing or null statistic reads as null
        /// rather than 0.
        /// </summary>
        public class CbaxStatistics
        {
            [JsonProperty("profitGross")]
            public decimal? ProfitGross { get; set; }

            [JsonProperty("profitNet")]
            public decimal? ProfitNet { get; set; }

            [JsonProperty("tax")]
            public decimal? Tax { get; set; }

            /// <summary>
            /// A list, not a single value: the JSON must give an array here, so [19, 7] reads as
            /// two decimals and a lone number would not read into the list. Elements are
            /// non-nullable decimal, so a null inside the array fails under default settings.
            /// </summary>
            [JsonProperty("taxRate")]
            public List<decimal> TaxRate { get; set; }
        }
    }
}
