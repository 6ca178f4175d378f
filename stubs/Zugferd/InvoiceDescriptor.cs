// Stand-in for s2industries.ZUGFeRD (ZUGFeRD-csharp), not the real library: the invoice, built by the caller, saved as CII XML, loaded back.
using System;
using System.Collections.Generic;
using System.IO;

namespace s2industries.ZUGFeRD
{
    /// <summary>
    /// Collects an invoice from the Set and Add calls into properties and private lists, hands it
    /// to CiiSchreiber on Save and gets it back from CiiLeser on Load.
    /// </summary>
    public class InvoiceDescriptor
    {
        private readonly List<TradeLineItem> _positionen = new List<TradeLineItem>();
        private readonly List<Tax> _steuern = new List<Tax>();
        private readonly List<PaymentTerms> _zahlungsbedingungen = new List<PaymentTerms>();
        private readonly List<TaxRegistration> _steuerSeller = new List<TaxRegistration>();
        private readonly List<TaxRegistration> _steuerBuyer = new List<TaxRegistration>();
        private readonly List<InvoiceReferencedDocument> _bezuege = new List<InvoiceReferencedDocument>();

        public string InvoiceNo { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public CurrencyCodes Currency { get; set; }
        public InvoiceType Type { get; set; } = InvoiceType.Invoice;
        /// <summary>The profile the XML was written or read with.</summary>
        public Profile Profile { get; set; } = Profile.Basic;
        public string ReferenceOrderNo { get; set; }
        public DateTime? ActualDeliveryDate { get; set; }
        public List<Note> Notes { get; } = new List<Note>();

        public Party Seller { get; set; }
        public Contact SellerContact { get; set; }
        public Party Buyer { get; set; }
        public Contact BuyerContact { get; set; }
        public Party ShipTo { get; set; }
        public Party ShipFrom { get; set; }

        public PaymentMeans PaymentMeans { get; set; }
        public List<BankAccount> CreditorBankAccounts { get; } = new List<BankAccount>();

        public decimal? LineTotalAmount { get; set; }
        public decimal? TaxBasisAmount { get; set; }
        public decimal? TaxTotalAmount { get; set; }
        public decimal? GrandTotalAmount { get; set; }
        public decimal? DuePayableAmount { get; set; }

        public static InvoiceDescriptor CreateInvoice(string invoiceNo, DateTime invoiceDate, CurrencyCodes currency)
            => new InvoiceDescriptor { InvoiceNo = invoiceNo, InvoiceDate = invoiceDate, Currency = currency };

        public void AddNote(string note) => Notes.Add(new Note { Content = note });

        public void AddInvoiceReferencedDocument(string id, DateTime? issueDateTime = null)
            => _bezuege.Add(new InvoiceReferencedDocument { ID = id, IssueDateTime = issueDateTime });

        public List<InvoiceReferencedDocument> GetInvoiceReferencedDocuments() => _bezuege;

        public void SetSeller(string name, string postcode, string city, string street, CountryCodes country)
            => Seller = new Party { Name = name, Postcode = postcode, City = city, Street = street, Country = country };

        public void SetBuyer(string name, string postcode, string city, string street, CountryCodes country)
            => Buyer = new Party { Name = name, Postcode = postcode, City = city, Street = street, Country = country };

        public void SetSellerContact(string name = "", string orgunit = "", string emailAddress = "", string phoneno = "", string faxno = "")
            => SellerContact = new Contact { Name = name, OrgUnit = orgunit, EmailAddress = emailAddress, PhoneNo = phoneno, FaxNo = faxno };

        public void SetBuyerContact(string name = "", string orgunit = "", string emailAddress = "", string phoneno = "", string faxno = "")
            => BuyerContact = new Contact { Name = name, OrgUnit = orgunit, EmailAddress = emailAddress, PhoneNo = phoneno, FaxNo = faxno };

        public void AddSellerTaxRegistration(string no, TaxRegistrationSchemeID schemeId)
            => _steuerSeller.Add(new TaxRegistration { No = no, SchemeID = schemeId });

        public void AddBuyerTaxRegistration(string no, TaxRegistrationSchemeID schemeId)
            => _steuerBuyer.Add(new TaxRegistration { No = no, SchemeID = schemeId });

        public List<TaxRegistration> GetSellerTaxRegistration() => _steuerSeller;

        public List<TaxRegistration> GetBuyerTaxRegistration() => _steuerBuyer;

        /// <param name="identifikationsnummer">SEPA creditor identifier.</param>
        /// <param name="mandatsnummer">SEPA mandate reference.</param>
        public void SetPaymentMeans(PaymentMeansTypeCodes paymentCode, string information = "", string identifikationsnummer = null, string mandatsnummer = null)
            => PaymentMeans = new PaymentMeans { TypeCode = paymentCode, Information = information, SEPACreditorIdentifier = identifikationsnummer, SEPAMandateReference = mandatsnummer };

        public void AddCreditorFinancialAccount(string iban, string bic)
            => CreditorBankAccounts.Add(new BankAccount { IBAN = iban, BIC = bic });

        public void AddTradePaymentTerms(string description, DateTime? dueDate = null)
            => _zahlungsbedingungen.Add(new PaymentTerms { Description = description, DueDate = dueDate });

        public List<PaymentTerms> GetTradePaymentTerms() => _zahlungsbedingungen;

        public TradeLineItem AddTradeLineItem(string name, decimal netUnitPrice, QuantityCodes unitCode, string description,
            decimal? unitQuantity, decimal? grossUnitPrice, decimal billedQuantity, decimal? lineTotalAmount,
            TaxTypes? taxType, TaxCategoryCodes? categoryCode, decimal taxPercent)
        {
            var pos = new TradeLineItem
            {
                LineID = (_positionen.Count + 1).ToString(System.Globalization.CultureInfo.InvariantCulture),
                Name = name, Description = description, NetUnitPrice = netUnitPrice, GrossUnitPrice = grossUnitPrice,
                UnitQuantity = unitQuantity, BilledQuantity = billedQuantity, UnitCode = unitCode, LineTotalAmount = lineTotalAmount,
                TaxType = taxType ?? TaxTypes.VAT, TaxCategoryCode = categoryCode ?? TaxCategoryCodes.S, TaxPercent = taxPercent,
            };
            _positionen.Add(pos);
            return pos;
        }

        public List<TradeLineItem> GetTradeLineItems() => _positionen;

        public void AddApplicableTradeTax(decimal basisAmount, decimal percent, decimal taxAmount, TaxTypes typeCode, TaxCategoryCodes? categoryCode = null)
            => _steuern.Add(new Tax { BasisAmount = basisAmount, Percent = percent, TaxAmount = taxAmount, TypeCode = typeCode, CategoryCode = categoryCode ?? TaxCategoryCodes.S });

        public List<Tax> GetApplicableTradeTaxes() => _steuern;

        /// <summary>Writes the invoice as CII XML (UN/CEFACT D16B, as ZUGFeRD 2.3 / Factur-X / XRechnung use it).</summary>
        public void Save(string filename, ZUGFeRDVersion version = ZUGFeRDVersion.Version23, Profile profile = Profile.Basic,
            ZUGFeRDFormats format = ZUGFeRDFormats.CII, InvoiceFormatOptions options = null)
        {
            using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
                Save(fs, version, profile, format, options);
        }

        public void Save(Stream stream, ZUGFeRDVersion version = ZUGFeRDVersion.Version23, Profile profile = Profile.Basic,
            ZUGFeRDFormats format = ZUGFeRDFormats.CII, InvoiceFormatOptions options = null)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            // Version1 and Version20 throw NotSupportedException in this stub, whereas
            // ZUGFeRD-csharp writes those versions as well as Version23.
            if (version != ZUGFeRDVersion.Version23) throw new NotSupportedException("ZUGFeRD stand-in: only Version23 is written.");
            // UBL is rejected here, while the library writes both CII and UBL.
            if (format != ZUGFeRDFormats.CII) throw new NotSupportedException("ZUGFeRD stand-in: only the CII syntax is written.");
            Profile = profile;
            // The options argument is not passed to the writer, so it has no effect in this stub,
            // unlike the library, whose writers take these options.
            CiiSchreiber.Schreiben(this, stream, profile);
        }

        /// <summary>Reads CII XML (ZUGFeRD 2.x / Factur-X / XRechnung CII) from the stream's current position.</summary>
        public static InvoiceDescriptor Load(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            return CiiLeser.Lesen(stream);
        }

        public static InvoiceDescriptor Load(string filename)
        {
            using (var fs = File.OpenRead(filename)) return Load(fs);
        }
    }
}
