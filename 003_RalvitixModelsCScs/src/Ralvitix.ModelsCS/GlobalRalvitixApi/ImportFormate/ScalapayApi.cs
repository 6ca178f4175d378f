/*
 * Declares the data shapes that Newtonsoft.Json reads and writes for order data, payment
 * transaction rows, paged list responses and invoice records, plus two flat row types. Each
 * attributed property is bound to a fixed JSON key by JsonProperty. Renaming a C# property is
 * therefore harmless, but changing a key string stops it from matching the incoming JSON. Nested
 * types build the tree: ScalapayApi holds ScalapayGeldbetrag and ScalapayOrderDetails, OrderLines
 * holds ProductIdentifiers, and the two generic page wrappers hold a list of any item type. None
 * of the types has methods or shared state; they only carry values from deserialization to the
 * code that reads them.
 */
using Ralvitix.ModelsCS.Import;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.ComponentModel.DataAnnotations.Schema;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    #region Bestelldaten
    /// <summary>
    /// Every field is a nullable string read from a snake_case key, so a key that is missing or
    /// sent as null leaves the property null, not empty, and callers must null-check before use.
    /// </summary>
    public class ShippingAddress
    {
        [JsonProperty("attention")]
        public string? Attention { get; set; }

        [JsonProperty("city")]
        public string? City { get; set; }

        [JsonProperty("country")]
        public string? Country { get; set; }

        [JsonProperty("email")]
        public string? Email { get; set; }

        [JsonProperty("family_name")]
        public string? FamilyName { get; set; }

        [JsonProperty("given_name")]
        public string? GivenName { get; set; }

        [JsonProperty("organization_name")]
        public string? OrganizationName { get; set; }

        [JsonProperty("phone")]
        public string? Phone { get; set; }

        [JsonProperty("postal_code")]
        public string? PostalCode { get; set; }

        [JsonProperty("region")]
        public string? Region { get; set; }

        [JsonProperty("street_address")]
        public string? StreetAddress { get; set; }

        [JsonProperty("street_address2")]
        public string? StreetAddress2 { get; set; }

        [JsonProperty("title")]
        public string? Title { get; set; }
    }

    /// <summary>
    /// One instance describes a single order line. Numeric fields are nullable, so an absent value
    /// can be told apart from zero: a missing "quantity" key gives null, while "quantity": 0 gives
    /// 0.
    /// </summary>
    public class OrderLines
    {
        [JsonProperty("image_url")]
        public string? ImageUrl { get; set; }

        [JsonProperty("merchant_data")]
        public string? MerchantData { get; set; }

        [JsonProperty("name")]
        public string? Name { get; set; }

        /// <summary>
        /// Nested object that is null when "product_identifiers" is absent, so code reaching into
        /// Brand or Size must first null-check this property.
        /// </summary>
        [JsonProperty("product_identifiers")]
        public ProductIdentifiers? ProductIdentifiers { get; set; }

        [JsonProperty("product_url")]
        public string? ProductUrl { get; set; }

        [JsonProperty("quantity")]
        public int? Quantity { get; set; }

        [JsonProperty("quantity_unit")]
        public string? QuantityUnit { get; set; }

        [JsonProperty("reference")]
        public string? Reference { get; set; }

        [JsonProperty("tax_rate")]
        public int? TaxRate { get; set; }

        [JsonProperty("total_amount")]
        public double? TotalAmount { get; set; }

        [JsonProperty("total_discount_amount")]
        public int? TotalDiscountAmount { get; set; }

        [JsonProperty("total_tax_amount")]
        public double? TotalTaxAmount { get; set; }

        [JsonProperty("type")]
        public string? Type { get; set; }

        [JsonProperty("unit_price")]
        public double? UnitPrice { get; set; }

        [JsonProperty("subscription")]
        public Subscription? Subscription { get; set; }
    }

    /// <summary>
    /// All identifiers are kept as strings, so a numeric-looking trade item number keeps any
    /// leading zeros exactly as sent.
    /// </summary>
    public class ProductIdentifiers
    {
        [JsonProperty("brand")]
        public string? Brand { get; set; }

        [JsonProperty("category_path")]
        public string? CategoryPath { get; set; }

        [JsonProperty("global_trade_item_number")]
        public string? GlobalTradeItemNumber { get; set; }

        [JsonProperty("manufacturer_part_number")]
        public string? ManufacturerPartNumber { get; set; }

        [JsonProperty("color")]
        public string? Color { get; set; }

        [JsonProperty("size")]
        public string? Size { get; set; }
    }
    #endregion

    #region Scalapay Raenteverwaltung
    /// <summary>
    /// One transaction row as delivered in JSON. Amounts arrive as nested ScalapayGeldbetrag
    /// objects carrying their own currency, and the fee breakdown sits in Details, so a row with no
    /// "details" key has no fee data at all.
    /// </summary>
    public class ScalapayApi
    {
        [JsonProperty("orderStatus")]
        public string? OrderStatus { get; set; }

        [JsonProperty("type")]
        public string? Typ { get; set; }

        [JsonProperty("product")]
        public string? Produkt { get; set; }

        [JsonProperty("merchantReference")]
        public string? Bestellreferenz { get; set; }

        [JsonProperty("captureStatus")]
        public string? ErfassungsStatus { get; set; }

        [JsonProperty("captureAmount")]
        public ScalapayGeldbetrag? ErfassterBetrag { get; set; }

        [JsonProperty("transferId")]
        public string? Bankreferenz { get; set; }

        /// <summary>
        /// By default Newtonsoft parses ISO 8601 date strings into DateTime; a missing or null key
        /// leaves the value null.
        /// </summary>
        [JsonProperty("transactionDate")]
        public DateTime? TransaktionsDatum { get; set; }

        [JsonProperty("details")]
        public ScalapayOrderDetails? Details { get; set; }

        [JsonProperty("orderTokenLast4")]
        public string? OrderTokenLetzte4 { get; set; }

        [JsonProperty("orderCreatedDate")]
        public DateTime? BestellDatum { get; set; }

        /// <summary>
        /// JsonIgnore keeps this property out of both reading and writing, so after deserialization
        /// it is null until code assigns it. The same-named property on ScalapayPayout is the one
        /// bound to the "merchantPayoutToken" key.
        /// </summary>
        [JsonIgnore]
        public string? MerchantPayoutToken { get; set; }
    }
    #endregion

    #region Scalapay API Modelle

    /// <summary>
    /// Scalapay Seiten-Wrapper bzw Paginated Result
    /// </summary>
    public class ScalapaySeite<T>
    {
        /// <summary>
        /// Items is null, not an empty list, when the "items" key is absent, so a loop over it must
        /// guard for null.
        /// </summary>
        [JsonProperty("items")]
        public List<T>? Items { get; set; }

        /// <summary>
        /// Gesamt, Seite and GroesseProSeite are non-nullable ints: a missing key yields 0, while
        /// an explicit JSON null makes Newtonsoft throw a serialization error instead of producing
        /// a page.
        /// </summary>
        [JsonProperty("total")]
        public int Gesamt { get; set; }

        [JsonProperty("page")]
        public int Seite { get; set; }

        [JsonProperty("size")]
        public int GroesseProSeite { get; set; }

        /// <summary>
        /// Read from "hasMore". JtlCloudSeite has a property with the same C# name bound to
        /// "hasNextPage", so both wrappers answer the same question through different keys.
        /// </summary>
        [JsonProperty("hasMore")]
        public bool WeitereVorhanden { get; set; }
    }
    /// <summary>
    /// Betrag mit Waehrung
    /// </summary>
    public class ScalapayGeldbetrag
    {
        /// <summary>
        /// Betrag is decimal, so an amount like 10.10 is held exactly rather than as the nearest
        /// binary fraction. A null "amount" throws during deserialization, while a missing one
        /// gives 0.
        /// </summary>
        [JsonProperty("amount")]
        public decimal Betrag { get; set; }

        /// <summary>
        /// null! only silences the compiler's nullable warning; the value is still null until the
        /// JSON supplies "currency".
        /// </summary>
        [JsonProperty("currency")]
        public string Waehrung { get; set; } = null!;
    }

    /// <summary>
    /// Auszahlungsdaten
    /// </summary>
    public class ScalapayPayout
    {

        [JsonProperty("merchantPayoutToken")]
        public string? MerchantPayoutToken { get; set; }

        [JsonProperty("status")]
        public string? Status { get; set; }
        /// <summary>
        /// Nested total with its own currency; null when the key is absent.
        /// </summary>
        [JsonProperty("totalAmount")]
        public ScalapayGeldbetrag? GesamtBetrag { get; set; }


        [JsonProperty("transactionDate")]
        public DateTime? TransaktionsDatum { get; set; }
    }

    /// <summary>
    /// Gebuehren-Breakdown pro Bestellung
    /// </summary>
    public class ScalapayOrderDetails
    {

        /// <summary>
        /// Each part of the breakdown is its own ScalapayGeldbetrag, and any of them can be null
        /// independently, so summing fees needs a null check per field.
        /// </summary>
        [JsonProperty("grossAmount")]
        public ScalapayGeldbetrag? BruttoBetrag { get; set; }

        [JsonProperty("netAmount")]
        public ScalapayGeldbetrag? NettoBetrag { get; set; }

        [JsonProperty("totalFeeAmount")]
        public ScalapayGeldbetrag? GebuehrGesamt { get; set; }

        [JsonProperty("scalapayFeeAmount")]
        public ScalapayGeldbetrag? ScalapayGebuehr { get; set; }

        [JsonProperty("scalapayFeeTaxAmount")]
        public ScalapayGeldbetrag? ScalapayGebuehrSteuer { get; set; }

        [JsonProperty("otherFeeAmount")]
        public ScalapayGeldbetrag? SonstigeGebuehr { get; set; }

        [JsonProperty("otherFeeTaxAmount")]
        public ScalapayGeldbetrag? SonstigeGebuehrSteuer { get; set; }
    }
    /// <summary>
    /// A flat row with no JsonProperty attributes, so Newtonsoft reads and writes it under the C#
    /// property names themselves. It uses the same names as ScalapayApi, but dates are strings, and
    /// the captured amount and fee are plain decimals. The currency sits in its own Waehrung field
    /// instead of inside a ScalapayGeldbetrag.
    /// </summary>
    public class ScalapayZahlungen
    {
        public string Bestellreferenz { get; set; } = null!;
        /// <summary>
        /// Dates are stored as text, so whatever format was used when the row was filled is kept as
        /// written, and sorting compares characters, not points in time.
        /// </summary>
        public string BestellDatum { get; set; } = null!;
        public string TransaktionsDatum { get; set; } = null!;
        public string OrderStatus { get; set; } = null!;
        public string ErfassungsStatus { get; set; } = null!;
        public string Produkt { get; set; } = null!;
        /// <summary>
        /// A non-nullable decimal, so an unset amount reads as 0 and can't be told apart from a
        /// real zero.
        /// </summary>
        public decimal ErfassterBetrag { get; set; }
        public string Waehrung { get; set; } = null!;
        public decimal ScalapayGebuehr { get; set; }
        public string Bankreferenz { get; set; } = null!;
        public string MerchantPayoutToken { get; set; } = null!;
        public string OrderTokenLetzte4 { get; set; } = null!;
    }
    #endregion

    #region Jtl Api Importe
    /// <summary>
    /// JTL-Cloud-Seiten-Wrapper
    /// </summary>
    public class JtlCloudSeite<T>
    {
        /// <summary>
        /// Unlike ScalapaySeite, this wrapper also reads "totalPages" into SeitenGesamt. The same
        /// null rules apply: a missing "items" key leaves Items null, and a JSON null in any int or
        /// bool field throws.
        /// </summary>
        [JsonProperty("items")]
        public List<T>? Items { get; set; }
        [JsonProperty("totalItems")]
        public int Gesamt { get; set; }
        [JsonProperty("pageNumber")]
        public int Seite { get; set; }
        [JsonProperty("pageSize")]
        public int GroesseProSeite { get; set; }
        [JsonProperty("totalPages")]
        public int SeitenGesamt { get; set; }
        [JsonProperty("hasNextPage")]
        public bool WeitereVorhanden { get; set; }
    }

    /// <summary>
    /// JTL-Cloud-Rechnung
    /// </summary>
    public class JtlCloudRechnung
    {
        /// <summary>
        /// Invoice header. Amounts and flags are non-nullable, so a missing key gives 0 or false;
        /// dates and the numeric status fields are nullable and stay null when absent.
        /// </summary>
        [JsonProperty("salesInvoiceId")]
        public string? RechnungId { get; set; }
        [JsonProperty("salesInvoiceNumber")]
        public string? RechnungsNummer { get; set; }
        [JsonProperty("salesInvoiceDate")]
        public DateTime? RechnungsDatum { get; set; }
        [JsonProperty("valueDate")]
        public DateTime? ValutaDatum { get; set; }
        [JsonProperty("currencyIso")]
        public string? Waehrung { get; set; }
        /// <summary>
        /// Defaults to 0 when the key is missing, so dividing a decimal by it without a check
        /// raises DivideByZeroException.
        /// </summary>
        [JsonProperty("currencyFactor")]
        public decimal WaehrungsFaktor { get; set; }
        [JsonProperty("totalNetAmount")]
        public decimal NettoBetrag { get; set; }
        [JsonProperty("totalGrossAmount")]
        public decimal BruttoBetrag { get; set; }
        [JsonProperty("accountsReceivableNumber")]
        public int? DebitorenNummer { get; set; }
        [JsonProperty("customerNumber")]
        public string? KundenNummer { get; set; }
        [JsonProperty("customerId")]
        public string? KundeId { get; set; }
        [JsonProperty("vatIdNumber")]
        public string? UmsatzsteuerId { get; set; }
        [JsonProperty("taxSetting")]
        public int? SteuerEinstellung { get; set; }
        /// <summary>
        /// A missing key reads as false, the same as an explicit false, so the two cases can't be
        /// distinguished.
        /// </summary>
        [JsonProperty("isIntraCommunityDelivery")]
        public bool InnergemeinschaftlicheLieferung { get; set; }
        [JsonProperty("isExemptFromVat")]
        public bool SteuerBefreit { get; set; }
        [JsonProperty("shipmentAddressCountryIso")]
        public string? LieferLandIso { get; set; }
        [JsonProperty("billingAddressCountryIso")]
        public string? RechnungsLandIso { get; set; }
        [JsonProperty("paymentMethodName")]
        public string? ZahlungsartName { get; set; }
        [JsonProperty("paymentStatus")]
        public int? ZahlungsStatus { get; set; }
        [JsonProperty("paymentDate")]
        public DateTime? ZahlungsDatum { get; set; }
        [JsonProperty("alreadyPaidAmount")]
        public decimal BereitsBezahlt { get; set; }
        [JsonProperty("isCancelled")]
        public bool Storniert { get; set; }
        [JsonProperty("cancelledDate")]
        public DateTime? StornoDatum { get; set; }
        [JsonProperty("cancellationReason")]
        public string? StornoGrund { get; set; }
        [JsonProperty("hasSalesInvoiceCorrection")]
        public bool HatKorrektur { get; set; }
        [JsonProperty("isDraft")]
        public bool Entwurf { get; set; }
        [JsonProperty("isExternalSalesInvoice")]
        public bool ExterneRechnung { get; set; }
        [JsonProperty("salesChannelName")]
        public string? VertriebsKanal { get; set; }
        [JsonProperty("salesOrderNumber")]
        public string? AuftragsNummer { get; set; }
        [JsonProperty("externalSalesOrderNumber")]
        public string? ExterneAuftragsNummer { get; set; }
    }

    /// <summary>
    /// JTL-Cloud-Rechnungsposition
    /// </summary>
    public class JtlCloudRechnungPosition
    {
        /// <summary>
        /// One invoice line. Menge and the prices are decimal, so a fractional quantity such as 2.5
        /// is kept exactly.
        /// </summary>
        [JsonProperty("id")]
        public string? PositionId { get; set; }
        [JsonProperty("invoiceId")]
        public string? RechnungId { get; set; }
        [JsonProperty("name")]
        public string? Bezeichnung { get; set; }
        /// <summary>
        /// The key is spelled "sKU". When reading, Newtonsoft falls back to a case-insensitive
        /// match, so "sku" or "SKU" also fill ArtikelNummer, while writing always emits "sKU".
        /// </summary>
        [JsonProperty("sKU")]
        public string? ArtikelNummer { get; set; }
        [JsonProperty("quantity")]
        public decimal Menge { get; set; }
        [JsonProperty("salesPriceNet")]
        public decimal EinzelpreisNetto { get; set; }
        [JsonProperty("salesPriceGross")]
        public decimal EinzelpreisBrutto { get; set; }
        [JsonProperty("discount")]
        public decimal Rabatt { get; set; }
        [JsonProperty("taxRate")]
        public decimal SteuerSatz { get; set; }
    }

    #endregion

    #region JTL Combined
    /// <summary>
    /// Ergebnis des Zugriffs auf die JTL API
    /// </summary>
    public sealed class JtlZugriffErgebnis
    {
        /// <summary>Ob der Zugriff erfolgreich war</summary>
        public bool Erfolg { get; set; }

        /// <summary>HTTP Statuscode</summary>
        public int StatusCode { get; set; }

        /// <summary>Fehlermeldung bei Misserfolg</summary>
        public string FehlerBody { get; set; } = string.Empty;

        /// <summary>Anzahl der abgerufenen Datensaetze</summary>
        public int AnzahlGesamt { get; set; }
    }
    #endregion

    #region SumUpImportFormate
    /// <summary>
    /// [Serializable] marks the type for runtime serializers; Newtonsoft's default contract
    /// resolver ignores it and still uses the public properties. With no JsonProperty attributes,
    /// underscored names such as Ust_Betrag appear unchanged as keys.
    /// </summary>
    [Serializable]
    public class SumUpErloese
    {
        public string Rechnungsnr { get; set; } = null!;
        /// <summary>
        /// DateTime.MinValue equals default(DateTime), so code can test for it to spot a date that
        /// was never assigned.
        /// </summary>
        public DateTime Datum { get; set; } = DateTime.MinValue;
        public string Beschreibung { get; set; } = null!;
        public DateTime Faelligkeitsdatum { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 0.0M differs from default(decimal) only in scale: 0.0M.ToString() gives "0.0" while the
        /// default gives "0", so an untouched amount prints with one decimal place.
        /// </summary>
        public decimal Nettobetrag { get; set; } = 0.0M;
        public decimal Ust_Betrag { get; set; } = 0.0M;
        public decimal Gesamtbetrag { get; set; } = 0.0M;
        public string Waehrung { get; set; } = null!;
        /// <summary>
        /// Left unset, the rate is zero, not one, so multiplying an amount by it yields 0.
        /// </summary>
        public decimal Wechselkurs { get; set; } = 0.0M;
        public string Booked_Currency { get; set; } = null!;
        public decimal Booked_Net_Amount { get; set; } = 0.0M;
        public decimal Booked_VAT_Amount { get; set; } = 0.0M;
        public decimal Booked_Total_Amount { get; set; } = 0.0M;

        /// <summary>
        /// Text fields initialized with null! are still null until assigned; the marker only
        /// silences nullable warnings.
        /// </summary>
        public string Kunde { get; set; } = null!;
        public string Kundennr { get; set; } = null!;
        public string Ust_IdNr { get; set; } = null!;
        public string Fiscal_code { get; set; } = null!;
        public string Land { get; set; } = null!;
        public string VAT_due_mode { get; set; } = null!;

        public string Zone { get; set; } = null!;
    }
    #endregion
}
