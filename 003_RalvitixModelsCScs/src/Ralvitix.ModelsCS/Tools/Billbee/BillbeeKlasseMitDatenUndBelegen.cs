/*
 * Describes, as nested classes, the JSON shape of a batch of orders, each paired with its invoice
 * result, for use with Newtonsoft.Json. Rootobject holds an array of DatenMitBeleg; each pairs a
 * Daten order with a Beleg whose Data carries the invoice number, totals and a PDF link. Daten
 * branches out into addresses, seller, customer, order items with products and attributes,
 * shipments, comments, history and payments. JsonProperty attributes bind JSON keys to German
 * property names, while unattributed properties bind by their own names. A few get-only properties
 * and methods derive values such as full names, the joined invoice number, a scaled weight and a
 * rounded tax amount from the deserialized fields.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace Ralvitix.ModelsCS.Tools.Billbee
{
    /// <summary>
    /// Has no members of its own and only groups the nested types, which outside code names as
    /// BillbeeKlasseMitDatenUndBelegen.Daten and so on.
    /// </summary>
    public class BillbeeKlasseMitDatenUndBelegen
    {
        /// <summary>
        /// Top level of the document; the JSON array must sit under the key "Eigenschaft". If that
        /// key is absent the array stays null, so callers guard before iterating.
        /// </summary>
        public class Rootobject
        {
            public DatenMitBeleg[] Eigenschaft
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Pairs one order with its invoice result; either side stays null when its key is missing
        /// from the JSON.
        /// </summary>
        public class DatenMitBeleg
        {
            public Daten Daten
            {
                get;
                set;
            }
            public Beleg Beleg
            {
                get;
                set;
            }
        }

        /// <summary>
        /// One order. Members typed object accept any JSON token without failing, and Newtonsoft
        /// hands them over as a primitive value, JObject or JArray, so code reading them must check
        /// the runtime type first.
        /// </summary>
        public class Daten
        {
            public float RebateDifference
            {
                get;
                set;
            }
            public Shippingid[] ShippingIds
            {
                get;
                set;
            }
            public bool AcceptLossOfReturnRight
            {
                get;
                set;
            }
            public string Id
            {
                get;
                set;
            }
            /// <summary>
            /// Reads the JSON key "OrderNumber" into Bestellnummer and writes the same key back on
            /// serialization.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "OrderNumber")]
            public string Bestellnummer
            {
                get;
                set;
            }
            /// <summary>
            /// State and VatMode stay raw integers; this class maps no meaning onto them.
            /// </summary>
            public int State
            {
                get;
                set;
            }
            public int VatMode
            {
                get;
                set;
            }
            public object ConfirmedAt
            {
                get;
                set;
            }
            public string SellerComment
            {
                get;
                set;
            }
            public Comment[] Comments
            {
                get;
                set;
            }
            public string InvoiceNumberPrefix
            {
                get;
                set;
            }
            public object InvoiceNumberPostfix
            {
                get;
                set;
            }
            public string InvoiceNumber
            {
                get;
                set;
            }

            /// <summary>
            /// Computed from prefix and number, for example "RE-" and "1001" give "RE-1001". String
            /// concatenation treats null as empty, so a null prefix yields just the number and both
            /// null yield "". With no setter, Newtonsoft skips it when reading but includes it when
            /// writing.
            /// </summary>
            [Display(Name = "Rechnungsnummer")]
            public string Rechnungsnummer
            {
                get
                {
                    return InvoiceNumberPrefix + InvoiceNumber;
                }
            }

            /// <summary>
            /// Nullable with no initializer, so a missing or null "InvoiceDate" both leave null,
            /// unlike Auftragsdatum, which defaults to MinValue.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "InvoiceDate")]
            public DateTime? Rechnungsdatum
            {
                get;
                set;
            }
            public Invoiceaddress InvoiceAddress
            {
                get;
                set;
            }
            public Shippingaddress ShippingAddress
            {
                get;
                set;
            }
            /// <summary>
            /// The payment provider arrives only as an integer id; this class holds no lookup from
            /// id to name.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "PaymentMethod")]
            [Description("Zahlungsanbieter sind hinter einer ID. z.B:. 22 = Paypal")]
            public int Zahlart
            {
                get;
                set;
            }
            /// <summary>
            /// Shipping cost and total are float, while Orderitem.TaxAmount is decimal, so mixing
            /// them in arithmetic needs an explicit conversion.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "ShippingCost")]
            public float Versandkosten_brutto
            {
                get;
                set;
            }
            [Newtonsoft.Json.JsonProperty(PropertyName = "TotalCost")]
            public float Gesamtpreis_brutto
            {
                get;
                set;
            }


            public float AdjustmentCost
            {
                get;
                set;
            }
            public object AdjustmentReason
            {
                get;
                set;
            }
            /// <summary>
            /// Stays null when the order has no "OrderItems" key, so loops over it must guard.
            /// </summary>
            public Orderitem[] OrderItems
            {
                get;
                set;
            }
            [Newtonsoft.Json.JsonProperty(PropertyName = "Currency")]
            public string Waehrung
            {
                get;
                set;
            }
            public Seller Seller
            {
                get;
                set;
            }
            public object Buyer
            {
                get;
                set;
            }
            public object UpdatedAt
            {
                get;
                set;
            }
            /// <summary>
            /// Only the first rate is renamed; TaxRate2 binds under its own name.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "TaxRate1")]
            public float Ust_Satz1
            {
                get;
                set;
            }
            public float TaxRate2
            {
                get;
                set;
            }
            /// <summary>
            /// The long key "BillBeeOrderId" lands in InterneBelegId, while Id above stays the
            /// string order id.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "BillBeeOrderId")]
            public long InterneBelegId
            {
                get;
                set;
            }
            public object BillBeeParentOrderId
            {
                get;
                set;
            }
            /// <summary>
            /// Three separate VAT ids exist: this one from "VatId", MerchantVatId, and
            /// UstIdVatIDdesKaeufers from "CustomerVatId"; none is filled from another.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "VatId")]
            public string Kunde_UstId
            {
                get;
                set;
            }
            public string[] Tags
            {
                get;
                set;
            }
            public float? ShipWeightKg
            {
                get;
                set;
            }

            /// <summary>
            /// Scales the weight by 1000, for example 1.25 gives 1250; a null weight stays null. As
            /// a method, not a property, it is never written out by the serializer.
            /// </summary>
            public float? Gewicht()
            {
                return ShipWeightKg == null ? null : ShipWeightKg * 1000;
            }

            public object LanguageCode
            {
                get;
                set;
            }
            public float PaidAmount
            {
                get;
                set;
            }
            public object ShippingProfileId
            {
                get;
                set;
            }
            public long? ShippingProviderId
            {
                get;
                set;
            }
            public long? ShippingProviderProductId
            {
                get;
                set;
            }
            public string ShippingProviderName
            {
                get;
                set;
            }
            public string ShippingProviderProductName
            {
                get;
                set;
            }
            public object ShippingProfileName
            {
                get;
                set;
            }
            public object PaymentInstruction
            {
                get;
                set;
            }
            public object IsCancelationFor
            {
                get;
                set;
            }
            public string PaymentTransactionId
            {
                get;
                set;
            }
            public string DistributionCenter
            {
                get;
                set;
            }
            /// <summary>
            /// Reads "DeliverySourceCountryCode" into the invoice-address country field of the
            /// order itself, not into Invoiceaddress.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "DeliverySourceCountryCode")]
            [Description("Ländercode Rechnungsadresse, z.B. DE")]
            public string Rechnungsadresse_Laendercode
            {
                get;
                set;
            }
            public string CustomInvoiceNote
            {
                get;
                set;
            }
            public string CustomerNumber
            {
                get;
                set;
            }
            public string PaymentReference
            {
                get;
                set;
            }
            public object ShippingServices
            {
                get;
                set;
            }
            public Customer Customer
            {
                get;
                set;
            }
            public History[] History
            {
                get;
                set;
            }
            public Payment[] Payments
            {
                get;
                set;
            }
            /// <summary>
            /// Non-nullable, so a missing key leaves DateTime.MinValue, and a JSON null has no
            /// place to go in this type.
            /// </summary>
            public DateTime LastModifiedAt
            {
                get;
                set;
            }
            /// <summary>
            /// Three states are possible: a missing key keeps the MinValue initializer, an explicit
            /// JSON null sets null, and a real date replaces both, so readers must test for both
            /// null and MinValue.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "CreatedAt")]
            public DateTime? Auftragsdatum
            {
                get;
                set;
            } = DateTime.MinValue;
            /// <summary>
            /// Same three-state rule as Auftragsdatum: MinValue when absent, null when null in the
            /// JSON.
            /// </summary>
            public DateTime? ShippedAt
            {
                get;
                set;
            } = DateTime.MinValue;
            /// <summary>
            /// Bound to the JSON key spelled "PayedAt"; follows the same MinValue-or-null rule as
            /// the other order dates.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "PayedAt")]
            public DateTime? Zahldatum
            {
                get;
                set;
            } = DateTime.MinValue;
            public object ArchivedAt
            {
                get;
                set;
            }
            public object RestoredAt
            {
                get;
                set;
            }
            public int? ApiAccountId
            {
                get;
                set;
            }
            public string ApiAccountName
            {
                get;
                set;
            }
            public string MerchantVatId
            {
                get;
                set;
            }
            /// <summary>
            /// The blank line does not detach the attribute; "CustomerVatId" still binds to the
            /// property below.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "CustomerVatId")]

            public string UstIdVatIDdesKaeufers
            {
                get;
                set;
            }
            public bool IsFromBillbeeApi
            {
                get;
                set;
            }
            public string WebUrl
            {
                get;
                set;
            }
        }

        /*
         * Wird referenziert in Rootobject.Daten.InvoiceAddress
         * */
        public class Invoiceaddress
        {
            /// <summary>
            /// Invoice address. "Company", "Zip", "City", "Country", "Line2" and "State" bind to
            /// Rechnungsadresse_* names; Street, HouseNumber, CountryISO2, Email and Phone bind by
            /// their own names.
            /// </summary>
            public long? BillbeeId
            {
                get;
                set;
            }
            public string FirstName
            {
                get;
                set;
            }
            public string LastName
            {
                get;
                set;
            }

            /// <summary>
            /// Joins first and last name with one space: "A" and "B" give "A B", a missing last
            /// name gives "A ", and both null give a single space, not an empty string. Get-only,
            /// so it is written out but never read.
            /// </summary>
            [Display(Name = "Rechnungsadresse Name")]
            public string Rechnungsadresse_Name
            {
                get
                {
                    return FirstName + " " + LastName;
                }
            }

            [Newtonsoft.Json.JsonProperty(PropertyName = "Company")]
            public string Rechnungsadresse_Firma
            {
                get;
                set;
            }
            public object NameAddition
            {
                get;
                set;
            }
            public string Street
            {
                get;
                set;
            }
            public string HouseNumber
            {
                get;
                set;
            }

            /// <summary>
            /// Joins street and house number the same way, for example "Hauptstr." and "5" give
            /// "Hauptstr. 5"; a missing number leaves a trailing space.
            /// </summary>
            [Display(Name = "Rechnungsadresse Strasse und Nummer")]
            public string Rechnungsadresse_Strasse_und_Nummer
            {
                get
                {
                    return Street + " " + HouseNumber;
                }
            }

            [Newtonsoft.Json.JsonProperty(PropertyName = "Zip")]
            public string Rechnungsadresse_Plz
            {
                get;
                set;
            }
            [Newtonsoft.Json.JsonProperty(PropertyName = "City")]
            public string Rechnungsadresse_Stadt
            {
                get;
                set;
            }
            public string CountryISO2
            {
                get;
                set;
            }
            [Newtonsoft.Json.JsonProperty(PropertyName = "Country")]
            public string Rechnungsadresse_Land
            {
                get;
                set;
            }
            [Newtonsoft.Json.JsonProperty(PropertyName = "Line2")]
            public string Rechnungsadresse_Zusatz
            {
                get;
                set;
            }
            public string Email
            {
                get;
                set;
            }
            /// <summary>
            /// This string State belongs to the address and does not clash with the int State on
            /// Daten, since the two live in different classes.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "State")]
            public string Rechnungsadresse_Bundesland
            {
                get;
                set;
            }
            public string Phone
            {
                get;
                set;
            }
        }

        /*
         * Wird referenziert in Rootobject.Daten.ShippingAddress
         * */
        public class Shippingaddress
        {
            /// <summary>
            /// Mirrors Invoiceaddress, except that "CountryISO2" here binds to
            /// Lieferadresse_Laendercode, while the invoice address keeps CountryISO2 under its own
            /// name.
            /// </summary>
            public long? BillbeeId
            {
                get;
                set;
            }
            public string FirstName
            {
                get;
                set;
            }
            public string LastName
            {
                get;
                set;
            }

            /// <summary>
            /// Same joining rule as the invoice name: "A" and "B" give "A B", and both null give a
            /// single space.
            /// </summary>
            [Display(Name = "Lieferadresse_Name")]
            public string Lieferadresse_Name
            {
                get
                {
                    return FirstName + " " + LastName;
                }
            }

            [Newtonsoft.Json.JsonProperty(PropertyName = "Company")]
            public string Lieferadresse_Firma
            {
                get;
                set;
            }
            public object NameAddition
            {
                get;
                set;
            }
            public string Street
            {
                get;
                set;
            }
            public string HouseNumber
            {
                get;
                set;
            }

            /// <summary>
            /// Street and number joined with one space, so a missing house number leaves a trailing
            /// space.
            /// </summary>
            [Display(Name = "Lieferadresse_Strasse_und_Nummer")]
            public string Lieferadresse_Strasse_und_Nummer
            {
                get
                {
                    return Street + " " + HouseNumber;
                }
            }

            [Newtonsoft.Json.JsonProperty(PropertyName = "Zip")]
            public string Lieferadresse_Plz
            {
                get;
                set;
            }
            [Newtonsoft.Json.JsonProperty(PropertyName = "City")]
            public string Lieferadresse_Stadt
            {
                get;
                set;
            }
            [Newtonsoft.Json.JsonProperty(PropertyName = "CountryISO2")]
            [Description("Ländercode, z.B. DE")]
            public string Lieferadresse_Laendercode
            {
                get;
                set;
            }
            [Newtonsoft.Json.JsonProperty(PropertyName = "Country")]
            public string Lieferadresse_Land
            {
                get;
                set;
            }
            [Newtonsoft.Json.JsonProperty(PropertyName = "Line2")]
            public string Lieferadresse_Zusatz
            {
                get;
                set;
            }
            public string Email
            {
                get;
                set;
            }
            [Newtonsoft.Json.JsonProperty(PropertyName = "State")]
            public string Lieferadresse_Bundesland
            {
                get;
                set;
            }
            public string Phone
            {
                get;
                set;
            }
        }

        /*
         * Wird referenziert in Rootobject.Daten.Seller
         * */
        public class Seller
        {
            /// <summary>
            /// Reads "Platform" into Plattform.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "Platform")]
            public string Plattform
            {
                get;
                set;
            }
            /// <summary>
            /// Defaults to 0 when the key is missing but becomes null for an explicit JSON null, so
            /// readers see either value for "no shop".
            /// </summary>
            public long? BillbeeShopId { get; set; } = 0;
            public string BillbeeShopName
            {
                get;
                set;
            }
            public string Id
            {
                get;
                set;
            }
            public object Nick
            {
                get;
                set;
            }
            public object FirstName
            {
                get;
                set;
            }
            public object LastName
            {
                get;
                set;
            }
            public string FullName
            {
                get;
                set;
            }
            public string Email
            {
                get;
                set;
            }
        }

        /// <summary>
        /// The customer record; many members are object because their JSON content is taken as-is,
        /// and MetaData stays null when absent.
        /// </summary>
        public class Customer
        {
            public long Id
            {
                get;
                set;
            }
            public string Name
            {
                get;
                set;
            }
            public string Email
            {
                get;
                set;
            }
            public string Tel1
            {
                get;
                set;
            }
            public object Tel2
            {
                get;
                set;
            }
            public int Number
            {
                get;
                set;
            }
            public object PriceGroupId
            {
                get;
                set;
            }
            public int? LanguageId
            {
                get;
                set;
            }
            public Defaultmailaddress DefaultMailAddress
            {
                get;
                set;
            }
            public object DefaultCommercialMailAddress
            {
                get;
                set;
            }
            public object DefaultStatusUpdatesMailAddress
            {
                get;
                set;
            }
            public Defaultphone1 DefaultPhone1
            {
                get;
                set;
            }
            public object DefaultPhone2
            {
                get;
                set;
            }
            public object DefaultFax
            {
                get;
                set;
            }
            public object VatId
            {
                get;
                set;
            }
            public int? Type
            {
                get;
                set;
            }
            public Metadata[] MetaData
            {
                get;
                set;
            }
            public object ArchivedAt
            {
                get;
                set;
            }
            public DateTime? RestoredAt
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Defaultmailaddress, Defaultphone1 and Metadata have identical members but are distinct
        /// types, so one cannot be assigned to another even though their JSON shape matches.
        /// </summary>
        public class Defaultmailaddress
        {
            public int Id
            {
                get;
                set;
            }
            public int TypeId
            {
                get;
                set;
            }
            public string TypeName
            {
                get;
                set;
            }
            public string SubType
            {
                get;
                set;
            }
            public string Value
            {
                get;
                set;
            }
        }

        public class Defaultphone1
        {
            public int Id
            {
                get;
                set;
            }
            public int TypeId
            {
                get;
                set;
            }
            public string TypeName
            {
                get;
                set;
            }
            public string SubType
            {
                get;
                set;
            }
            public string Value
            {
                get;
                set;
            }
        }

        public class Metadata
        {
            public int Id
            {
                get;
                set;
            }
            public int TypeId
            {
                get;
                set;
            }
            public string TypeName
            {
                get;
                set;
            }
            public string SubType
            {
                get;
                set;
            }
            public string Value
            {
                get;
                set;
            }
        }



        /// <summary>
        /// One shipment entry of an order; Created is non-nullable, so a missing key leaves
        /// DateTime.MinValue.
        /// </summary>
        public class Shippingid
        {
            public long? BillbeeId
            {
                get;
                set;
            }
            public string ShippingId
            {
                get;
                set;
            }
            public string Shipper
            {
                get;
                set;
            }
            public DateTime Created
            {
                get;
                set;
            }
            public string TrackingUrl
            {
                get;
                set;
            }
            public long ShippingProviderId
            {
                get;
                set;
            }
            public long ShippingProviderProductId
            {
                get;
                set;
            }
            public int ShippingCarrier
            {
                get;
                set;
            }
            public int ShipmentType
            {
                get;
                set;
            }
        }
        /// <summary>
        /// A note on the order; FromCustomer tells which side wrote it.
        /// </summary>
        public class Comment
        {
            public long Id
            {
                get;
                set;
            }
            public bool FromCustomer
            {
                get;
                set;
            }
            public string Text
            {
                get;
                set;
            }
            public string Name
            {
                get;
                set;
            }
            public DateTime Created
            {
                get;
                set;
            }
        }
        /// <summary>
        /// One order line; Quantity, TotalPrice and Discount are float, and only TaxAmount is
        /// decimal.
        /// </summary>
        public class Orderitem
        {
            /// <summary>
            /// Here "BillbeeId" is renamed to RechnungsId, while Product, Payment and the address
            /// classes keep the name BillbeeId.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "BillbeeId")]
            public long? RechnungsId
            {
                get;
                set;
            }
            public string TransactionId
            {
                get;
                set;
            }
            public Product Product
            {
                get;
                set;
            }
            public float Quantity
            {
                get;
                set;
            }
            public float TotalPrice
            {
                get;
                set;
            }
            public decimal? TaxAmount
            {
                get;
                set;
            }

            /// <summary>
            /// Rounds the tax amount to two places with Math.Round's default to-even rule: 2.345
            /// gives 2.34 and 2.355 gives 2.36; null stays null. The cast cannot fail because null
            /// is tested first, and as a method it is never serialized.
            /// </summary>
            public decimal? GetFormattedUstBetrag1()
            {
                return TaxAmount == null ? null : (decimal?)Math.Round((decimal)TaxAmount, 2);
            }

            public int TaxIndex
            {
                get;
                set;
            }
            public float Discount
            {
                get;
                set;
            }
            /// <summary>
            /// Inside BillbeeKlasseMitDatenUndBelegen the name Attribute resolves to the nested
            /// class below, not System.Attribute, even though System is imported.
            /// </summary>
            public Attribute[] Attributes
            {
                get;
                set;
            }
            public bool GetPriceFromArticleIfAny
            {
                get;
                set;
            }
            public bool IsCoupon
            {
                get;
                set;
            }
            public object ShippingProfileId
            {
                get;
                set;
            }
            public bool DontAdjustStock
            {
                get;
                set;
            }
            public float UnrebatedTotalPrice
            {
                get;
                set;
            }
            public object SerialNumber
            {
                get;
                set;
            }
            public string InvoiceSKU
            {
                get;
                set;
            }
        }

        public class Product
        {
            public object OldId
            {
                get;
                set;
            }
            public object Id
            {
                get;
                set;
            }
            public string Title
            {
                get;
                set;
            }
            public int? Weight
            {
                get;
                set;
            }
            public string SKU
            {
                get;
                set;
            }
            public string SkuOrId
            {
                get;
                set;
            }
            public bool? IsDigital
            {
                get;
                set;
            }
            public object Images
            {
                get;
                set;
            }
            public string EAN
            {
                get;
                set;
            }
            /// <summary>
            /// Defaults to 0 when the key is missing, but an explicit JSON null sets it to null.
            /// </summary>
            public long? Type
            {
                get;
                set;
            } = 0;
            public object PlatformData
            {
                get;
                set;
            }
            public string TARICCode
            {
                get;
                set;
            }
            public string CountryOfOrigin
            {
                get;
                set;
            }
            public long? BillbeeId
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Shadows System.Attribute for all code nested in BillbeeKlasseMitDatenUndBelegen; outside
        /// code must qualify it.
        /// </summary>
        public class Attribute
        {
            public string Id
            {
                get;
                set;
            }
            public string Name
            {
                get;
                set;
            }
            public string Value
            {
                get;
                set;
            }
            public float Price
            {
                get;
                set;
            }
        }

        public class History
        {
            public DateTime Created
            {
                get;
                set;
            }
            public string EventTypeName
            {
                get;
                set;
            }
            public string Text
            {
                get;
                set;
            }
            public object EmployeeName
            {
                get;
                set;
            }
            public int TypeId
            {
                get;
                set;
            }
        }

        /// <summary>
        /// One payment on the order; PayDate is non-nullable, so a missing key leaves MinValue, and
        /// PayValue is float.
        /// </summary>
        public class Payment
        {
            public long? BillbeeId
            {
                get;
                set;
            }
            public string TransactionId
            {
                get;
                set;
            }
            public DateTime PayDate
            {
                get;
                set;
            }
            public int PaymentType
            {
                get;
                set;
            }
            public string SourceTechnology
            {
                get;
                set;
            }
            public string SourceText
            {
                get;
                set;
            }
            public float PayValue
            {
                get;
                set;
            }
            public string Purpose
            {
                get;
                set;
            }
            public string Name
            {
                get;
                set;
            }
        }


        /// <summary>
        /// Invoice result for one order: error fields beside a Data payload that stays null when
        /// the JSON has no "Data".
        /// </summary>
        public class Beleg
        {
            public object ErrorMessage
            {
                get;
                set;
            }
            public int ErrorCode
            {
                get;
                set;
            }
            public string ErrorDescription
            {
                get;
                set;
            }
            public Data Data
            {
                get;
                set;
            }
        }

        public class Data
        {
            public string OrderNumber
            {
                get;
                set;
            }
            /// <summary>
            /// Unlike the computed Daten.Rechnungsnummer, this one is settable and is read directly
            /// from the key "InvoiceNumber".
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "InvoiceNumber")]
            public string Rechnungsnummer
            {
                get;
                set;
            }
            public object PDFData
            {
                get;
                set;
            }
            public DateTime? InvoiceDate
            {
                get;
                set;
            }
            public float TotalGross
            {
                get;
                set;
            }
            public float TotalNet
            {
                get;
                set;
            }
            /// <summary>
            /// Binds the upper-case key "PDFDOWNLOADURL"; the attribute also fixes that spelling
            /// when serializing.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "PDFDOWNLOADURL")]
            public string PdfDownloadUrl
            {
                get;
                set;
            }
        }
    }
}
