/*
 * Maps a Klarna order-management response through Newtonsoft.Json, with nested types for the
 * payment method, addresses, captures and their order lines. Amounts are whole numbers in minor
 * units. Dates parse to nullable DateTime, so a missing timestamp is null rather than a default
 * date. Each capture holds its own order lines plus a fee value that has no JSON mapping.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>Klarna-Bestellung (Order Management GET /ordermanagement/v1/orders/{id}); Betraege in Cent.</summary>
    public class KlarnaApi
    {
        [JsonProperty("created_at")] public DateTime? CreatedAt { get; set; }
        [JsonProperty("expires_at")] public DateTime? ExpiresAt { get; set; }
        [JsonProperty("merchant_reference1")] public string MerchantReference1 { get; set; }
        [JsonProperty("klarna_reference")] public string KlarnaReference { get; set; }
        /// <summary>
        /// In minor units, so 1999 means 19.99 in PurchaseCurrency. The property is not nullable,
        /// so a missing key reads as 0.
        /// </summary>
        [JsonProperty("captured_amount")] public long CapturedAmount { get; set; }
        [JsonProperty("refunded_amount")] public long RefundedAmount { get; set; }
        [JsonProperty("status")] public string Status { get; set; }
        [JsonProperty("initial_payment_method")] public KlarnaZahlungsmethode InitialPaymentMethod { get; set; }
        [JsonProperty("purchase_currency")] public string PurchaseCurrency { get; set; }
        [JsonProperty("purchase_country")] public string PurchaseCountry { get; set; }
        [JsonProperty("locale")] public string Locale { get; set; }
        [JsonProperty("billing_address")] public KlarnaAdresse BillingAddress { get; set; }
        [JsonProperty("shipping_address")] public KlarnaAdresse ShippingAddress { get; set; }
        /// <summary>
        /// Empty by default, so iterating the captures works when the key is absent.
        /// </summary>
        [JsonProperty("captures")] public List<KlarnaCapture> Captures { get; set; } = new List<KlarnaCapture>();

        public class KlarnaZahlungsmethode
        {
            [JsonProperty("description")] public string Description { get; set; }
        }

        public class KlarnaAdresse
        {
            [JsonProperty("title")] public string Title { get; set; }
            [JsonProperty("given_name")] public string GivenName { get; set; }
            [JsonProperty("family_name")] public string FamilyName { get; set; }
            [JsonProperty("street_address")] public string StreetAddress { get; set; }
            [JsonProperty("street_address2")] public string StreetAddress2 { get; set; }
            [JsonProperty("postal_code")] public string PostalCode { get; set; }
            [JsonProperty("city")] public string City { get; set; }
            [JsonProperty("region")] public string Region { get; set; }
            [JsonProperty("country")] public string Country { get; set; }
        }

        public class KlarnaCapture
        {
            [JsonProperty("capture_id")] public string CaptureId { get; set; }
            /// <summary>
            /// Null when the response omits the capture time, so code that sorts or filters
            /// captures by date must handle that case.
            /// </summary>
            [JsonProperty("captured_at")] public DateTime? CapturedAt { get; set; }
            [JsonProperty("order_lines")] public List<KlarnaBestellposition> OrderLines { get; set; } = new List<KlarnaBestellposition>();
            /// <summary>Gebuehr der Capture aus den Settlements (nicht Teil der Order-Antwort).</summary>
            public decimal Gebuehr { get; set; }
        }

        public class KlarnaBestellposition
        {
            /// <summary>
            /// Nullable, so an order line without a quantity reads as null instead of 0 and callers
            /// must choose a fallback.
            /// </summary>
            [JsonProperty("quantity")] public int? Quantity { get; set; }
            [JsonProperty("quantity_unit")] public string QuantityUnit { get; set; }
            /// <summary>
            /// UnitPrice and TotalAmount are in minor units like the order totals. They are not
            /// nullable, so a missing key gives 0.
            /// </summary>
            [JsonProperty("unit_price")] public long UnitPrice { get; set; }
            [JsonProperty("total_amount")] public long TotalAmount { get; set; }
            /// <summary>
            /// Nullable, unlike TotalTaxAmount, so a line without a rate has a null rate while its
            /// tax amount is 0.
            /// </summary>
            [JsonProperty("tax_rate")] public long? TaxRate { get; set; }
            [JsonProperty("total_tax_amount")] public long TotalTaxAmount { get; set; }
        }
    }
}
