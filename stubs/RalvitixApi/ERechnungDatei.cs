// Stand-in for the Ralvitix API server: builds the e-invoice file (CII XML) of a Rechnung (JSON) with the ZUGFeRD stand-in (stubs/Zugferd),
// field by field as the client's ZugferdHelfer.AusRechnungErstellen does.
using System.Globalization;
using System.Text.Json.Nodes;
using s2industries.ZUGFeRD;

namespace RalvitixApi.Stub;

public static class ERechnungDatei
{
    /// <summary>The CII XML bytes (ZUGFeRD 2.3, profile Comfort or XRechnung); an ArgumentException names a field that is not usable.</summary>
    public static byte[] Erzeugen(JsonObject r, Profile profil)
    {
        string S(JsonNode? n, string name) => Store.Str(n, name) ?? "";
        decimal D(JsonNode? n, string name) => decimal.TryParse(S(n, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0m;
        DateTime? T(string name) => Store.TryDate(Store.Str(r, name), out var d) ? d : null;
        T Code<T>(string wert, string feld) where T : struct, Enum =>
            Enum.TryParse(wert, out T c) && !wert.All(char.IsDigit) ? c : throw new ArgumentException($"{feld} '{wert}' ist kein gültiger Code.");

        var positionen = (r["Rechnungspositionen"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
            .Select(p => (Name: S(p, "Name"), Beschreibung: S(p, "Beschreibung"), Anzahl: D(p, "Anzahl"), Preis: D(p, "Nettopreis"), Satz: D(p, "Steuersatz"),
                Netto: Math.Round(D(p, "Anzahl") * D(p, "Nettopreis"), 2, MidpointRounding.AwayFromZero)))
            .Select(p => (p.Name, p.Beschreibung, p.Anzahl, p.Preis, p.Satz, p.Netto, Steuer: Math.Round(p.Netto * p.Satz, 2, MidpointRounding.AwayFromZero))).ToList();
        JsonNode? aus = r["AusstellerAdresse"], ein = r["EmpfaengerAdresse"], ausK = r["AusstellerKontakt"], einK = r["EmpfaengerKontakt"];

        var inv = InvoiceDescriptor.CreateInvoice(S(r, "Rechnungsnummer"), T("DatumAusstellung") ?? DateTime.Today, Code<CurrencyCodes>(S(r, "Waehrung"), "Waehrung"));
        inv.ReferenceOrderNo = S(r, "KaeuferReferenz");
        inv.AddNote(S(r, "Titel"));
        if (S(r, "StornoVonRechnungsnummer").Length > 0) { inv.Type = InvoiceType.Correction; inv.AddInvoiceReferencedDocument(S(r, "StornoVonRechnungsnummer"), T("StornoVonDatum")); }
        else if (S(r, "GutschriftVonRechnungsnummer").Length > 0) { inv.Type = InvoiceType.CreditNote; inv.AddInvoiceReferencedDocument(S(r, "GutschriftVonRechnungsnummer"), T("GutschriftVonDatum")); }
        inv.SetSeller(S(aus, "Name"), S(aus, "PLZ"), S(aus, "Stadt"), S(aus, "Strasse"), Code<CountryCodes>(S(aus, "Land"), "AusstellerAdresse.Land"));
        inv.SetSellerContact(S(ausK, "Name"), S(ausK, "Organisationseinheit"), S(ausK, "Email"), S(ausK, "Telefonnummer"), "");
        inv.AddSellerTaxRegistration(S(r, "AusstellerUstId"), TaxRegistrationSchemeID.VA);
        inv.SetBuyer(S(ein, "Name"), S(ein, "PLZ"), S(ein, "Stadt"), S(ein, "Strasse"), Code<CountryCodes>(S(ein, "Land"), "EmpfaengerAdresse.Land"));
        inv.SetBuyerContact(S(einK, "Name"), S(einK, "Organisationseinheit"), S(einK, "Email"), S(einK, "Telefonnummer"), "");
        if (S(r, "EmpfaengerUstId").Trim().Length > 0) inv.AddBuyerTaxRegistration(S(r, "EmpfaengerUstId"), TaxRegistrationSchemeID.VA);
        inv.ActualDeliveryDate = T("DatumAusstellung");
        inv.SetPaymentMeans(PaymentMeansTypeCodes.SEPACreditTransfer, "", S(r, "AusstellerIBAN"));
        inv.AddCreditorFinancialAccount(S(r, "AusstellerIBAN"), S(r, "AusstellerBIC"));
        if (T("DatumFrist") is DateTime frist) inv.AddTradePaymentTerms($"Zu bezahlen bis: {frist:dd.MM.yyyy}", frist);
        else inv.AddTradePaymentTerms("Keine Frist angegeben", null);
        foreach (var p in positionen)
            inv.AddTradeLineItem(p.Name, p.Preis, QuantityCodes.C62, p.Beschreibung, null, null, p.Anzahl, p.Netto, TaxTypes.VAT, TaxCategoryCodes.S, p.Satz * 100);
        decimal netto = positionen.Sum(p => p.Netto), steuer = positionen.Sum(p => p.Steuer);
        inv.LineTotalAmount = inv.TaxBasisAmount = netto;
        inv.TaxTotalAmount = steuer;
        inv.GrandTotalAmount = inv.DuePayableAmount = netto + steuer;
        foreach (var g in positionen.GroupBy(p => p.Satz))
            inv.AddApplicableTradeTax(g.Sum(p => p.Netto), g.Key * 100, g.Sum(p => p.Steuer), TaxTypes.VAT, TaxCategoryCodes.S);

        using var ms = new MemoryStream();
        inv.Save(ms, ZUGFeRDVersion.Version23, profil, ZUGFeRDFormats.CII);
        return ms.ToArray();
    }

    /// <summary>The file as reply, or 400 naming the field that is not usable.</summary>
    public static IResult Antwort(JsonObject rechnung, Profile profil, string dateiname)
    {
        try { return Results.File(Erzeugen(rechnung, profil), "application/xml", dateiname); }
        catch (ArgumentException ex) { return Results.Text(ex.Message, statusCode: 400); }
    }
}
