using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ralvitix.ModelsCS;
using ImportFormate = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Dokument = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.EasyBillApi.Item;

#nullable disable

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// easybill REST API v1 (Bearer = API-Schluessel in secret): Rechnungen (documents, type INVOICE/CREDIT) als Erloese,
    /// ihre PDFs und die Zahlungen (document-payments). Paging ueber page/pages; Betraege in Cent.
    /// </summary>
    public class EasyBillApi
    {
        public CancellationToken AbbruchToken { get; set; } = CancellationToken.None;

        public async Task<List<Dokument>> GetBelegeUndDetails(DateTime von, DateTime bis, ApiClientKonfiguration cfg, string typ)
        {
            string filter = $"type={(string.IsNullOrEmpty(typ) ? "INVOICE,CREDIT" : typ)}&document_date={von:yyyy-MM-dd},{bis:yyyy-MM-dd}&is_draft=0";
            return (await AlleSeiten(cfg, "/rest/v1/documents?" + filter).ConfigureAwait(false)).Select(j => j.ToObject<Dokument>()).ToList();
        }

        public Task<List<JObject>> GetEasyBillZahlungen(DateTime von, DateTime bis, ApiClientKonfiguration cfg) =>
            AlleSeiten(cfg, $"/rest/v1/document-payments?payment_at={von:yyyy-MM-dd},{bis:yyyy-MM-dd}");

        public List<ImportFormate.EasyBillErloese> BefuelleEasyBillErloese(List<Dokument> belege) =>
            belege.Select(b =>
            {
                decimal brutto = (b.Amount ?? 0m) / 100m, netto = (b.AmountNet ?? 0m) / 100m;
                string land = b.ShippingCountry ?? b.BillingCountry ?? b.Address?.Country ?? string.Empty;
                return new ImportFormate.EasyBillErloese
                {
                    DokumentId = b.Id?.ToString(CultureInfo.InvariantCulture) ?? string.Empty,
                    Rechnungsnummer = b.Number ?? string.Empty,
                    Bestellnummer = b.OrderNumber ?? string.Empty,
                    BelegReferenz = b.Number ?? b.OrderNumber ?? string.Empty,
                    Typ = b.Type ?? string.Empty,
                    Datum = DateTime.TryParse(b.DocumentDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : string.Empty,
                    LandIso = land,
                    KundenName = string.Join(" ", new[] { b.Address?.FirstName, b.Address?.LastName }.Where(s => !string.IsNullOrWhiteSpace(s))),
                    Netto = netto,
                    Brutto = brutto,
                    Steuer = brutto - netto,
                    Waehrung = b.Currency ?? string.Empty,
                    Status = b.Status ?? string.Empty,
                    Rechnungsland = b.BillingCountry ?? b.Address?.Country ?? string.Empty,
                    Versandziel = b.UseShippingAddress ? "Lieferadresse" : "Rechnungsadresse",
                    Steuerart = b.VatOption ?? string.Empty,
                    Versandland = land,
                    BezahltAm = b.PaidAt ?? string.Empty,
                    BezahlterBetrag = (b.PaidAmount ?? 0m) / 100m,
                    Titel = b.Title ?? string.Empty,
                    Text = b.Text ?? string.Empty,
                    Oss = b.IsOss ? "1" : "0",
                    BmdLand = land,
                    UstIdKunde = b.VatId ?? string.Empty,
                    TransaktionsId = b.Reference ?? b.RefId ?? string.Empty,
                    Buchungsschluessel = string.Empty
                };
            }).ToList();

        /// <summary>Zahlungen (positionen = document-payments); die Dokumente ergaenzen, falls vorhanden, die Rechnungsnummer.</summary>
        public List<ImportFormate.EasyBillZahlungen> BefuelleEasyBillZahlungen(List<JObject> dokumente, List<JObject> positionen) =>
            positionen.Select(p => new ImportFormate.EasyBillZahlungen
            {
                Id = (long?)p["id"] ?? 0,
                DokumentenId = dokumente?.FirstOrDefault(d => (string)d["id"] == (string)p["document_id"])?["number"]?.ToString() ?? (string)p["document_id"] ?? string.Empty,
                LoginId = (long?)p["login_id"] ?? 0,
                Menge = ((decimal?)p["amount"] ?? 0m) / 100m,
                BezahltAm = p["payment_at"] is JValue { Value: DateTime t } ? t : DateTime.TryParse((string)p["payment_at"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var at) ? at : DateTime.MinValue,
                Zahlungsart = (string)p["type"],
                Provider = (string)p["provider"] ?? string.Empty,
                Reference = (string)p["reference"]
            }).ToList();

        /// <summary>Laedt das PDF eines Dokuments nach &lt;kundenPfad&gt;/Ausgangsbelege/easybill_&lt;id&gt;.pdf; null bei einem Fehler.</summary>
        public async Task<string> GetBelegeAsync(HttpClient client, long dokumentId, ApiClientKonfiguration cfg, string kundenPfad)
        {
            using HttpResponseMessage antwort = await client.GetAsync($"{Basis(cfg)}/rest/v1/documents/{dokumentId}/pdf", AbbruchToken).ConfigureAwait(false);
            if (!antwort.IsSuccessStatusCode) return null;
            string ordner = Path.Combine(kundenPfad, "Ausgangsbelege");
            Directory.CreateDirectory(ordner);
            string pfad = Path.Combine(ordner, $"easybill_{dokumentId}.pdf");
            await File.WriteAllBytesAsync(pfad, await antwort.Content.ReadAsByteArrayAsync().ConfigureAwait(false)).ConfigureAwait(false);
            return pfad;
        }

        private async Task<List<JObject>> AlleSeiten(ApiClientKonfiguration cfg, string pfadUndFilter)
        {
            var liste = new List<JObject>();
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", cfg.ApiPasswort ?? cfg.secret);
            int seite = 1, seiten = 1;
            do
            {
                string url = $"{Basis(cfg)}{pfadUndFilter}&limit=100&page={seite}";
                using HttpResponseMessage antwort = await client.GetAsync(url, AbbruchToken).ConfigureAwait(false);
                string body = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!antwort.IsSuccessStatusCode)
                    throw new InvalidOperationException($"easybill-Abruf fehlgeschlagen: HTTP {(int)antwort.StatusCode}. URL: {url} Antwort: {body}");
                JObject json = JObject.Parse(body);
                liste.AddRange((json["items"] as JArray ?? new JArray()).OfType<JObject>());
                seiten = (int?)json["pages"] ?? 1;
                seite++;
            } while (seite <= seiten && !AbbruchToken.IsCancellationRequested);
            return liste;
        }

        private static string Basis(ApiClientKonfiguration cfg) => (cfg.ApiBaseUrl ?? cfg.url).TrimEnd('/');
    }
}
