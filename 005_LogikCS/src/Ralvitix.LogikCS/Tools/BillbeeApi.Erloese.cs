/*
 * Turns invoice records into revenue rows and saves an invoice's PDF to disk. BefuelleErloese maps
 * each record's Data to one BillbeeErloese, deriving gross, net and tax amounts with fallbacks and
 * writing dates as day.month.year text. RechnungsPDFAbfragen takes a JSON invoice object, fetches
 * its PDF URL with the given HttpClient and writes the bytes under the customer path. The two
 * methods share no state apart from the AbbruchToken used by the download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using static Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.BillbeeApi;

namespace Ralvitix.LogikCS.Tools
{
    public partial class BillbeeApi
    {

        /// <summary>Je Rechnung (Bestellung) eine Erloeszeile; Netto/Brutto aus der Rechnung, sonst aus der Bestellung.</summary>
        public List<BillbeeErloese> BefuelleErloese(List<Rootobject> rechnungen, ApiClientKonfiguration configuration)
        {
            var liste = new List<BillbeeErloese>();
            // A null list yields an empty result, and null records or records without Data are
            // skipped, so the output can be shorter than the input but keeps its order.
            foreach (Data d in (rechnungen ?? new List<Rootobject>()).Select(r => r?.Data).Where(d => d != null))
            {
                // Gross prefers the invoice total, then the order's TotalCost, then zero.
                decimal brutto = d.InvoiceTotalGross ?? d.TotalCost ?? 0m;
                // Item tax matters only when there is no invoice net total; null items or null tax
                // amounts count as zero, and each float amount is widened to decimal before
                // summing.
                decimal steuer = (d.OrderItems ?? Array.Empty<Orderitem>()).Sum(p => (decimal)(p?.TaxAmount ?? 0f));
                // Example: gross 119, no InvoiceTotalNet, item taxes 12.5 and 6.5 give net 100,
                // and UstBetrag1 below becomes 119 - 100 = 19.
                decimal netto = d.InvoiceTotalNet ?? brutto - steuer;
                liste.Add(new BillbeeErloese
                {
                    Auftragsdatum = d.CreatedAt?.ToString("dd.MM.yyyy") ?? string.Empty,
                    Rechnungsdatum = (d.InvoiceDate ?? d.CreatedAt)?.ToString("dd.MM.yyyy") ?? string.Empty,
                    Zahldatum = d.PayedAt?.ToString("dd.MM.yyyy") ?? string.Empty,
                    Gewicht = d.ShipWeightKg ?? 0m,
                    RechnungsadresseLaenderCodeIso = d.InvoiceAddress?.CountryISO2 ?? string.Empty,
                    Waehrung = d.Currency ?? string.Empty,
                    LieferadresseLaendercodeIso = d.ShippingAddress?.CountryISO2 ?? string.Empty,
                    GesamtpreisNetto = netto,
                    UmsatzSteuerSatz1 = d.TaxRate1 ?? 0m,
                    StatusName = d.State?.ToString() ?? string.Empty,
                    Zahlart = d.PaymentMethod?.ToString() ?? string.Empty,
                    UstBetrag1 = brutto - netto,
                    UStIdKaeufer = d.InvoiceCustomerVatId ?? d.CustomerVatId ?? string.Empty,
                    UStIdKunde = d.VatId ?? string.Empty,
                    GesamtpreisBrutto = brutto,
                    RechnungsadresseName = d.InvoiceAddress?.Rechnungsadresse_Name?.Trim() ?? string.Empty,
                    RechnungsadressePlz = d.InvoiceAddress?.Zip ?? string.Empty,
                    RechnungsadresseBundesland = d.InvoiceAddress?.State ?? string.Empty,
                    RechnungsadresseStadt = d.InvoiceAddress?.City ?? string.Empty,
                    RechnungsadresseZusatz = d.InvoiceAddress?.Line2 ?? string.Empty,
                    LieferadresseBundesland = d.ShippingAddress?.State ?? string.Empty,
                    LieferadresseFirma = d.ShippingAddress?.Company ?? string.Empty,
                    LieferadresseLand = d.ShippingAddress?.Country ?? string.Empty,
                    LieferadresseZusatz = d.ShippingAddress?.Line2 ?? string.Empty,
                    LieferadresseStrasseUndNummer = d.ShippingAddress?.Lieferadresse_Strasse_und_Nummer?.Trim() ?? string.Empty,
                    LieferadresseStadt = d.ShippingAddress?.City ?? string.Empty,
                    LieferadressePlz = d.ShippingAddress?.Zip ?? string.Empty,
                    Lagerplatz = d.Lagerland ?? string.Empty,
                    LieferadresseName = d.ShippingAddress?.Lieferadresse_Name?.Trim() ?? string.Empty,
                    RechnungsadresseLand = d.InvoiceAddress?.Country ?? string.Empty,
                    Plattform = d.Seller?.Platform ?? string.Empty,
                    Rechnungsnummer = d.Rechnungsnummer ?? string.Empty,
                    RechnungsadresseFirma = d.InvoiceAddress?.Company ?? string.Empty,
                    VersandkostenBrutto = d.ShippingCost ?? 0m,
                    RechnungsadresseStrasseUndNummer = d.InvoiceAddress?.Rechnungsadresse_Strasse_und_Nummer?.Trim() ?? string.Empty,
                    Bestellnummer = d.OrderNumber ?? string.Empty,
                    ZahlungsId = d.PaymentTransactionId ?? string.Empty,
                    PaymentReference = d.PaymentReference ?? string.Empty,
                    BillbeeShopId = d.Seller?.BillbeeShopId ?? 0
                });
            }
            return liste;
        }

        /// <summary>Laedt das PDF einer Rechnung (InvoiceNumber, PDFDownloadUrl) nach &lt;kundenPfad&gt;/Ausgangsbelege/&lt;InvoiceNumber&gt;.pdf.</summary>
        private async Task<string> RechnungsPDFAbfragen(JToken rechnung, HttpClient client, string kundenPfad)
        {
            // Returns null instead of throwing when the token is not a JSON object, when either
            // field is missing or blank, or when the server answers with a non-success status, so
            // callers must treat null as no file.
            if (rechnung is not JObject r) return null;
            // Property names are matched ignoring case, so a lowercase invoicenumber key is found
            // too.
            string nummer = r.GetValue("InvoiceNumber", StringComparison.OrdinalIgnoreCase)?.ToString();
            string url = r.GetValue("PDFDownloadUrl", StringComparison.OrdinalIgnoreCase)?.ToString();
            if (string.IsNullOrWhiteSpace(nummer) || string.IsNullOrWhiteSpace(url)) return null;

            using HttpResponseMessage antwort = await client.GetAsync(url, AbbruchToken).ConfigureAwait(false);
            if (!antwort.IsSuccessStatusCode) return null;
            string ordner = Path.Combine(kundenPfad, "Ausgangsbelege");
            // Creating the folder does nothing when it already exists.
            Directory.CreateDirectory(ordner);
            // Invalid file-name characters are dropped by splitting on them and rejoining, so
            // RE/17 becomes RE17.pdf, and numbers that differ only in such characters share one
            // file.
            string pfad = Path.Combine(ordner, string.Concat(nummer.Split(Path.GetInvalidFileNameChars())) + ".pdf");
            // The whole body is buffered in memory, and any existing file at the path is
            // overwritten.
            await File.WriteAllBytesAsync(pfad, await antwort.Content.ReadAsByteArrayAsync().ConfigureAwait(false)).ConfigureAwait(false);
            return pfad;
        }
    }
}
