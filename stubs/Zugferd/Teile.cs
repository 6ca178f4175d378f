// Stand-in for s2industries.ZUGFeRD (ZUGFeRD-csharp), not the real library: the parts of an invoice.
using System;

namespace s2industries.ZUGFeRD
{
    /// <summary>
    /// Plain property holders with no checks or defaults of their own, filled by the Set and Add
    /// methods of InvoiceDescriptor.
    /// </summary>
    public class Party
    {
        public string Name { get; set; }
        public string Postcode { get; set; }
        public string City { get; set; }
        public string Street { get; set; }
        public CountryCodes? Country { get; set; }
    }

    public class Contact
    {
        public string Name { get; set; }
        public string OrgUnit { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNo { get; set; }
        public string FaxNo { get; set; }
    }

    public class TaxRegistration
    {
        public string No { get; set; }
        public TaxRegistrationSchemeID SchemeID { get; set; }
    }

    public class PaymentMeans
    {
        public PaymentMeansTypeCodes? TypeCode { get; set; }
        public string Information { get; set; }
        public string SEPACreditorIdentifier { get; set; }
        public string SEPAMandateReference { get; set; }
    }

    public class BankAccount
    {
        public string IBAN { get; set; }
        public string BIC { get; set; }
    }

    public class PaymentTerms
    {
        public string Description { get; set; }
        public DateTime? DueDate { get; set; }
        public PaymentTermsType? PaymentTermsType { get; set; }
    }

    public class Note
    {
        public string Content { get; set; }
    }

    public class InvoiceReferencedDocument
    {
        public string ID { get; set; }
        public DateTime? IssueDateTime { get; set; }
    }

    public class Tax
    {
        public decimal BasisAmount { get; set; }
        public decimal Percent { get; set; }
        public decimal TaxAmount { get; set; }
        public TaxTypes TypeCode { get; set; }
        public TaxCategoryCodes CategoryCode { get; set; }
    }

    public class TradeLineItem
    {
        public string LineID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal? NetUnitPrice { get; set; }
        public decimal? GrossUnitPrice { get; set; }
        public decimal? UnitQuantity { get; set; }
        public decimal BilledQuantity { get; set; }
        public QuantityCodes UnitCode { get; set; }
        public decimal? LineTotalAmount { get; set; }
        public TaxTypes TaxType { get; set; }
        public TaxCategoryCodes TaxCategoryCode { get; set; }
        public decimal TaxPercent { get; set; }
        public Party ShipTo { get; set; }
        public Party UltimateShipTo { get; set; }
    }

    /// <summary>Not used by the stand-in (the callers pass null); exists for the Save signature.</summary>
    public class InvoiceFormatOptions
    {
    }
}
