// Stand-in for s2industries.ZUGFeRD (ZUGFeRD-csharp), not the real library: CII XML (UN/CEFACT CrossIndustryInvoice D16B) writer and reader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace s2industries.ZUGFeRD
{
    internal static class Cii
    {
        internal static readonly XNamespace Rsm = "urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100";
        internal static readonly XNamespace Ram = "urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100";
        internal static readonly XNamespace Udt = "urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100";
        internal static readonly XNamespace Qdt = "urn:un:unece:uncefact:data:standard:QualifiedDataType:100";

        internal const string Comfort = "urn:cen.eu:en16931:2017";
        internal const string Basic = "urn:cen.eu:en16931:2017#compliant#urn:factur-x.eu:1p0:basic";
        internal const string XRechnung = "urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de:kosit:xrechnung_3.0";
        internal const string Peppol = "urn:fdc:peppol.eu:2017:poacc:billing:01:1.0";

        /// <summary>
        /// Only Comfort, Basic and XRechnung get a guideline ID here. In this stub any other
        /// profile, such as Minimum, BasicWL or Extended, throws NotSupportedException, while
        /// ZUGFeRD-csharp also writes those profiles.
        /// </summary>
        internal static string Guideline(Profile p) => p switch
        {
            Profile.Comfort => Comfort,
            Profile.Basic => Basic,
            Profile.XRechnung => XRechnung,
            _ => throw new NotSupportedException("ZUGFeRD stand-in: profile " + p + " is not written."),
        };

        /// <summary>
        /// Guideline IDs of Minimum, BasicWL or Extended come back as Profile.Unknown in this stub,
        /// while ZUGFeRD-csharp recognizes them. Any ID containing "xrechnung" maps to
        /// Profile.XRechnung, whatever XRechnung version it names.
        /// </summary>
        internal static Profile AusGuideline(string id) =>
            id == Comfort ? Profile.Comfort : id == Basic ? Profile.Basic
            : id != null && id.Contains("xrechnung") ? Profile.XRechnung : Profile.Unknown;
    }

    internal static class CiiSchreiber
    {
        private static readonly XNamespace Ram = Cii.Ram;

        internal static void Schreiben(InvoiceDescriptor d, Stream ziel, Profile profil)
        {
            var kontext = new XElement(Cii.Rsm + "ExchangedDocumentContext");
            if (profil == Profile.XRechnung)
                kontext.Add(new XElement(Ram + "BusinessProcessSpecifiedDocumentContextParameter", E("ID", Cii.Peppol)));
            kontext.Add(new XElement(Ram + "GuidelineSpecifiedDocumentContextParameter", E("ID", Cii.Guideline(profil))));

            var dokument = new XElement(Cii.Rsm + "ExchangedDocument",
                E("ID", d.InvoiceNo),
                E("TypeCode", ((int)d.Type).ToString(CultureInfo.InvariantCulture)),
                Datum("IssueDateTime", d.InvoiceDate, Cii.Udt),
                d.Notes.Where(n => !string.IsNullOrEmpty(n.Content)).Select(n => new XElement(Ram + "IncludedNote", E("Content", n.Content))));

            var transaktion = new XElement(Cii.Rsm + "SupplyChainTradeTransaction");
            foreach (TradeLineItem p in d.GetTradeLineItems())
                transaktion.Add(Position(p));

            transaktion.Add(new XElement(Ram + "ApplicableHeaderTradeAgreement",
                Opt("BuyerReference", d.ReferenceOrderNo),
                Partei("SellerTradeParty", d.Seller, d.SellerContact, d.GetSellerTaxRegistration()),
                Partei("BuyerTradeParty", d.Buyer, d.BuyerContact, d.GetBuyerTaxRegistration()),
                string.IsNullOrEmpty(d.ReferenceOrderNo) ? null : new XElement(Ram + "BuyerOrderReferencedDocument", E("IssuerAssignedID", d.ReferenceOrderNo))));

            transaktion.Add(new XElement(Ram + "ApplicableHeaderTradeDelivery",
                Partei("ShipToTradeParty", d.ShipTo, null, null),
                Partei("ShipFromTradeParty", d.ShipFrom, null, null),
                d.ActualDeliveryDate == null ? null : new XElement(Ram + "ActualDeliverySupplyChainEvent", Datum("OccurrenceDateTime", d.ActualDeliveryDate, Cii.Udt))));

            string waehrung = d.Currency.ToString();
            var abrechnung = new XElement(Ram + "ApplicableHeaderTradeSettlement",
                Opt("CreditorReferenceID", d.PaymentMeans?.SEPACreditorIdentifier),
                E("InvoiceCurrencyCode", waehrung));
            if (d.PaymentMeans != null)
            {
                IEnumerable<BankAccount> konten = d.CreditorBankAccounts.Count > 0 ? d.CreditorBankAccounts : new List<BankAccount> { null };
                foreach (BankAccount konto in konten)
                    abrechnung.Add(new XElement(Ram + "SpecifiedTradeSettlementPaymentMeans",
                        E("TypeCode", ((int)(d.PaymentMeans.TypeCode ?? PaymentMeansTypeCodes.Unknown)).ToString(CultureInfo.InvariantCulture)),
                        Opt("Information", d.PaymentMeans.Information),
                        konto == null || string.IsNullOrEmpty(konto.IBAN) ? null : new XElement(Ram + "PayeePartyCreditorFinancialAccount", E("IBANID", konto.IBAN)),
                        konto == null || string.IsNullOrEmpty(konto.BIC) ? null : new XElement(Ram + "PayeeSpecifiedCreditorFinancialInstitution", E("BICID", konto.BIC))));
            }
            foreach (Tax t in d.GetApplicableTradeTaxes())
                abrechnung.Add(new XElement(Ram + "ApplicableTradeTax",
                    E("CalculatedAmount", Betrag(t.TaxAmount)), E("TypeCode", t.TypeCode.ToString()), E("BasisAmount", Betrag(t.BasisAmount)),
                    E("CategoryCode", t.CategoryCode.ToString()), E("RateApplicablePercent", Betrag(t.Percent))));
            foreach (PaymentTerms z in d.GetTradePaymentTerms())
                abrechnung.Add(new XElement(Ram + "SpecifiedTradePaymentTerms",
                    Opt("Description", z.Description), Datum("DueDateDateTime", z.DueDate, Cii.Udt),
                    Opt("DirectDebitMandateID", d.PaymentMeans?.SEPAMandateReference)));
            abrechnung.Add(new XElement(Ram + "SpecifiedTradeSettlementHeaderMonetarySummation",
                Summe("LineTotalAmount", d.LineTotalAmount, null), Summe("TaxBasisTotalAmount", d.TaxBasisAmount, null),
                Summe("TaxTotalAmount", d.TaxTotalAmount, waehrung), Summe("GrandTotalAmount", d.GrandTotalAmount, null),
                Summe("DuePayableAmount", d.DuePayableAmount, null)));
            foreach (InvoiceReferencedDocument b in d.GetInvoiceReferencedDocuments())
                abrechnung.Add(new XElement(Ram + "InvoiceReferencedDocument", E("IssuerAssignedID", b.ID), Datum("FormattedIssueDateTime", b.IssueDateTime, Cii.Qdt)));
            transaktion.Add(abrechnung);

            var wurzel = new XElement(Cii.Rsm + "CrossIndustryInvoice",
                new XAttribute(XNamespace.Xmlns + "rsm", Cii.Rsm), new XAttribute(XNamespace.Xmlns + "ram", Cii.Ram),
                new XAttribute(XNamespace.Xmlns + "qdt", Cii.Qdt), new XAttribute(XNamespace.Xmlns + "udt", Cii.Udt),
                kontext, dokument, transaktion);

            var einstellungen = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false };
            using (XmlWriter w = XmlWriter.Create(ziel, einstellungen))
                new XDocument(new XDeclaration("1.0", "UTF-8", null), wurzel).Save(w);
        }

        private static XElement Position(TradeLineItem p)
        {
            return new XElement(Ram + "IncludedSupplyChainTradeLineItem",
                new XElement(Ram + "AssociatedDocumentLineDocument", E("LineID", p.LineID)),
                new XElement(Ram + "SpecifiedTradeProduct", E("Name", p.Name), Opt("Description", p.Description)),
                new XElement(Ram + "SpecifiedLineTradeAgreement",
                    p.GrossUnitPrice == null ? null : new XElement(Ram + "GrossPriceProductTradePrice", E("ChargeAmount", Zahl(p.GrossUnitPrice.Value, 4))),
                    new XElement(Ram + "NetPriceProductTradePrice", E("ChargeAmount", Zahl(p.NetUnitPrice ?? 0m, 4)),
                        p.UnitQuantity == null ? null : new XElement(Ram + "BasisQuantity", new XAttribute("unitCode", p.UnitCode.ToString()), Zahl(p.UnitQuantity.Value, 4)))),
                new XElement(Ram + "SpecifiedLineTradeDelivery",
                    new XElement(Ram + "BilledQuantity", new XAttribute("unitCode", p.UnitCode.ToString()), Zahl(p.BilledQuantity, 4)),
                    Partei("ShipToTradeParty", p.ShipTo, null, null),
                    Partei("UltimateShipToTradeParty", p.UltimateShipTo, null, null)),
                new XElement(Ram + "SpecifiedLineTradeSettlement",
                    new XElement(Ram + "ApplicableTradeTax", E("TypeCode", p.TaxType.ToString()), E("CategoryCode", p.TaxCategoryCode.ToString()),
                        E("RateApplicablePercent", Betrag(p.TaxPercent))),
                    new XElement(Ram + "SpecifiedTradeSettlementLineMonetarySummation",
                        E("LineTotalAmount", Betrag(p.LineTotalAmount ?? (p.NetUnitPrice ?? 0m) * p.BilledQuantity)))));
        }

        private static XElement Partei(string name, Party p, Contact k, List<TaxRegistration> steuer)
        {
            if (p == null) return null;
            XElement kontakt = null;
            if (k != null && new[] { k.Name, k.OrgUnit, k.PhoneNo, k.FaxNo, k.EmailAddress }.Any(s => !string.IsNullOrEmpty(s)))
                kontakt = new XElement(Ram + "DefinedTradeContact",
                    Opt("PersonName", k.Name), Opt("DepartmentName", k.OrgUnit),
                    string.IsNullOrEmpty(k.PhoneNo) ? null : new XElement(Ram + "TelephoneUniversalCommunication", E("CompleteNumber", k.PhoneNo)),
                    string.IsNullOrEmpty(k.FaxNo) ? null : new XElement(Ram + "FaxUniversalCommunication", E("CompleteNumber", k.FaxNo)),
                    string.IsNullOrEmpty(k.EmailAddress) ? null : new XElement(Ram + "EmailURIUniversalCommunication", E("URIID", k.EmailAddress)));
            return new XElement(Ram + name,
                Opt("Name", p.Name), kontakt,
                new XElement(Ram + "PostalTradeAddress", Opt("PostcodeCode", p.Postcode), Opt("LineOne", p.Street), Opt("CityName", p.City),
                    p.Country == null ? null : E("CountryID", p.Country.ToString())),
                steuer?.Where(s => !string.IsNullOrEmpty(s.No)).Select(s => new XElement(Ram + "SpecifiedTaxRegistration",
                    new XElement(Ram + "ID", new XAttribute("schemeID", s.SchemeID.ToString()), s.No))));
        }

        private static XElement E(string name, string wert) => new XElement(Ram + name, wert ?? string.Empty);

        private static XElement Opt(string name, string wert) => string.IsNullOrEmpty(wert) ? null : E(name, wert);

        private static XElement Datum(string name, DateTime? d, XNamespace ns) => d == null ? null
            : new XElement(Ram + name, new XElement(ns + "DateTimeString", new XAttribute("format", "102"), d.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture)));

        private static XElement Summe(string name, decimal? wert, string waehrung) => wert == null ? null
            : new XElement(Ram + name, waehrung == null ? null : new XAttribute("currencyID", waehrung), Betrag(wert.Value));

        internal static string Betrag(decimal d) => Zahl(d, 2);

        /// <summary>Rounded half away from zero to at most <paramref name="stellen"/> decimals, at least 2, invariant culture.</summary>
        private static string Zahl(decimal d, int stellen) =>
            decimal.Round(d, stellen, MidpointRounding.AwayFromZero).ToString("0.00" + new string('#', Math.Max(0, stellen - 2)), CultureInfo.InvariantCulture);
    }

    internal static class CiiLeser
    {
        private static readonly XNamespace Ram = Cii.Ram;

        internal static InvoiceDescriptor Lesen(Stream quelle)
        {
            XDocument doc;
            try { doc = XDocument.Load(quelle); }
            catch (XmlException ex) { throw new InvalidDataException("ZUGFeRD stand-in: the stream is not XML.", ex); }
            XElement w = doc.Root;
            // Only a CII root is accepted. In this stub a ZUGFeRD 1.x document
            // (rsm:CrossIndustryDocument) throws InvalidDataException, while ZUGFeRD-csharp's
            // InvoiceDescriptor.Load also reads ZUGFeRD 1.x.
            if (w == null || w.Name != Cii.Rsm + "CrossIndustryInvoice")
                throw new InvalidDataException("ZUGFeRD stand-in: only CII (rsm:CrossIndustryInvoice, ZUGFeRD 2.x / Factur-X / XRechnung) is read, not " + w?.Name + ".");

            var d = new InvoiceDescriptor();
            d.Profile = Cii.AusGuideline(Text(w.Element(Cii.Rsm + "ExchangedDocumentContext"), "GuidelineSpecifiedDocumentContextParameter", "ID"));
            XElement dok = w.Element(Cii.Rsm + "ExchangedDocument");
            d.InvoiceNo = Text(dok, "ID");
            d.Type = Enum.TryParse(Text(dok, "TypeCode"), out InvoiceType typ) ? typ : InvoiceType.Unknown;
            d.InvoiceDate = Datum(dok?.Element(Ram + "IssueDateTime"));
            foreach (XElement n in Kinder(dok, "IncludedNote")) d.AddNote(Text(n, "Content"));

            XElement tr = w.Element(Cii.Rsm + "SupplyChainTradeTransaction");
            foreach (XElement p in Kinder(tr, "IncludedSupplyChainTradeLineItem"))
            {
                XElement vereinbarung = p.Element(Ram + "SpecifiedLineTradeAgreement");
                XElement netto = vereinbarung?.Element(Ram + "NetPriceProductTradePrice");
                XElement lieferung = p.Element(Ram + "SpecifiedLineTradeDelivery");
                XElement menge = lieferung?.Element(Ram + "BilledQuantity");
                XElement basis = netto?.Element(Ram + "BasisQuantity");
                XElement abr = p.Element(Ram + "SpecifiedLineTradeSettlement");
                XElement steuer = abr?.Element(Ram + "ApplicableTradeTax");
                TradeLineItem pos = d.AddTradeLineItem(Text(p, "SpecifiedTradeProduct", "Name"), Zahl(Text(netto, "ChargeAmount")) ?? 0m,
                    Code<QuantityCodes>((string)menge?.Attribute("unitCode")), Text(p, "SpecifiedTradeProduct", "Description"),
                    Zahl(basis?.Value), Zahl(Text(vereinbarung, "GrossPriceProductTradePrice", "ChargeAmount")), Zahl(menge?.Value) ?? 0m,
                    Zahl(Text(abr, "SpecifiedTradeSettlementLineMonetarySummation", "LineTotalAmount")),
                    Code<TaxTypes>(Text(steuer, "TypeCode")), Code<TaxCategoryCodes>(Text(steuer, "CategoryCode")), Zahl(Text(steuer, "RateApplicablePercent")) ?? 0m);
                pos.LineID = Text(p, "AssociatedDocumentLineDocument", "LineID");
                pos.ShipTo = Partei(lieferung?.Element(Ram + "ShipToTradeParty"));
                pos.UltimateShipTo = Partei(lieferung?.Element(Ram + "UltimateShipToTradeParty"));
            }

            XElement ver = tr?.Element(Ram + "ApplicableHeaderTradeAgreement");
            d.ReferenceOrderNo = Text(ver, "BuyerOrderReferencedDocument", "IssuerAssignedID") ?? Text(ver, "BuyerReference");
            d.Seller = Partei(ver?.Element(Ram + "SellerTradeParty"));
            d.SellerContact = Kontakt(ver?.Element(Ram + "SellerTradeParty"));
            d.Buyer = Partei(ver?.Element(Ram + "BuyerTradeParty"));
            d.BuyerContact = Kontakt(ver?.Element(Ram + "BuyerTradeParty"));
            Steuernummern(ver?.Element(Ram + "SellerTradeParty"), d.AddSellerTaxRegistration);
            Steuernummern(ver?.Element(Ram + "BuyerTradeParty"), d.AddBuyerTaxRegistration);

            XElement lief = tr?.Element(Ram + "ApplicableHeaderTradeDelivery");
            d.ShipTo = Partei(lief?.Element(Ram + "ShipToTradeParty"));
            d.ShipFrom = Partei(lief?.Element(Ram + "ShipFromTradeParty"));
            d.ActualDeliveryDate = Datum(lief?.Element(Ram + "ActualDeliverySupplyChainEvent")?.Element(Ram + "OccurrenceDateTime"));

            XElement ab = tr?.Element(Ram + "ApplicableHeaderTradeSettlement");
            d.Currency = Code<CurrencyCodes>(Text(ab, "InvoiceCurrencyCode"));
            string mandat = Kinder(ab, "SpecifiedTradePaymentTerms").Select(z => Text(z, "DirectDebitMandateID")).FirstOrDefault(s => s != null);
            bool ersteZahlungsart = true;
            foreach (XElement z in Kinder(ab, "SpecifiedTradeSettlementPaymentMeans"))
            {
                if (ersteZahlungsart)
                    d.SetPaymentMeans(Code<PaymentMeansTypeCodes>(Text(z, "TypeCode")), Text(z, "Information"), Text(ab, "CreditorReferenceID"), mandat);
                ersteZahlungsart = false;
                string iban = Text(z, "PayeePartyCreditorFinancialAccount", "IBANID");
                if (iban != null) d.AddCreditorFinancialAccount(iban, Text(z, "PayeeSpecifiedCreditorFinancialInstitution", "BICID"));
            }
            if (d.PaymentMeans == null) d.PaymentMeans = new PaymentMeans { SEPACreditorIdentifier = Text(ab, "CreditorReferenceID"), SEPAMandateReference = mandat };
            foreach (XElement t in Kinder(ab, "ApplicableTradeTax"))
                d.AddApplicableTradeTax(Zahl(Text(t, "BasisAmount")) ?? 0m, Zahl(Text(t, "RateApplicablePercent")) ?? 0m, Zahl(Text(t, "CalculatedAmount")) ?? 0m,
                    Code<TaxTypes>(Text(t, "TypeCode")), Code<TaxCategoryCodes>(Text(t, "CategoryCode")));
            foreach (XElement z in Kinder(ab, "SpecifiedTradePaymentTerms"))
                d.AddTradePaymentTerms(Text(z, "Description"), Datum(z.Element(Ram + "DueDateDateTime")));
            XElement summen = ab?.Element(Ram + "SpecifiedTradeSettlementHeaderMonetarySummation");
            d.LineTotalAmount = Zahl(Text(summen, "LineTotalAmount"));
            d.TaxBasisAmount = Zahl(Text(summen, "TaxBasisTotalAmount"));
            d.TaxTotalAmount = Zahl(Text(summen, "TaxTotalAmount"));
            d.GrandTotalAmount = Zahl(Text(summen, "GrandTotalAmount"));
            d.DuePayableAmount = Zahl(Text(summen, "DuePayableAmount"));
            foreach (XElement b in Kinder(ab, "InvoiceReferencedDocument"))
                d.AddInvoiceReferencedDocument(Text(b, "IssuerAssignedID"), Datum(b.Element(Ram + "FormattedIssueDateTime")));
            return d;
        }

        private static Party Partei(XElement e)
        {
            if (e == null) return null;
            XElement a = e.Element(Ram + "PostalTradeAddress");
            string land = Text(a, "CountryID");
            return new Party
            {
                Name = Text(e, "Name"), Postcode = Text(a, "PostcodeCode"), Street = Text(a, "LineOne"), City = Text(a, "CityName"),
                Country = land != null && Enum.TryParse(land, out CountryCodes c) ? c : (CountryCodes?)null,
            };
        }

        private static Contact Kontakt(XElement partei)
        {
            XElement k = partei?.Element(Ram + "DefinedTradeContact");
            if (k == null) return null;
            return new Contact
            {
                Name = Text(k, "PersonName"), OrgUnit = Text(k, "DepartmentName"), PhoneNo = Text(k, "TelephoneUniversalCommunication", "CompleteNumber"),
                FaxNo = Text(k, "FaxUniversalCommunication", "CompleteNumber"), EmailAddress = Text(k, "EmailURIUniversalCommunication", "URIID"),
            };
        }

        private static void Steuernummern(XElement partei, Action<string, TaxRegistrationSchemeID> hinzu)
        {
            foreach (XElement s in Kinder(partei, "SpecifiedTaxRegistration"))
            {
                XElement id = s.Element(Ram + "ID");
                if (id != null) hinzu(id.Value, Code<TaxRegistrationSchemeID>((string)id.Attribute("schemeID")));
            }
        }

        private static IEnumerable<XElement> Kinder(XElement e, string name) => e == null ? Enumerable.Empty<XElement>() : e.Elements(Ram + name);

        private static string Text(XElement e, params string[] pfad)
        {
            foreach (string n in pfad) e = e?.Element(Ram + n);
            return e?.Value;
        }

        private static DateTime? Datum(XElement e)
        {
            XElement s = e?.Elements().FirstOrDefault(x => x.Name.LocalName == "DateTimeString");
            if (s == null) return null;
            return DateTime.TryParseExact(s.Value.Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : (DateTime?)null;
        }

        private static decimal? Zahl(string s) =>
            s != null && decimal.TryParse(s.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? d : (decimal?)null;

        /// <summary>Enum member by name, or by its number (UNTDID codes); Unknown (0) otherwise.</summary>
        private static T Code<T>(string s) where T : struct, Enum
        {
            s = s?.Trim();
            if (string.IsNullOrEmpty(s)) return default;
            if (int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out int n))
                return Enum.IsDefined(typeof(T), n) ? (T)Enum.ToObject(typeof(T), n) : default;
            return Enum.TryParse(s, out T wert) ? wert : default;
        }
    }
}
