/*
 * Builds ZUGFeRD invoices from an internal Rechnung, writes them as standalone CII XML, and embeds
 * them in or reads them from PDF attachments using Spire.Pdf. AusRechnungErstellen maps header,
 * parties, payment terms and lines, copies the document totals from the Rechnung, and adds one tax
 * breakdown per distinct rate. Reading runs ExtractRechnungXMLStream, then
 * GetInvoiceDescriptorAusPdf, then ValidiereDatei, and takes the first attachment whose name ends
 * in ".xml" as the invoice. Writing into a PDF first removes every ".xml" attachment, so a later
 * read finds the newly added file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using s2industries.ZUGFeRD;
using Spire.Pdf;
using Spire.Pdf.Attachments;

using InvoiceType = s2industries.ZUGFeRD.InvoiceType;

namespace Ralvitix.LogikCS.Tools.ERechnung
{
  public static class ZugferdHelfer
  {
    /// <summary>
    /// Both save helpers write ZUGFeRD 2.3 in CII syntax and differ only in the profile, Comfort
    /// here and XRechnung below.
    /// </summary>
    public static void AlsZugferdSpeichern(InvoiceDescriptor invoice, string pfad)
    {
      invoice.Save(pfad, ZUGFeRDVersion.Version23, Profile.Comfort, ZUGFeRDFormats.CII, null);
    }

    public static void AlsXRechnungSpeichern(InvoiceDescriptor invoice, string pfad)
    {
      invoice.Save(pfad, ZUGFeRDVersion.Version23, Profile.XRechnung, ZUGFeRDFormats.CII, null);
    }

    public static InvoiceDescriptor AusRechnungErstellen(Rechnung rechnung)
    {
      // Unknown currency or country codes stop the whole build with an ArgumentException from the
      // helpers below, before any further fields are set.
      var invoice = InvoiceDescriptor.CreateInvoice(rechnung.Rechnungsnummer, rechnung.DatumAusstellung, GetCurrencyCode(rechnung.Waehrung));

      invoice.ReferenceOrderNo = rechnung.KaeuferReferenz;
      invoice.AddNote(rechnung.Titel);

      // Storno takes precedence: if both flags are set, only the correction type and the cancelled
      // invoice's reference are used.
      if (rechnung.IstStorno)
      {
        invoice.Type = InvoiceType.Correction;
        invoice.AddInvoiceReferencedDocument(rechnung.StornoVonRechnungsnummer, rechnung.StornoVonDatum);
      } else if (rechnung.IstGutschrift)
      {
        invoice.Type = InvoiceType.CreditNote;
        invoice.AddInvoiceReferencedDocument(rechnung.GutschriftVonRechnungsnummer, rechnung.GutschriftVonDatum);
      }

      invoice.SetSeller(rechnung.AusstellerAdresse.Name, rechnung.AusstellerAdresse.PLZ, rechnung.AusstellerAdresse.Stadt, rechnung.AusstellerAdresse.Strasse, GetCountryCode(rechnung.AusstellerAdresse.Land));
      invoice.SetSellerContact(rechnung.AusstellerKontakt.Name, rechnung.AusstellerKontakt.Organisationseinheit, rechnung.AusstellerKontakt.Email, rechnung.AusstellerKontakt.Telefonnummer, "");

      invoice.AddSellerTaxRegistration(rechnung.AusstellerUstId, TaxRegistrationSchemeID.VA);

      invoice.SetBuyer(rechnung.EmpfaengerAdresse.Name, rechnung.EmpfaengerAdresse.PLZ, rechnung.EmpfaengerAdresse.Stadt, rechnung.EmpfaengerAdresse.Strasse, GetCountryCode(rechnung.EmpfaengerAdresse.Land));
      invoice.SetBuyerContact(rechnung.EmpfaengerKontakt.Name, rechnung.EmpfaengerKontakt.Organisationseinheit, rechnung.EmpfaengerKontakt.Email, rechnung.EmpfaengerKontakt.Telefonnummer, "");

      if (!string.IsNullOrWhiteSpace(rechnung.EmpfaengerUstId)) {
        invoice.AddBuyerTaxRegistration(rechnung.EmpfaengerUstId, TaxRegistrationSchemeID.VA);
      }

      invoice.ActualDeliveryDate = rechnung.DatumAusstellung;

      invoice.SetPaymentMeans(PaymentMeansTypeCodes.SEPACreditTransfer, "", rechnung.AusstellerIBAN);
      invoice.AddCreditorFinancialAccount(rechnung.AusstellerIBAN, rechnung.AusstellerBIC);

      if (rechnung.DatumFrist != null) 
      {
        invoice.AddTradePaymentTerms($"Zu bezahlen bis: {rechnung.DatumFrist:dd.MM.yyyy}", rechnung.DatumFrist);
      }
      else
      {
        invoice.AddTradePaymentTerms("Keine Frist angegeben", null);
      }

      foreach (var position in rechnung.Rechnungspositionen)
      {
        // Steuersatz is held as a fraction, so 0.19 becomes 19 percent for the line; every line is
        // standard-rated VAT with unit code C62.
        invoice.AddTradeLineItem(position.Name, position.Nettopreis, QuantityCodes.C62, position.Beschreibung, null, null, position.Anzahl, position.GesamtNettobetrag, TaxTypes.VAT, TaxCategoryCodes.S, position.Steuersatz * 100);
      }

      // Totals are copied from the Rechnung rather than summed from the lines, so they must match
      // the positions for the invoice to be consistent.
      invoice.LineTotalAmount = rechnung.Nettobetrag;
      invoice.TaxBasisAmount = rechnung.Nettobetrag;
      invoice.TaxTotalAmount = rechnung.Steuerbetrag;
      invoice.GrandTotalAmount = rechnung.Bruttobetrag;
      invoice.DuePayableAmount = rechnung.Bruttobetrag;

      // Example: net amounts 100 and 50 at 0.19 and 20 at 0.07 give two entries, basis 150 at 19
      // percent and basis 20 at 7 percent, each with its summed Steuerbetrag.
      foreach (var group in rechnung.Rechnungspositionen.GroupBy(x => x.Steuersatz))
      {
        invoice.AddApplicableTradeTax(group.Sum(x => x.GesamtNettobetrag), group.Key * 100, group.Sum(x => x.Steuerbetrag), TaxTypes.VAT, TaxCategoryCodes.S);
      }

      return invoice;
    }

    private static CurrencyCodes GetCurrencyCode(string currency)
    {
      // Enum.TryParse matches member names case-sensitively, so "EUR" parses but "eur" throws; a
      // numeric string also parses as the underlying value.
      if (!Enum.TryParse(currency, out CurrencyCodes valid))
      {
        throw new ArgumentException($"Das gegebene Waehrung-Kuerzel '{currency}' ist kein valider ISO 4217 Code.");
      }

      return valid;
    }


    private static CountryCodes GetCountryCode(string country)
    {
      if (!Enum.TryParse(country, out CountryCodes valid))
      {
        throw new ArgumentException($"Das gegebene Laender-Kuerzel '{country}' ist kein valider ISO 3166 Code.");
      }

      return valid;
    }

    public static InvoiceDescriptor GetInvoiceDescriptorAusPdf(string pfad)
    {
      // The extracted stream is disposed once Load returns; a PDF without an XML attachment gives
      // null instead of throwing.
      using (var dateiStream = ExtractRechnungXMLStream(pfad))
      {
        if (dateiStream == null)
        {
          return null;
        }

        return InvoiceDescriptor.Load(dateiStream);
      }
    }

    public static Stream ExtractRechnungXMLStream(string pfad)
    {
      // Only the file name suffix is checked, case-sensitively, so ".XML" is not matched; the
      // attachment bytes are wrapped in a MemoryStream that the caller must dispose.
      var pdf = new PdfDocument(pfad);

      foreach (PdfAttachment attachment in pdf.Attachments)
      {
        if (attachment.FileName.EndsWith(".xml"))
        {
          return new MemoryStream(attachment.Data);
        }
      }

      return null;
    }

    public static void SaveInvoiceDescriptorInPdf(InvoiceDescriptor invoice, string pdf, ZUGFeRDVersion version = ZUGFeRDVersion.Version23)
    {
      using (MemoryStream mem = new MemoryStream())
      {
        // The profile is fixed to Comfort; only the version can be chosen by the caller.
        invoice.Save(mem, version, Profile.Comfort, ZUGFeRDFormats.CII);

        var pdfdoc = new PdfDocument(pdf);
        // Matches are collected first and removed afterwards, because removing items while
        // enumerating the collection would break the foreach.
        List<PdfAttachment> alteAttachments = new List<PdfAttachment>();
        foreach (PdfAttachment attachment in pdfdoc.Attachments)
        {
          if (attachment.FileName.EndsWith(".xml"))
          {
            alteAttachments.Add(attachment);
          }
        }

        foreach (var attachment in alteAttachments)
        {
          pdfdoc.Attachments.Remove(attachment);
        }

        var xml = new PdfAttachment("factur-x.xml", mem.ToArray()); // Factur-X
        pdfdoc.Attachments.Add(xml);

        // The source PDF is overwritten in place.
        pdfdoc.SaveToFile(pdf);
      }
    }

    /// <summary>
    /// Any exception from opening, extracting or parsing counts as invalid; true means an XML
    /// attachment was found and loaded.
    /// </summary>
    public static bool ValidiereDatei(string pfad)
    {
      try
      {
        var invoice = ZugferdHelfer.GetInvoiceDescriptorAusPdf(pfad);
        return invoice != null;
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
