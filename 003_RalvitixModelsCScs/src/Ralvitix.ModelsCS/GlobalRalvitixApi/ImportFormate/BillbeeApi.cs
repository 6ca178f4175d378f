/*
 * Maps JSON from the Billbee API onto plain classes that Newtonsoft.Json fills by property name,
 * all nested inside BillbeeApi. Responses come in envelopes that carry ErrorCode, ErrorMessage and
 * ErrorDescription beside the payload: Pagination holds Paging counters, RootobjectBelege wraps
 * one invoice record in Belege, and Rootobject wraps an order in Data. Data links the customer,
 * addresses, items, payments and fees, and adds read-only helpers that derive a storage country, a
 * payment id, a full invoice number and a weight from the fetched fields. No type holds shared
 * state, and no call order is required.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>
    /// Serves only as a container, so every nested type is addressed as BillbeeApi.X; the outer
    /// class itself has no members beyond its empty constructor.
    /// </summary>
    public class BillbeeApi
    {
        public BillbeeApi() { }
        /// <summary>
        /// Envelope for paged list responses; Paging is null when the response carries no paging
        /// block, and the error fields describe a failed request.
        /// </summary>
        public class Pagination
        {
            public Paging? Paging { get; set; }
            public object ErrorMessage { get; set; }
            public long? ErrorCode { get; set; }
            public string? ErrorDescription { get; set; }
        }

        public class Paging
        {
            public long Page { get; set; }
            public long TotalPages { get; set; }
            public long TotalRows { get; set; }
            public long PageSize { get; set; }
        }
        /// <summary>
        /// Name starts as an empty string, so it is never null unless the JSON explicitly sets it
        /// to null.
        /// </summary>
        public class ZahlungsartBillbee
        {
            public float Id { get; set; }
            public string Name { get; set; } = string.Empty;
        }
        /// <summary>
        /// Envelope for a single invoice lookup; Data is null when the response has no payload, for
        /// example alongside a non-zero ErrorCode.
        /// </summary>
        public class RootobjectBelege
        {
            public object ErrorMessage { get; set; }
            public int ErrorCode { get; set; }
            public string? ErrorDescription { get; set; }
            public Belege? Data { get; set; }
        }
        public class Belege
        {
            public string? InvoiceNumber { get; set; }
            public string? Type { get; set; }
            public string? Title { get; set; }
            public string? Salutation { get; set; }
            public string? LastName { get; set; }
            public string? FirstName { get; set; }
            public string? Company { get; set; }
            public long? CustomerNumber { get; set; }
            public long? DebtorNumber { get; set; }
            public DateTime? InvoiceDate { get; set; }
            public decimal? TotalNet { get; set; }
            public string? Currency { get; set; }
            public decimal? TotalGross { get; set; }
            public long? PaymentTypeId { get; set; }
            public string? OrderNumber { get; set; }
            public string? TransactionId { get; set; }
            public string? Email { get; set; }
            public string? ShopName { get; set; }
            /// <summary>
            /// Typed as object, so Newtonsoft stores whatever JSON arrives here as a JToken (array,
            /// object or primitive) and callers must inspect it themselves.
            /// </summary>
            public object Positions { get; set; }
            public DateTime? PayDate { get; set; }
            public long? VatMode { get; set; }
            public long? BillbeeId { get; set; }
            public string? ShippingCountry { get; set; }
            /// <summary>
            /// The attribute names the same key the property already has, so the mapping is
            /// explicit. The array has no initializer and stays null when the key is missing.
            /// </summary>
            [JsonProperty("AdditionalFees")]
            public AdditionalFee[] AdditionalFees { get; set; }
            public string? MerchantVatId { get; set; }
            public string? CustomerVatId { get; set; }
            public VatFlags? VatFlags { get; set; }
            public string? PDFDOWNLOADURL { get; set; }
        }
        /// <summary>
        /// Unlike Data, CreatedAt, ShippedAt and PayedAt are non-nullable DateTime here, so a JSON
        /// null for one of them makes Newtonsoft throw rather than store null.
        /// </summary>
        public class Rootobject
        {
            public object ErrorMessage { get; set; }
            public int ErrorCode { get; set; }
            public string? ErrorDescription { get; set; }
            public float RebateDifference { get; set; }
            public object[] ShippingIds { get; set; }
            public bool AcceptLossOfReturnRight { get; set; }
            public string? Id { get; set; }
            public string? OrderNumber { get; set; }
            public int State { get; set; }
            public int VatMode { get; set; }
            public DateTime CreatedAt { get; set; }
            public DateTime ShippedAt { get; set; }
            public object ConfirmedAt { get; set; }
            public DateTime PayedAt { get; set; }
            public string? SellerComment { get; set; }
            public Data Data { get; set; }
        }

        /// <summary>
        /// Order payload with mostly nullable fields, so a missing or null JSON value leaves the
        /// property null instead of failing deserialization.
        /// </summary>
        public class Data
        {

            /// <summary>
            /// Prefers DeliverySourceCountryCode unless it is null, empty or whitespace, then the
            /// shipping address's CountryISO2, then its Country, then an empty string. Example:
            /// source "  " and CountryISO2 "DE" gives "DE". An empty-string CountryISO2 is returned
            /// as is, because ?? skips only null.
            /// </summary>
            public string? Lagerland => !string.IsNullOrWhiteSpace(DeliverySourceCountryCode) ? DeliverySourceCountryCode : (ShippingAddress?.CountryISO2) ?? (ShippingAddress?.Country) ?? string.Empty;
            /// <summary>
            /// Returns the TransactionId of the first payment, in array order, whose TransactionId
            /// is not blank. Null entries are skipped, and the result is null when Payments is null
            /// or no entry qualifies. Example: [null, {TransactionId:""}, {TransactionId:"T1"}]
            /// gives "T1".
            /// </summary>
            public string? ZahlungsId
            {
                get
                {
                    if (Payments == null) return null;
                    foreach (var p in Payments)
                    {
                        if (p == null) continue;
                        if (!string.IsNullOrWhiteSpace(p.TransactionId))
                            return p.TransactionId;
                    }
                    return null;
                }
            }
            public float? RebateDifference { get; set; }
            public Shippingid[]? ShippingIds { get; set; }
            public bool AcceptLossOfReturnRight { get; set; }
            public string? Id { get; set; }
            public string? OrderNumber { get; set; }
            public long? State { get; set; }
            public long? VatMode { get; set; }
            public DateTime? CreatedAt { get; set; }
            public DateTime? ShippedAt { get; set; }
            public object ConfirmedAt { get; set; }
            public DateTime? PayedAt { get; set; }
            public string? SellerComment { get; set; }
            public Comment[]? Comments { get; set; }
            public string? InvoiceNumberPrefix { get; set; }
            public object InvoiceNumberPostfix { get; set; }
            public string? InvoiceNumber { get; set; }
            [Display(Name = "Rechnungsnummer")]
            public string Rechnungsnummer => InvoiceNumberPrefix+InvoiceNumber;
            public DateTime? InvoiceDate { get; set; }
            public Invoiceaddress? InvoiceAddress { get; set; }
            public Shippingaddress? ShippingAddress { get; set; }
            public long? PaymentMethod { get; set; }
            public decimal? ShippingCost { get; set; }
            public decimal? TotalCost { get; set; }
            public float? AdjustmentCost { get; set; }
            public object AdjustmentReason { get; set; }
            public Orderitem[]? OrderItems { get; set; }
            public string? Currency { get; set; }
            public Seller? Seller { get; set; }
            public object Buyer { get; set; }
            public object UpdatedAt { get; set; }
            public decimal? TaxRate1 { get; set; }
            public float? TaxRate2 { get; set; }
            public string? BillBeeOrderId { get; set; }
            public object BillBeeParentOrderId { get; set; }
            public string? VatId { get; set; }
            public string? InvoiceCustomerVatId { get; set; }
            public decimal? InvoiceTotalNet { get; set; }
            public decimal? InvoiceTotalGross { get; set; }
            public string[]? Tags { get; set; }
            public decimal? ShipWeightKg { get; set; }
            /// <summary>
            /// Scales ShipWeightKg by 1000, so 1.25 becomes 1250. A missing weight returns 0, not
            /// null, so callers never see null despite the nullable return type.
            /// </summary>
            public decimal? Gewicht()
            {
                if (this.ShipWeightKg == null)
                    return 0;
                return this.ShipWeightKg * 1000;
            }
            public object LanguageCode { get; set; }
            public float? PaidAmount { get; set; }
            public object ShippingProfileId { get; set; }
            public long? ShippingProviderId { get; set; }
            public long? ShippingProviderProductId { get; set; }
            public string? ShippingProviderName { get; set; }
            public string? ShippingProviderProductName { get; set; }
            public object ShippingProfileName { get; set; }
            public object PaymentInstruction { get; set; }
            public object IsCancelationFor { get; set; }
            public string? PaymentTransactionId { get; set; }
            public string? DistributionCenter { get; set; }
            public string? DeliverySourceCountryCode { get; set; }
            public string? CustomInvoiceNote { get; set; }
            public string? CustomerNumber { get; set; }
            public string? PaymentReference { get; set; }
            public object ShippingServices { get; set; }
            /// <summary>
            /// Nested customer record; its DefaultMailAddress and DefaultPhone1 use the same
            /// Id/TypeId/TypeName/SubType/Value shape as MetaData entries.
            /// </summary>
            public Customer? Customer { get; set; }
            public History[]? History { get; set; }
            public Payment[]? Payments { get; set; }
            [JsonProperty("AdditionalFees")]
            public AdditionalFee[] AdditionalFees { get; set; }
            public DateTime? LastModifiedAt { get; set; }
            public object ArchivedAt { get; set; }
            public object RestoredAt { get; set; }
            public long? ApiAccountId { get; set; }
            public string? ApiAccountName { get; set; }
            public string? MerchantVatId { get; set; }
            public string? CustomerVatId { get; set; }
            public bool IsFromBillbeeApi { get; set; }
            public string? WebUrl { get; set; }
        }

        public class Customer
        {
            public long? Id { get; set; }
            public string? Name { get; set; }
            public string? Email { get; set; }
            public string? Tel1 { get; set; }
            public object Tel2 { get; set; }
            public long? Number { get; set; }
            public long? PriceGroupId { get; set; }
            public long? LanguageId { get; set; }
            public Defaultmailaddress? DefaultMailAddress { get; set; }
            public object DefaultCommercialMailAddress { get; set; }
            public object DefaultStatusUpdatesMailAddress { get; set; }
            public Defaultphone1? DefaultPhone1 { get; set; }
            public object DefaultPhone2 { get; set; }
            public object DefaultFax { get; set; }
            public string? VatId { get; set; }
            public long? Type { get; set; }
            public Metadata[]? MetaData { get; set; }
            public object ArchivedAt { get; set; }
            public DateTime? RestoredAt { get; set; }
        }

        /// <summary>
        /// Shares its shape with Defaultphone1 and Metadata, but each is a separate type, so values
        /// are not assignable between them without copying.
        /// </summary>
        public class Defaultmailaddress
        {
            public long? Id { get; set; }
            public long? TypeId { get; set; }
            public string? TypeName { get; set; }
            public string? SubType { get; set; }
            public string? Value { get; set; }
        }

        public class Defaultphone1
        {
            public long? Id { get; set; }
            public long? TypeId { get; set; }
            public string? TypeName { get; set; }
            public string? SubType { get; set; }
            public string? Value { get; set; }
        }

        public class Metadata
        {
            public long? Id { get; set; }
            public long? TypeId { get; set; }
            public string? TypeName { get; set; }
            public string? SubType { get; set; }
            public string? Value { get; set; }
        }

        /// <summary>
        /// One shipment entry per tracking id; the same order can list several in ShippingIds.
        /// </summary>
        public class Shippingid
        {
            public long? BillbeeId { get; set; }
            public string? ShippingId { get; set; }
            public string? Shipper { get; set; }
            public DateTime? Created { get; set; }
            public string? TrackingUrl { get; set; }
            public long? ShippingProviderId { get; set; }
            public long? ShippingProviderProductId { get; set; }
            public long? ShippingCarrier { get; set; }
            public long? ShipmentType { get; set; }
        }

        public class Comment
        {
            public long? Id { get; set; }
            public bool FromCustomer { get; set; }
            public string? Text { get; set; }
            public string? Name { get; set; }
            public DateTime? Created { get; set; }
        }

        /// <summary>
        /// Billing address with two display helpers that join name and street parts for tabular
        /// output.
        /// </summary>
        public class Invoiceaddress
        {
            public long? BillbeeId { get; set; }
            public string? FirstName { get; set; }
            public string? LastName { get; set; }
            [Display(Name = "Rechnungsadresse Name")]
            public string Rechnungsadresse_Name => FirstName + " " + LastName;
            public string? Company { get; set; }
            public object NameAddition { get; set; }
            public string? Street { get; set; }
            public string? HouseNumber { get; set; }
            [Display(Name = "Rechnungsadresse Strasse und Nummer")]
            public string Rechnungsadresse_Strasse_und_Nummer => Street + " " + HouseNumber;
            public string? Zip { get; set; }
            public string? City { get; set; }
            public string? CountryISO2 { get; set; }
            public string? Country { get; set; }
            public string? Line2 { get; set; }
            public string? Email { get; set; }
            public string? State { get; set; }
            public string? Phone { get; set; }
        }

        public class Shippingaddress
        {
            public long? BillbeeId { get; set; }
            public string? FirstName { get; set; }
            public string? LastName { get; set; }
            [Display(Name = "Lieferadresse_Name")]
            public string Lieferadresse_Name => FirstName + " " + LastName;
            public string? Company { get; set; }
            public object NameAddition { get; set; }
            public string? Street { get; set; }
            public string? HouseNumber { get; set; }
            [Display(Name = "Lieferadresse_Strasse_und_Nummer")]
            public string Lieferadresse_Strasse_und_Nummer => Street + " " + (HouseNumber ?? String.Empty);
            public string? Zip { get; set; }
            public string? City { get; set; }
            public string? CountryISO2 { get; set; }
            public string? Country { get; set; }
            public string? Line2 { get; set; }
            public string? Email { get; set; }
            public string? State { get; set; }
            public string? Phone { get; set; }
        }

        /// <summary>
        /// Line item of an order; the prices and tax are float while the order totals are decimal,
        /// so values crossing between them are converted.
        /// </summary>
        public class Orderitem
        {
            public long? BillbeeId { get; set; }
            public string? TransactionId { get; set; }
            public Product? Product { get; set; }
            public float? Quantity { get; set; }
            public float? TotalPrice { get; set; }
            public float? TaxAmount { get; set; }
            /// <summary>
            /// Casts the float tax to decimal, then rounds to 2 places with Math.Round's default
            /// midpoint-to-even rule: 19.125 becomes 19.12, not 19.13. A null TaxAmount yields
            /// null.
            /// </summary>
            public decimal? FormatiereUStBetrag1()
            {
                if (this.TaxAmount == null)
                    return null;
                return Math.Round((decimal)this.TaxAmount, 2);
            }
            public long? TaxIndex { get; set; }
            public float? Discount { get; set; }
            public Attribute[]? Attributes { get; set; }
            public bool GetPriceFromArticleIfAny { get; set; }
            public bool IsCoupon { get; set; }
            public object ShippingProfileId { get; set; }
            public bool DontAdjustStock { get; set; }
            public float? UnrebatedTotalPrice { get; set; }
            public object SerialNumber { get; set; }
            public string? InvoiceSKU { get; set; }
        }

        /// <summary>
        /// Extra fee line shared by Belege and Data. Each JsonProperty repeats the property's own
        /// name, so the key mapping stays fixed even if a property is renamed.
        /// </summary>
        public class AdditionalFee
        {
            [JsonProperty("Type")]
            public string? Type { get; set; }

            [JsonProperty("Gross")]
            public decimal? Gross { get; set; }

            [JsonProperty("Net")]
            public decimal? Net { get; set; }

            [JsonProperty("VatAmount")]
            public decimal? VatAmount { get; set; }

            [JsonProperty("VatRate")]
            public decimal? VatRate { get; set; }
        }

        /// <summary>
        /// Boolean switches and source fields delivered with an invoice to describe how VAT was
        /// decided; nothing in these classes evaluates them.
        /// </summary>
        public class VatFlags
        {
            public bool ThirdPartyCountry { get; set; }
            public bool SrcCountryIsEqualToDstCountry { get; set; }
            public bool CustomerHasVatId { get; set; }
            public bool EuDeliveryThresholdExceeded { get; set; }
            public bool OssEnabled { get; set; }
            public bool SellerIsRegisteredInDstCountry { get; set; }
            public bool OrderDistributionCountryIsEmpty { get; set; }
            public bool UserProfileCountryIsEmpty { get; set; }
            public bool SetIglWhenVatIdIsAvailableEnabled { get; set; }
            public string? RatesFrom { get; set; }
            public string? VatIdFrom { get; set; }
            public bool IsDistanceSale { get; set; }
        }

        /// <summary>
        /// BillbeeShopId starts at 0, so it stays 0 when the JSON omits the key, but an explicit
        /// JSON null overwrites it with null.
        /// </summary>
        public class Seller
        {
            public string? Platform { get; set; }
            public string? BillbeeShopName { get; set; }
            public string? Id { get; set; }
            public object Nick { get; set; }
            public object FirstName { get; set; }
            public object LastName { get; set; }
            public string? FullName { get; set; }
            public string? Email { get; set; }
            public long? BillbeeShopId { get; set; } = 0;
        }

        /// <summary>
        /// Type defaults to 0 the same way: an omitted key keeps 0, while a JSON null sets null. Id
        /// and OldId are untyped and arrive as whatever token the JSON holds.
        /// </summary>
        public class Product
        {
            public object OldId { get; set; }
            public object Id { get; set; }
            public string? Title { get; set; }
            public long? Weight { get; set; }
            public string? SKU { get; set; }
            public string? SkuOrId { get; set; }
            public bool? IsDigital { get; set; }
            public object Images { get; set; }
            public string? EAN { get; set; }
            public object PlatformData { get; set; }
            public string? TARICCode { get; set; }
            public string? CountryOfOrigin { get; set; }
            public long? BillbeeId { get; set; }
            public long? Type { get; set; } = 0;
        }

        public class Attribute
        {
            public string? Id { get; set; }
            public string? Name { get; set; }
            public string? Value { get; set; }
            public float? Price { get; set; }
        }

        /// <summary>
        /// One entry of the order's event log; the entries are stored as received, with no ordering
        /// applied here.
        /// </summary>
        public class History
        {
            public DateTime? Created { get; set; }
            public string? EventTypeName { get; set; }
            public string? Text { get; set; }
            public object EmployeeName { get; set; }
            public long? TypeId { get; set; }
        }

        /// <summary>
        /// ZahlungsId on Data reads TransactionId from these entries in array order, so the first
        /// payment with a non-blank id wins.
        /// </summary>
        public class Payment
        {
            public long? BillbeeId { get; set; }
            public string? TransactionId { get; set; }
            public DateTime? PayDate { get; set; }
            public long? PaymentType { get; set; }
            public string? SourceTechnology { get; set; }
            public string? SourceText { get; set; }
            public float? PayValue { get; set; }
            public string? Purpose { get; set; }
            public string? Name { get; set; }
        }
    }
}
