/*
 * Maps Stripe balance-transaction lists through Newtonsoft.Json: a page wrapper holds the items
 * and the has_more flag, and each item carries the mapped response fields. Each item also has
 * properties without JsonProperty that are filled from separate charge and PaymentIntent data;
 * until then they keep their defaults. Amounts are nullable longs, so a missing amount is null
 * rather than 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>Stripe-Antworten (GET /v1/balance_transactions) samt Anreicherung aus Charge und PaymentIntent.</summary>
    public class StripeApi
    {
        public class BalanceTransactionList
        {
            /// <summary>
            /// Starts empty, so an empty page can still be iterated without a null check.
            /// </summary>
            [JsonProperty("data")] public List<BalanceTransaction> Data { get; set; } = new List<BalanceTransaction>();
            /// <summary>
            /// True when Stripe holds more items than this page. A caller paging through the list
            /// must request again until it is false.
            /// </summary>
            [JsonProperty("has_more")] public bool HasMore { get; set; }
        }

        public class BalanceTransaction
        {
            [JsonProperty("id")] public string Id { get; set; }
            [JsonProperty("object")] public string ObjectType { get; set; }
            [JsonProperty("source")] public string Source { get; set; }
            /// <summary>
            /// Unix time in seconds as Stripe sends it, not a DateTime; CreatedDate holds a text
            /// form that is set outside the JSON mapping.
            /// </summary>
            [JsonProperty("created")] public long Created { get; set; }
            /// <summary>
            /// Amount and Fee are nullable values in minor units: for a two-decimal currency, 1050
            /// means 10.50, and null means the key was missing.
            /// </summary>
            [JsonProperty("amount")] public long? Amount { get; set; }
            [JsonProperty("fee")] public long? Fee { get; set; }
            [JsonProperty("currency")] public string Currency { get; set; }
            [JsonProperty("description")] public string Description { get; set; }
            [JsonProperty("status")] public string Status { get; set; }
            [JsonProperty("type")] public string Type { get; set; }
            [JsonProperty("statement_descriptor")] public string statement_descriptor { get; set; }
            [JsonProperty("automatic")] public bool Automatic { get; set; }
            [JsonProperty("balance_transaction")] public string BalanceTransactionBalance { get; set; }
            [JsonProperty("failure_balance_transaction")] public string FailureBalanceTransaction { get; set; }
            [JsonProperty("failure_code")] public string FailureCode { get; set; }
            [JsonProperty("failure_message")] public string FailureMessage { get; set; }
            [JsonProperty("livemode")] public bool LiveMode { get; set; }
            /// <summary>
            /// Declared as object, so Newtonsoft.Json leaves the metadata as a JObject instead of a
            /// typed map.
            /// </summary>
            [JsonProperty("metadata")] public object Metadata { get; set; }
            [JsonProperty("method")] public string Method { get; set; }
            [JsonProperty("reconciliation_status")] public string ReconciliationStatus { get; set; }
            [JsonProperty("source_type")] public string SourceType { get; set; }

            // Anreicherung aus /v1/charges/{source} und /v1/payment_intents/{id}
            public JObject ChargeObject { get; set; }
            public string ChargeId { get; set; }
            public string CreatedDate { get; set; }
            /// <summary>
            /// ChargeMetadata and ChargeOutcome have no initializer, so they are null until filled,
            /// unlike Metadata above, which comes from the JSON.
            /// </summary>
            public Dictionary<string, string> ChargeMetadata { get; set; }
            public long AmountRefunded { get; set; }
            public bool Captured { get; set; }
            public Dictionary<string, string> ChargeOutcome { get; set; }
            public string ChargeDescription { get; set; }
            public JObject PaymentIntentObject { get; set; }
            public decimal PaymentIntentTax { get; set; }
            public string PaymentMethodTypes { get; set; }
            public string ShippingName { get; set; }
            public string ShippingPhone { get; set; }
            public string ShippingCity { get; set; }
            public string ShippingCountry { get; set; }
            public string ShippingLine1 { get; set; }
            public string ShippingLine2 { get; set; }
            public string ShippingPostalCode { get; set; }
            public string ShippingState { get; set; }
        }
    }
}
