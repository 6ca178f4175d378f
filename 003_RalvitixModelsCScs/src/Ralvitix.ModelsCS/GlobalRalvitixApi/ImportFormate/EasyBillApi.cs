/*
 * Declares the JSON shapes of two paged listings for Newtonsoft.Json to deserialize, plus one
 * flat, annotated payment record. PropertyData carries paging counters and a list of Item; each
 * Item nests two Address objects, a CustomerSnapshot, a ServiceDate, a FileFormat list and a list
 * of ItemDetail lines. PaymentResponse repeats the same paging envelope around a list of
 * PaymentItem. EasyBillZahlungen repeats PaymentItem's fields with DataAnnotations metadata
 * instead of JSON names. None of the types has methods or shared state, and the nullable context
 * only changes compile-time annotations, not what the deserializer accepts.
 */
#nullable enable

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;


namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>
    /// EasyBillApi serves only as a container, so the nested types are written as EasyBillApi.Item,
    /// EasyBillApi.Address and so on, and names like Item and Address cannot clash with other types
    /// in the namespace.
    /// </summary>
    public class EasyBillApi
    {
        /// <summary>
        /// Paging envelope for the document listing. Every counter is int?, so a missing or null
        /// field reads as null rather than 0, and callers can tell "not sent" apart from an empty
        /// page.
        /// </summary>
        public class PropertyData
        {
            [JsonProperty("page")]
            public int? Page { get; set; }

            [JsonProperty("pages")]
            public int? Pages { get; set; }

            [JsonProperty("limit")]
            public int? Limit { get; set; }

            [JsonProperty("total")]
            public int? Total { get; set; }

            /// <summary>
            /// When the key is missing or null, Items stays null rather than becoming an empty
            /// list, so loops over it need a null check.
            /// </summary>
            [JsonProperty("items")]
            public List<Item>? Items { get; set; }
        }

        /// <summary>
        /// One document from the listing. Nullable value types (decimal?, long?, int?) accept JSON
        /// null, but the plain bool and DateTime members do not: a null there makes Newtonsoft
        /// throw a JsonSerializationException, while a missing key just leaves false or
        /// DateTime.MinValue.
        /// </summary>
        public class Item
        {
            [JsonProperty("address")]
            public Address Address { get; set; }

            [JsonProperty("amount")]
            public decimal? Amount { get; set; }

            [JsonProperty("amount_net")]
            public decimal? AmountNet { get; set; }

            /// <summary>
            /// The anonymization, creation, edit, document and payment dates are held as strings,
            /// unlike DueDate, so any parsing or comparison of them is left to the code that reads
            /// them.
            /// </summary>
            [JsonProperty("anonymize_due_date")]
            public string AnonymizeDueDate { get; set; }

            [JsonProperty("anonymize_status")]
            public string AnonymizeStatus { get; set; }

            [JsonProperty("anonymized_at")]
            public string AnonymizedAt { get; set; }

            [JsonProperty("attachment_ids")]
            public List<int> AttachmentIds { get; set; }

            [JsonProperty("bank_debit_form")]
            public string BankDebitForm { get; set; }

            [JsonProperty("billing_country")]
            public string BillingCountry { get; set; }

            [JsonProperty("buyer_reference")]
            public string BuyerReference { get; set; }

            [JsonProperty("calc_vat_from")]
            public int? CalcVatFrom { get; set; }

            [JsonProperty("cancel_id")]
            public string CancelId { get; set; }

            [JsonProperty("cash_allowance")]
            public string CashAllowance { get; set; }

            [JsonProperty("cash_allowance_days")]
            public int? CashAllowanceDays { get; set; }

            [JsonProperty("cash_allowance_text")]
            public string CashAllowanceText { get; set; }

            [JsonProperty("contact_id")]
            public string ContactId { get; set; }

            [JsonProperty("contact_label")]
            public string ContactLabel { get; set; }

            [JsonProperty("contact_text")]
            public string ContactText { get; set; }

            [JsonProperty("created_at")]
            public string CreatedAt { get; set; }

            [JsonProperty("currency")]
            public string Currency { get; set; }

            /// <summary>
            /// CustomerId is a long? while ContactId, ProjectId, RefId, RootId and CancelId are
            /// strings, so these identifiers cannot be compared to one another without converting
            /// first.
            /// </summary>
            [JsonProperty("customer_id")]
            public long? CustomerId { get; set; }

            /// <summary>
            /// Holds the customer's full record as it was embedded in this document, separate from
            /// the customer id field above.
            /// </summary>
            [JsonProperty("customer_snapshot")]
            public CustomerSnapshot CustomerSnapshot { get; set; }

            [JsonProperty("discount")]
            public decimal? Discount { get; set; }

            [JsonProperty("discount_type")]
            public string DiscountType { get; set; }

            [JsonProperty("document_date")]
            public string DocumentDate { get; set; }

            /// <summary>
            /// DueDate is not nullable: a JSON null here aborts deserialization of the whole page,
            /// and an absent key yields DateTime.MinValue, which callers should not mistake for a
            /// real date.
            /// </summary>
            [JsonProperty("due_date")]
            public DateTime DueDate { get; set; }

            [JsonProperty("due_in_days")]
            public int? DueInDays { get; set; }

            [JsonProperty("edited_at")]
            public string EditedAt { get; set; }

            [JsonProperty("external_id")]
            public string ExternalId { get; set; }

            /// <summary>
            /// Each entry pairs a type string with a list of config strings; see FileFormat below.
            /// </summary>
            [JsonProperty("file_format_config")]
            public List<FileFormat> FileFormatConfig { get; set; }

            [JsonProperty("fulfillment_country")]
            public string FulfillmentCountry { get; set; }

            [JsonProperty("grace_period")]
            public int? GracePeriod { get; set; }

            /// <summary>
            /// Id is nullable here but plain long on ItemDetail and PaymentItem, so a document id
            /// may be null while line and payment ids default to 0.
            /// </summary>
            [JsonProperty("id")]
            public long? Id { get; set; }

            /// <summary>
            /// These bool flags default to false when the key is missing, so "absent" cannot be
            /// told apart from an explicit false.
            /// </summary>
            [JsonProperty("is_acceptable_on_public_domain")]
            public bool IsAcceptableOnPublicDomain { get; set; }

            [JsonProperty("is_archive")]
            public bool IsArchive { get; set; }

            [JsonProperty("is_draft")]
            public bool IsDraft { get; set; }

            [JsonProperty("is_oss")]
            public bool IsOss { get; set; }

            [JsonProperty("is_replica")]
            public bool IsReplica { get; set; }

            [JsonProperty("item_notes")]
            public List<string> ItemNotes { get; set; }

            /// <summary>
            /// The JSON key "items" is reused one level down: at the top it holds documents
            /// (PropertyData.Items), inside a document it holds line entries, mapped here to
            /// ItemDetail.
            /// </summary>
            [JsonProperty("items")]
            public List<ItemDetail> ItemDetail { get; set; }

            /// <summary>
            /// Reuses the Address shape. Address serves both the main address and this label
            /// address, so every field described on Address applies to both.
            /// </summary>
            [JsonProperty("label_address")]
            public Address LabelAddress { get; set; }

            [JsonProperty("last_postbox_id")]
            public string LastPostboxId { get; set; }

            [JsonProperty("login_id")]
            public long? LoginId { get; set; }

            [JsonProperty("number")]
            public string Number { get; set; }

            [JsonProperty("order_number")]
            public string OrderNumber { get; set; }

            [JsonProperty("paid_amount")]
            public decimal? PaidAmount { get; set; }

            [JsonProperty("paid_at")]
            public string PaidAt { get; set; }

            [JsonProperty("pdf_pages")]
            public int? PdfPages { get; set; }

            [JsonProperty("pdf_template")]
            public string PdfTemplate { get; set; }

            [JsonProperty("project_id")]
            public string ProjectId { get; set; }

            [JsonProperty("ref_id")]
            public string RefId { get; set; }

            [JsonProperty("replica_url")]
            public string ReplicaUrl { get; set; }

            [JsonProperty("root_id")]
            public string RootId { get; set; }

            /// <summary>
            /// A nested object, not a date: which of its date fields carries meaning is given by
            /// its own type field.
            /// </summary>
            [JsonProperty("service_date")]
            public ServiceDate ServiceDate { get; set; }

            [JsonProperty("shipping_country")]
            public string ShippingCountry { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("text")]
            public string Text { get; set; }

            [JsonProperty("text_prefix")]
            public string TextPrefix { get; set; }

            [JsonProperty("text_tax")]
            public string TextTax { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("use_shipping_address")]
            public bool UseShippingAddress { get; set; }

            [JsonProperty("vat_country")]
            public string VatCountry { get; set; }

            [JsonProperty("vat_id")]
            public string VatId { get; set; }

            [JsonProperty("vat_option")]
            public string VatOption { get; set; }

            [JsonProperty("payment_type")]
            public string PaymentType { get; set; }

            [JsonProperty("reference")]
            public string Reference { get; set; }
        }

        /// <summary>
        /// Postal address shape shared by Address and LabelAddress. Salutation is an int? code and
        /// Personal a plain bool, so a JSON null on Personal throws during deserialization.
        /// </summary>
        public class Address
        {
            [JsonProperty("city")]
            public string City { get; set; }

            [JsonProperty("company_name")]
            public string CompanyName { get; set; }

            [JsonProperty("country")]
            public string Country { get; set; }

            [JsonProperty("first_name")]
            public string FirstName { get; set; }

            [JsonProperty("last_name")]
            public string LastName { get; set; }

            [JsonProperty("personal")]
            public bool Personal { get; set; }

            /// <summary>
            /// Salutation is read as a number; its meaning is not resolved here, and callers get
            /// the raw integer or null.
            /// </summary>
            [JsonProperty("salutation")]
            public int? Salutation { get; set; }

            [JsonProperty("state")]
            public string State { get; set; }

            [JsonProperty("street")]
            public string Street { get; set; }

            [JsonProperty("suffix_1")]
            public string Suffix1 { get; set; }

            [JsonProperty("suffix_2")]
            public string Suffix2 { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("zip_code")]
            public string ZipCode { get; set; }
        }

        /// <summary>
        /// Customer record embedded in a document. It keeps a second, separate set of delivery_*
        /// and postbox_* address fields beside the main ones, so the three addresses must be read
        /// from their own prefixes.
        /// </summary>
        public class CustomerSnapshot
        {
            [JsonProperty("acquire_options")]
            public int? AcquireOptions { get; set; }

            /// <summary>
            /// Nullable list: null when the key is missing or null, which is different from an
            /// empty list.
            /// </summary>
            [JsonProperty("additional_groups_ids")]
            public List<int>? AdditionalGroupsIds { get; set; }

            [JsonProperty("archived")]
            public bool Archived { get; set; }

            [JsonProperty("bank_account")]
            public string BankAccount { get; set; }

            [JsonProperty("bank_account_owner")]
            public string BankAccountOwner { get; set; }

            [JsonProperty("bank_bic")]
            public string BankBic { get; set; }

            [JsonProperty("bank_code")]
            public string BankCode { get; set; }

            [JsonProperty("bank_iban")]
            public string BankIban { get; set; }

            [JsonProperty("bank_name")]
            public string BankName { get; set; }

            [JsonProperty("birth_date")]
            public string BirthDate { get; set; }

            [JsonProperty("buyer_reference")]
            public string BuyerReference { get; set; }

            [JsonProperty("cash_allowance")]
            public string CashAllowance { get; set; }

            [JsonProperty("cash_allowance_days")]
            public int? CashAllowanceDays { get; set; }

            [JsonProperty("cash_discount")]
            public decimal? CashDiscount { get; set; }

            [JsonProperty("cash_discount_type")]
            public string CashDiscountType { get; set; }

            [JsonProperty("city")]
            public string City { get; set; }

            [JsonProperty("company_name")]
            public string CompanyName { get; set; }

            [JsonProperty("country")]
            public string Country { get; set; }

            [JsonProperty("court")]
            public string Court { get; set; }

            [JsonProperty("court_registry_number")]
            public string CourtRegistryNumber { get; set; }

            [JsonProperty("created_at")]
            public string CreatedAt { get; set; }

            [JsonProperty("delivery_city")]
            public string DeliveryCity { get; set; }

            [JsonProperty("delivery_company_name")]
            public string DeliveryCompanyName { get; set; }

            [JsonProperty("delivery_country")]
            public string DeliveryCountry { get; set; }

            [JsonProperty("delivery_first_name")]
            public string DeliveryFirstName { get; set; }

            [JsonProperty("delivery_last_name")]
            public string DeliveryLastName { get; set; }

            [JsonProperty("delivery_personal")]
            public bool DeliveryPersonal { get; set; }

            [JsonProperty("delivery_salutation")]
            public int? DeliverySalutation { get; set; }

            [JsonProperty("delivery_state")]
            public string DeliveryState { get; set; }

            [JsonProperty("delivery_street")]
            public string DeliveryStreet { get; set; }

            [JsonProperty("delivery_suffix_1")]
            public string DeliverySuffix1 { get; set; }

            [JsonProperty("delivery_suffix_2")]
            public string DeliverySuffix2 { get; set; }

            [JsonProperty("delivery_title")]
            public string DeliveryTitle { get; set; }

            [JsonProperty("delivery_zip_code")]
            public string DeliveryZipCode { get; set; }

            [JsonProperty("display_name")]
            public string DisplayName { get; set; }

            [JsonProperty("document_pdf_type")]
            public string DocumentPdfType { get; set; }

            /// <summary>
            /// DueInDays and GracePeriod are strings here but int? on Item. Newtonsoft turns a JSON
            /// number into its text for a string property, so a value of 14 arrives as "14" on the
            /// snapshot and as 14 on the document.
            /// </summary>
            [JsonProperty("due_in_days")]
            public string DueInDays { get; set; }

            [JsonProperty("emails")]
            public List<string>? Emails { get; set; }

            [JsonProperty("fax")]
            public string Fax { get; set; }

            [JsonProperty("first_name")]
            public string FirstName { get; set; }

            [JsonProperty("foreign_supplier_number")]
            public string ForeignSupplierNumber { get; set; }

            /// <summary>
            /// Kept as a string for the same reason as DueInDays above; convert it before any
            /// arithmetic or comparison with Item.GracePeriod.
            /// </summary>
            [JsonProperty("grace_period")]
            public string GracePeriod { get; set; }

            [JsonProperty("group_id")]
            public string GroupId { get; set; }

            [JsonProperty("id")]
            public long? Id { get; set; }

            [JsonProperty("info_1")]
            public string Info1 { get; set; }

            [JsonProperty("info_2")]
            public string Info2 { get; set; }

            [JsonProperty("internet")]
            public string Internet { get; set; }

            [JsonProperty("last_name")]
            public string LastName { get; set; }

            [JsonProperty("login_id")]
            public long? LoginId { get; set; }

            [JsonProperty("mobile")]
            public string Mobile { get; set; }

            [JsonProperty("note")]
            public string Note { get; set; }

            [JsonProperty("number")]
            public string Number { get; set; }

            [JsonProperty("payment_options")]
            public string PaymentOptions { get; set; }

            [JsonProperty("personal")]
            public bool Personal { get; set; }

            [JsonProperty("phone_1")]
            public string Phone1 { get; set; }

            [JsonProperty("phone_2")]
            public string Phone2 { get; set; }

            [JsonProperty("postbox")]
            public string Postbox { get; set; }

            [JsonProperty("postbox_city")]
            public string PostboxCity { get; set; }

            [JsonProperty("postbox_country")]
            public string PostboxCountry { get; set; }

            [JsonProperty("postbox_state")]
            public string PostboxState { get; set; }

            [JsonProperty("postbox_zip_code")]
            public string PostboxZipCode { get; set; }

            [JsonProperty("sale_price_level")]
            public string SalePriceLevel { get; set; }

            [JsonProperty("salutation")]
            public int? Salutation { get; set; }

            [JsonProperty("sepa_agreement")]
            public string SepaAgreement { get; set; }

            [JsonProperty("sepa_agreement_date")]
            public string SepaAgreementDate { get; set; }

            [JsonProperty("sepa_mandate_reference")]
            public string SepaMandateReference { get; set; }

            [JsonProperty("since_date")]
            public string SinceDate { get; set; }

            [JsonProperty("state")]
            public string State { get; set; }

            [JsonProperty("street")]
            public string Street { get; set; }

            [JsonProperty("suffix_1")]
            public string Suffix1 { get; set; }

            [JsonProperty("suffix_2")]
            public string Suffix2 { get; set; }

            [JsonProperty("supplier_number")]
            public string SupplierNumber { get; set; }

            [JsonProperty("tax_number")]
            public string TaxNumber { get; set; }

            [JsonProperty("tax_options")]
            public string TaxOptions { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("updated_at")]
            public string UpdatedAt { get; set; }

            [JsonProperty("vat_identifier")]
            public string VatIdentifier { get; set; }

            [JsonProperty("zip_code")]
            public string ZipCode { get; set; }
        }

        /// <summary>
        /// Config is a list of strings whose meaning depends on Type; the class only holds the pair
        /// and does not interpret it.
        /// </summary>
        public class FileFormat
        {
            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("config")]
            public List<string> Config { get; set; }
        }

        /// <summary>
        /// One line entry of a document. Prices and quantities are decimal? so a null stays null,
        /// while Id is a plain long that throws on JSON null and defaults to 0 when missing.
        /// </summary>
        public class ItemDetail
        {
            [JsonProperty("booking_account")]
            public string BookingAccount { get; set; }

            [JsonProperty("cost_price_charge")]
            public string CostPriceCharge { get; set; }

            [JsonProperty("cost_price_charge_type")]
            public string CostPriceChargeType { get; set; }

            [JsonProperty("cost_price_net")]
            public decimal? CostPriceNet { get; set; }

            [JsonProperty("cost_price_total")]
            public decimal? CostPriceTotal { get; set; }

            [JsonProperty("description")]
            public string Description { get; set; }

            /// <summary>
            /// Discount is a string on a line but decimal? on the document, so sums across lines
            /// and document need converting first.
            /// </summary>
            [JsonProperty("discount")]
            public string Discount { get; set; }

            [JsonProperty("discount_type")]
            public string DiscountType { get; set; }

            [JsonProperty("document_note")]
            public string DocumentNote { get; set; }

            [JsonProperty("export_cost_1")]
            public string ExportCost1 { get; set; }

            [JsonProperty("export_cost_2")]
            public string ExportCost2 { get; set; }

            /// <summary>
            /// Non-nullable: a line without an id deserializes with Id 0, so 0 cannot be taken as a
            /// real identifier.
            /// </summary>
            [JsonProperty("id")]
            public long Id { get; set; }

            [JsonProperty("item_type")]
            public string ItemType { get; set; }

            [JsonProperty("number")]
            public string Number { get; set; }

            [JsonProperty("position")]
            public int? Position { get; set; }

            [JsonProperty("position_id")]
            public long? PositionId { get; set; }

            [JsonProperty("quantity")]
            public decimal? Quantity { get; set; }

            /// <summary>
            /// The same quantity arrives both as a number and as text; the two are not checked
            /// against each other here.
            /// </summary>
            [JsonProperty("quantity_str")]
            public string QuantityStr { get; set; }

            [JsonProperty("serial_number")]
            public string SerialNumber { get; set; }

            [JsonProperty("serial_number_id")]
            public string SerialNumberId { get; set; }

            [JsonProperty("single_price_gross")]
            public decimal? SinglePriceGross { get; set; }

            [JsonProperty("single_price_net")]
            public decimal? SinglePriceNet { get; set; }

            /// <summary>
            /// Line totals are taken as sent, not recomputed from SinglePriceNet times Quantity, so
            /// they stay as the source supplied them even if they disagree.
            /// </summary>
            [JsonProperty("total_price_gross")]
            public decimal? TotalPriceGross { get; set; }

            [JsonProperty("total_price_net")]
            public decimal? TotalPriceNet { get; set; }

            [JsonProperty("total_vat")]
            public decimal? TotalVat { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("unit")]
            public string Unit { get; set; }

            [JsonProperty("vat_percent")]
            public decimal? VatPercent { get; set; }
        }

        /// <summary>
        /// Service period of a document: either a single date or a from/to range, plus free text,
        /// with Type in front. Only the single date is typed as DateTime; the range ends stay
        /// strings.
        /// </summary>
        public class ServiceDate
        {
            [JsonProperty("type")]
            public string Type { get; set; }

            /// <summary>
            /// NullValueHandling.Ignore makes a JSON null for "date" get skipped instead of
            /// throwing, leaving DateTime.MinValue. On serializing it has no effect, because a
            /// DateTime is never null and is always written.
            /// </summary>
            [JsonProperty("date", NullValueHandling = NullValueHandling.Ignore)]
            public DateTime DateValue { get; set; }

            [JsonProperty("date_from")]
            public string DateFrom { get; set; }

            [JsonProperty("date_to")]
            public string DateTo { get; set; }

            [JsonProperty("text")]
            public string Text { get; set; }
        }

        /// <summary>
        /// Paging envelope for the payment listing. Unlike PropertyData, its counters are plain int
        /// with no JsonProperty, so they bind through Newtonsoft's case-insensitive name match
        /// ("page" to Page). A missing counter reads as 0, and a JSON null throws.
        /// </summary>
        public class PaymentResponse
        {
            public int Page { get; set; }

            public int Pages { get; set; }

            public int Limit { get; set; }

            public int Total { get; set; }

            /// <summary>
            /// Bound by the same case-insensitive match to "items"; when the key is missing or null
            /// the list is null, not empty.
            /// </summary>
            public List<PaymentItem> Items { get; set; }
        }

        /// <summary>
        /// One payment entry. Id and Reference have no JsonProperty and bind by case-insensitive
        /// name match to "id" and "reference"; the other members map explicitly.
        /// </summary>
        public class PaymentItem
        {
            /// <summary>
            /// Plain long: a JSON null throws, and a missing key gives 0.
            /// </summary>
            public long Id { get; set; }

            [JsonProperty("document_id")]
            public string DocumentId { get; set; }

            /// <summary>
            /// Non-nullable, unlike Item.LoginId, so a payment that arrives without a login id
            /// deserializes as 0 rather than null.
            /// </summary>
            [JsonProperty("login_id")]
            public long LoginId { get; set; }

            [JsonProperty("amount")]
            public decimal? Amount { get; set; }

            /// <summary>
            /// Non-nullable DateTime: an absent key gives DateTime.MinValue, and a null aborts the
            /// whole page.
            /// </summary>
            [JsonProperty("payment_at")]
            public DateTime PaymentAt { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("provider")]
            public string Provider { get; set; }

            public string Reference { get; set; }

            [JsonProperty("notice")]
            public string Notice { get; set; }

            [JsonProperty("is_overdue_fee")]
            public bool IsOverdueFee { get; set; }
        }
    }

    /// <summary>
    /// Flat payment record whose members mirror PaymentItem field for field, but which is described
    /// through DataAnnotations (display name, order, Required) rather than JSON names.
    /// Display.Order sets where a member goes among the others for tools that read it.
    /// </summary>
    public class EasyBillZahlungen
    {
        /// <summary>
        /// Required only fails validation on null, and a plain long can never be null, so this
        /// check on Id always passes. The same holds for LoginId and BezahltAm.
        /// </summary>
        [Display(Name = "Id", Order = 1), Description("Order Id"), Required()]
        public long Id { get; set; } = default!;

        /// <summary>
        /// Assigning default! leaves the string null while silencing the nullable warning, so an
        /// unassigned DokumentenId fails Required; by default Required also rejects empty or
        /// whitespace-only strings.
        /// </summary>
        [Display(Name = "Dokument-Id", Order = 1), Description("Document-Id"), Required()]
        public string DokumentenId { get; set; } = default!;

        [Display(Name = "LoginId", Order = 2), Description("Login Id"), Required()]
        public long LoginId { get; set; } = default!;

        /// <summary>
        /// Menge is decimal?, so unlike the plain value-type members, Required can fail here when
        /// the value is left null.
        /// </summary>
        [Display(Name = "Menge", Order = 3), Description("Amount"), Required()]
        public decimal? Menge { get; set; } = default!;

        /// <summary>
        /// A plain DateTime always passes Required; an unset value stays DateTime.MinValue.
        /// </summary>
        [Display(Name = "Bezahlt am", Order = 4), Description("paymentAt"), Required()]
        public DateTime BezahltAm { get; set; } = default!;

        /// <summary>
        /// The ? annotation only affects compile-time checks: at validation time Required still
        /// rejects a null or empty Zahlungsart.
        /// </summary>
        [Display(Name = "Zahlungsart", Order = 5), Description("payment_type"), Required()]
        public string? Zahlungsart { get; set; } = default!;

        [Display(Name = "Provider", Order = 6), Description("Zahlungsanbieter"), Required()]
        public string Provider { get; set; } = default!;

        /// <summary>
        /// No initializer, so Reference starts as null and fails Required until assigned, despite
        /// its string? annotation.
        /// </summary>
        [Display(Name = "Referenz", Order = 5), Description("Referenznummer der Zahlung"), Required()]
        public string? Reference { get; set; }

    }
}
