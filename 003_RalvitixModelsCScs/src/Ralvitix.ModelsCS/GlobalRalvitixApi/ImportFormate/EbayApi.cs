/*
 * Models the JSON of two marketplace API responses as classes nested in EbayApi, which holds no
 * members of its own: an order list, and a finances list of transactions and payouts. No property
 * carries a rename attribute, so each name must match its JSON key under the deserializer's naming
 * rules. Order amounts arrive as text in Money, while transaction and payout amounts are decimals
 * in MoneyPayment and PayoutAmount. When a key is missing, properties without initializers stay
 * null and DateTime properties stay DateTime.MinValue.
 */
using System.Collections.Generic;
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class EbayApi
    {
        /// <summary>
        /// Holds the order list together with the Total, Limit and Offset counts from the response,
        /// and nothing here checks that Orders.Count fits these numbers.
        /// </summary>
        public class OrderApiResponse
        {
            public string Href { get; set; }
            public int Total { get; set; }
            public int Limit { get; set; }
            public int Offset { get; set; }
            /// <summary>
            /// Orders has no initializer, so it is null rather than empty when the payload has no
            /// orders key.
            /// </summary>
            public List<Order> Orders { get; set; }
        }

        /// <summary>
        /// Nested objects such as Buyer, PricingSummary or CancelStatus are null when their keys
        /// are absent, so a read like Buyer.Username needs a null check first.
        /// </summary>
        public class Order
        {
            public string OrderId { get; set; }
            public string LegacyOrderId { get; set; }
            public DateTime CreationDate { get; set; }
            public DateTime LastModifiedDate { get; set; }
            public string OrderFulfillmentStatus { get; set; }
            public string OrderPaymentStatus { get; set; }
            public string SellerId { get; set; }
            public Buyer Buyer { get; set; }
            public PricingSummary PricingSummary { get; set; }
            public CancelStatus CancelStatus { get; set; }
            public PaymentSummary PaymentSummary { get; set; }
            public List<FulfillmentInstruction> FulfillmentStartInstructions { get; set; }
            public List<string> FulfillmentHrefs { get; set; }
            public List<LineItem> LineItems { get; set; }
            public string SalesRecordReference { get; set; }
            /// <summary>
            /// TotalFeeBasisAmount here is text-valued Money, unlike
            /// Transaction.TotalFeeBasisAmount, which is a decimal MoneyPayment.
            /// </summary>
            public Money TotalFeeBasisAmount { get; set; }
            public Money TotalMarketplaceFee { get; set; }
        }

        public class Buyer
        {
            public string Username { get; set; }
            public Address TaxAddress { get; set; }
            public BuyerRegistrationAddress BuyerRegistrationAddress { get; set; }
        }

        /// <summary>
        /// Address is reused for the buyer's tax address and for the contact addresses of
        /// BuyerRegistrationAddress and ShipTo, so any change to it affects all three.
        /// </summary>
        public class Address
        {
            public string AddressLine1 { get; set; }
            public string City { get; set; }
            public string PostalCode { get; set; }
            public string CountryCode { get; set; }
        }

        /// <summary>
        /// BuyerRegistrationAddress and ShipTo have the same four properties but are separate
        /// types, so a value of one cannot be assigned to the other without copying field by field.
        /// </summary>
        public class BuyerRegistrationAddress
        {
            public string FullName { get; set; }
            public Address ContactAddress { get; set; }
            public Phone PrimaryPhone { get; set; }
            public string Email { get; set; }
        }

        public class Phone
        {
            public string PhoneNumber { get; set; }
        }

        public class PricingSummary
        {
            public Money PriceSubtotal { get; set; }
            public Money DeliveryCost { get; set; }
            public Money Total { get; set; }
        }

        /// <summary>
        /// Value is kept as text, so any sum needs an explicit parse whose result depends on
        /// culture: "19.99" becomes 19.99 with the invariant culture, but under de-DE, where the
        /// dot is the group separator, the same text parses as 1999.
        /// </summary>
        public class Money
        {
            public string Value { get; set; }
            public string Currency { get; set; }
        }

        public class CancelStatus
        {
            public string CancelState { get; set; }
            /// <summary>
            /// CancelRequests, like PaymentSummary.Refunds and LineItem.AppliedPromotions, is a
            /// List of object, so its entries have no typed shape and hold whatever the
            /// deserializer builds for untyped JSON.
            /// </summary>
            public List<object> CancelRequests { get; set; }
        }

        public class PaymentSummary
        {
            public Money TotalDueSeller { get; set; }
            public List<object> Refunds { get; set; }
            public List<Payment> Payments { get; set; }
        }

        public class Payment
        {
            public string PaymentMethod { get; set; }
            public string PaymentReferenceId { get; set; }
            public DateTime PaymentDate { get; set; }
            public Money Amount { get; set; }
            public string PaymentStatus { get; set; }
        }

        /// <summary>
        /// FulfillmentInstruction and LineItemFulfillmentInstructions both hold minimum and maximum
        /// estimated delivery dates, the first as a list on Order and the second once per line
        /// item, and neither checks that the minimum is not after the maximum.
        /// </summary>
        public class FulfillmentInstruction
        {
            public string FulfillmentInstructionsType { get; set; }
            public DateTime MinEstimatedDeliveryDate { get; set; }
            public DateTime MaxEstimatedDeliveryDate { get; set; }
            public bool EbaySupportedFulfillment { get; set; }
            public ShippingStep ShippingStep { get; set; }
        }

        public class ShippingStep
        {
            public ShipTo ShipTo { get; set; }
            public string ShippingCarrierCode { get; set; }
            public string ShippingServiceCode { get; set; }
        }

        public class ShipTo
        {
            public string FullName { get; set; }
            public Address ContactAddress { get; set; }
            public Phone PrimaryPhone { get; set; }
            public string Email { get; set; }
        }

       
        /// <summary>
        /// Quantity is an int while LineItemCost and Total are text Money values, so combining them
        /// needs a parse first.
        /// </summary>
        public class LineItem
        {
            public string LineItemId { get; set; }
            public string LegacyItemId { get; set; }
            public string LegacyVariationId { get; set; }
            public List<VariationAspect> VariationAspects { get; set; }
            public string Sku { get; set; }
            public string Title { get; set; }
            public Money LineItemCost { get; set; }
            public int Quantity { get; set; }
            public string SoldFormat { get; set; }
            public string ListingMarketplaceId { get; set; }
            public string PurchaseMarketplaceId { get; set; }
            public string LineItemFulfillmentStatus { get; set; }
            public Money Total { get; set; }
            /// <summary>
            /// This DeliveryCost is the wrapper class holding ShippingCost, not the Money-valued
            /// DeliveryCost of PricingSummary; the two share a name but not a type.
            /// </summary>
            public DeliveryCost DeliveryCost { get; set; }
            public List<object> AppliedPromotions { get; set; }
            /// <summary>
            /// Each Tax uses the Amount class, whose four fields, the converted-from pair included,
            /// are all text.
            /// </summary>
            public List<Tax> Taxes { get; set; }
            public Properties Properties { get; set; }
            public LineItemFulfillmentInstructions LineItemFulfillmentInstructions { get; set; }
            public ItemLocation ItemLocation { get; set; }
        }

        public class VariationAspect
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }

        public class DeliveryCost
        {
            public Money ShippingCost { get; set; }
        }

        public class Properties
        {
            public bool BuyerProtection { get; set; }
        }

        public class LineItemFulfillmentInstructions
        {
            public DateTime MinEstimatedDeliveryDate { get; set; }
            public DateTime MaxEstimatedDeliveryDate { get; set; }
            public DateTime ShipByDate { get; set; }
            public bool GuaranteedDelivery { get; set; }
        }

        public class ItemLocation
        {
            public string Location { get; set; }
            public string CountryCode { get; set; }
            public string PostalCode { get; set; }
        }

        public class Tax
        {
            public Amount Amount { get; set; }
            public string TaxType { get; set; }
        }

        public class Amount
        {
            public string ConvertedFromCurrency { get; set; }
            public string ConvertedFromValue { get; set; }
            public string Currency { get; set; }
            public string Value { get; set; }
        }

        //  Transaktionen & Auszahlungen 
        public class TransactionResponse
        {
            /// <summary>
            /// Carries both Transactions and Payouts, so one class can receive either list, and
            /// whichever list the payload lacks stays null.
            /// </summary>
            public string Href { get; set; }
            public int Limit { get; set; }
            public int Offset { get; set; }
            public int Total { get; set; }
            public List<Transaction> Transactions { get; set; }
            public List<Payout> Payouts { get; set; }
        }

        public class Transaction
        {
            public string TransactionId { get; set; }
            /// <summary>
            /// OrderId and PayoutId are plain strings with no link to the Order or Payout classes.
            /// </summary>
            public string OrderId { get; set; }
            public string SalesRecordReference { get; set; }
            public BuyerPayment Buyer { get; set; }
            public string TransactionType { get; set; }
            /// <summary>
            /// Amount, TotalFeeBasisAmount and TotalFeeAmount are decimals, so, unlike Money.Value,
            /// they need no culture-dependent parse after deserialization.
            /// </summary>
            public MoneyPayment Amount { get; set; }
            public MoneyPayment TotalFeeBasisAmount { get; set; }
            public MoneyPayment TotalFeeAmount { get; set; }
            /// <summary>
            /// Each OrderLineItem lists its own MarketplaceFees, and nothing checks that these add
            /// up to TotalFeeAmount.
            /// </summary>
            public List<OrderLineItem> OrderLineItems { get; set; }
            public string BookingEntry { get; set; }
            public DateTime TransactionDate { get; set; }
            public string TransactionStatus { get; set; }
            public string PaymentsEntity { get; set; }
            public string PayoutId { get; set; }
            public string TransactionMemo { get; set; }
            public List<Reference> References { get; set; }
            public string FeeType { get; set; }
        }

        public class BuyerPayment
        {
            public string Username { get; set; }
        }

        /// <summary>
        /// MoneyPayment and PayoutAmount have the same two properties but remain distinct types.
        /// </summary>
        public class MoneyPayment
        {
            public decimal Value { get; set; }
            public string Currency { get; set; }
        }

        public class OrderLineItem
        {
            public string LineItemId { get; set; }
            public MoneyPayment FeeBasisAmount { get; set; }
            public List<MarketplaceFee> MarketplaceFees { get; set; }
        }

        public class MarketplaceFee
        {
            public string FeeType { get; set; }
            public MoneyPayment Amount { get; set; }
        }

        public class Reference
        {
            public string ReferenceId { get; set; }
            public string ReferenceType { get; set; }
        }

        public class Payout
        {
            public string PayoutId { get; set; }
            public string PayoutStatus { get; set; }
            public string PayoutStatusDescription { get; set; }
            public PayoutAmount Amount { get; set; }
            /// <summary>
            /// PayoutDate and LastAttemptedPayoutDate are non-nullable, so an absent value reads as
            /// DateTime.MinValue rather than null.
            /// </summary>
            public DateTime PayoutDate { get; set; }
            public DateTime LastAttemptedPayoutDate { get; set; }
            /// <summary>
            /// TransactionCount is a number taken from the payload and is not derived from any
            /// Transactions list held here.
            /// </summary>
            public int TransactionCount { get; set; }
            public PayoutInstrument PayoutInstrument { get; set; }
            public string PayoutMemo { get; set; }
            public string BankReference { get; set; }
        }

        public class PayoutAmount
        {
            public decimal Value { get; set; }
            public string Currency { get; set; }
        }

        public class PayoutInstrument
        {
            public string InstrumentType { get; set; }
            public string Nickname { get; set; }
            /// <summary>
            /// AccountLastFourDigits is a string, so leading zeros survive, such as "0042".
            /// </summary>
            public string AccountLastFourDigits { get; set; }
        }

    }

}
