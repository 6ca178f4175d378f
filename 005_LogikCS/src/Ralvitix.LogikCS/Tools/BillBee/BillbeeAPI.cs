/*
 * Pulls orders for a date range from the Billbee REST API page by page, can create an invoice
 * document for each order, and flattens the result into one CSV export row per order item.
 * TransactionAsync first collects every page's order entries and order ids into two lists filled
 * in the same order. It then optionally posts one invoice request per id, concurrently, and pairs
 * each entry with its invoice by list index through a JSON round trip. One HttpClient serves both
 * phases: its default headers are set before the invoice requests, which add no auth headers of
 * their own. The payment type id on each order is turned into a name using the table from
 * Zahlungsmethoden.
 */
using Newtonsoft.Json;
using Ralvitix.ModelsCS;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Ralvitix.LogikCS;
using static Ralvitix.ModelsCS.Tools.Billbee.BillbeeKlasseMitDatenUndBelegen;
using static Ralvitix.ModelsCS.Tools.Billbee.Ergebnisliste.CsvColumnNameAttribute;

namespace Ralvitix.LogikCS.Tools.BillBee
{
    /// <summary>
    /// Stateless apart from the public response field; each TransactionAsync call creates and
    /// disposes its own HttpClient and payment table.
    /// </summary>
    public class BillbeeAPI
    {
        public Ralvitix.ModelsCS.Tools.Billbee.BillbeeQuelle.Rootobject _JsonApiAntwort;

        /// <summary>
        /// minString and maxString are the query parameter names for the lower and upper date
        /// bound; datumVon and datumBis are sent as dates only, so any time of day is dropped. With
        /// holeBelege false no invoice requests are made, and every row is paired with an empty
        /// Beleg. A failed page request throws HttpRequestException; a failed invoice request only
        /// logs to the console.
        /// </summary>
        public async Task<List<Ralvitix.ModelsCS.Tools.Billbee.Ergebnisliste.KlasseFuerCsvExport>> TransactionAsync(
        string basisUrl,
        string apiUrl,
        string secretId,
        string minString,
        string maxString,
        DateTime datumVon,
        DateTime datumBis,
        AccessToken billbeeAccess,
        bool holeBelege = false)
        {
            // Built once per call and reused for every row's payment type lookup below.
            var zahlmethode = Zahlungsmethoden();
            using (var httpClient = new HttpClient())
            {
                string jsonAntwort = "";
                // Page counter starts at 1 and is replaced by the page number the server reports
                // on the first response.
                long aktuelleSeite = 1;
                // Zero marks "no response read yet", which is what lets the first successful page
                // set the paging bounds.
                long totalPages = 0;
                // Holds the raw order entries of all pages in server order; its indexes must match
                // orderIds and the invoice results.
                var tempListeFuerJustErfolgteResponse2 = new List<Object>();
                var orderIds = new List<long?>();
		        string jsonAntwort2 = "";

				// Stays empty unless holeBelege is true, in which case it gets exactly one entry,
				// possibly null, per collected order id.
				var kombinierteBelege = new List<Beleg>();


				// Paging URL
				do
				{
					// Example request: page 2 of a range from 2024-01-01 to 2024-01-31 with
					// pageSize=250, the page size used on every request.
					using (var requestMessage2 = new HttpRequestMessage(HttpMethod.Get,
					$"{basisUrl}/{apiUrl}?{minString}={datumVon:yyyy-MM-dd}&{maxString}={datumBis:yyyy-MM-dd}&page={aktuelleSeite}&pageSize=250"))
					{
						// Basic credentials are the ASCII bytes of "clientId:login" in Base64; the
						// header is set again on every iteration with the same value.
						httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
							Convert.ToBase64String(Encoding.ASCII.GetBytes($"{billbeeAccess.clientId}:{billbeeAccess.login}")));

						requestMessage2.Headers.TryAddWithoutValidation("accept", "application/json");
						// A null clientSecret is sent as an empty key header rather than omitting
						// the header.
						requestMessage2.Headers.TryAddWithoutValidation("X-Billbee-Api-Key", billbeeAccess.clientSecret ?? "");

						// Blocks on the task with .Result even though the method is async, so each
						// page is fetched strictly one after another.
						var responseMessage2 = httpClient.SendAsync(requestMessage2).Result;
						if (responseMessage2.IsSuccessStatusCode)
						{
							jsonAntwort = responseMessage2.Content.ReadAsStringAsync().Result;
							// The same JSON is deserialized twice; both copies list the orders in
							// the same order, which keeps the entry list and orderIds aligned.
							tempListeFuerJustErfolgteResponse2.AddRange(JsonConvert.DeserializeObject<Ralvitix.ModelsCS.Tools.Billbee.BillbeeQuelle.Rootobject>(jsonAntwort).Data);
							var billbeeReadyForApi = JsonConvert.DeserializeObject<Ralvitix.ModelsCS.Tools.Billbee.BillbeeQuelle.Rootobject>(jsonAntwort);

							orderIds.AddRange(billbeeReadyForApi.Data.Select(daten => daten.BillBeeOrderId));

							// Runs only on the first successful response. Example: Page=1 and
							// TotalPages=3 leaves aktuelleSeite at 2 after the increment, pages 2
							// and 3 follow, and 4 ends the loop. With TotalPages=0 the loop stops
							// after the first request.
							if (totalPages == 0)
							{
								aktuelleSeite = billbeeReadyForApi.Paging.Page;
								totalPages = billbeeReadyForApi.Paging.TotalPages;
							}
							aktuelleSeite++;
						}
						else
							throw new HttpRequestException($"Billbee: Abruf fehlgeschlagen (Seite {aktuelleSeite}): {(int)responseMessage2.StatusCode} {responseMessage2.StatusCode}.");
					}
				} 
				while (aktuelleSeite <= totalPages);
				
                // Set on the client defaults because the invoice requests below add no headers of
                // their own. The paging loop has already set the same Authorization value there.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                            Convert.ToBase64String(Encoding.ASCII.GetBytes($"{billbeeAccess.clientId}:{billbeeAccess.login}")));
				// TryAddWithoutValidation adds these headers even if the client defaults already
				// hold a value for them.
				httpClient.DefaultRequestHeaders.TryAddWithoutValidation("accept", "application/json");
				httpClient.DefaultRequestHeaders.TryAddWithoutValidation("X-Billbee-Api-Key", billbeeAccess.clientSecret ?? "");

				// Local function so it shares the httpClient configured above. Returns the
				// deserialized invoice, or null when the status is not successful, so one failed
				// order does not fail the whole batch.
				async Task<Beleg> GetKombinierteBelegeAsync(long? billbeeOrderId)
				{
					// The host is fixed here and does not use basisUrl; the order id goes into the
					// path and no PDF is requested.
					using (var requestMessage2 = new HttpRequestMessage(HttpMethod.Post, $"https://app.billbee.io/api/v1/orders/CreateInvoice/{billbeeOrderId}?includeInvoicePdf=false"))
					{
						// The POST carries an empty body, declared as form-urlencoded content.
						requestMessage2.Content = new StringContent("");
						requestMessage2.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");

						var responseMessage2 = await httpClient.SendAsync(requestMessage2);

						if (responseMessage2.IsSuccessStatusCode)
						{
							jsonAntwort2 = await responseMessage2.Content.ReadAsStringAsync();
							return JsonConvert.DeserializeObject<Ralvitix.ModelsCS.Tools.Billbee.BillbeeKlasseMitDatenUndBelegen.Beleg>(jsonAntwort2);
						}
						Console.WriteLine($"Fehler beim Abrufen des Belegs für Bestellung {billbeeOrderId}: {responseMessage2.StatusCode}");
						return null;
					}
				}

				// Task.WhenAll starts all invoice requests at once, one per order id. Its result
				// array keeps the order of orderIds, not the order of completion, so index i still
				// belongs to order entry i.
				if (holeBelege)
				{
					var belegeErgebnisse = await Task.WhenAll(orderIds.Select(GetKombinierteBelegeAsync));
					kombinierteBelege.AddRange(belegeErgebnisse);
				}
				
				// Pairs entry i with invoice i through anonymous objects, then serializes and
				// deserializes them to turn the untyped entries into DatenMitBeleg. A missing
				// index (holeBelege false) or a null result both become an empty Beleg. Example: 3
				// entries and 0 invoices give 3 pairs, each with new Beleg().
				var csvExport = JsonConvert.DeserializeObject<List<Ralvitix.ModelsCS.Tools.Billbee.BillbeeKlasseMitDatenUndBelegen.DatenMitBeleg>>(JsonConvert.SerializeObject(tempListeFuerJustErfolgteResponse2.Select((dateneintrag, index) => new
				{
					Daten = dateneintrag,
					Beleg = index < kombinierteBelege.Count ? kombinierteBelege[index] ?? new Beleg() : new Beleg()
				})));

				// Result list; it stays empty when no order has items.
				List<Ralvitix.ModelsCS.Tools.Billbee.Ergebnisliste.KlasseFuerCsvExport> eigeneListe = new();
				
				//Eigene Liste
				foreach (var eig in csvExport)
				{
					// Orders with null OrderItems add no row at all, so the export can have fewer
					// rows than orders.
					if (eig.Daten.OrderItems != null)
					{
						foreach (var ausKomb in eig.Daten.OrderItems)
						{
							// Every field except Ust_Betrag1 comes from the order, so an order
							// with three items yields three rows repeating the same order, address
							// and platform data. Null dates stay null; others are written as
							// yyyy-MM-dd. An unknown payment type id becomes "Unbekannte
							// Zahlungsart". InvoiceAddress, ShippingAddress and Seller are read
							// without a null check, so each order with items must carry them.
							var eigeneZeile = new Ralvitix.ModelsCS.Tools.Billbee.Ergebnisliste.KlasseFuerCsvExport
							{
								Bestellnummer = eig.Daten.Bestellnummer,
								Auftragsdatum = eig.Daten.Auftragsdatum?.ToString("yyyy-MM-dd"),
								Zahldatum = eig.Daten.Zahldatum?.ToString("yyyy-MM-dd"),
								Rechnungsdatum = eig.Daten.Rechnungsdatum?.ToString("yyyy-MM-dd"),
								Rechnungsnummer = eig.Daten.Rechnungsnummer,
								Zahlart = zahlmethode.FirstOrDefault(z => z.Id == eig.Daten.Zahlart)?.Name ?? "Unbekannte Zahlungsart",
								Versandkosten_brutto = eig.Daten.Versandkosten_brutto,
								Gesamtpreis_brutto = eig.Daten.Gesamtpreis_brutto,
								Waehrung = eig.Daten.Waehrung,
								Ust_Satz1 = eig.Daten.Ust_Satz1,
								Kunde_UstId = eig.Daten.Kunde_UstId,
								Gewicht = eig.Daten.Gewicht(),
								UstIdVatIDdesKaeufers = eig.Daten.UstIdVatIDdesKaeufers,
								Rechnungsadresse_Firma = eig.Daten.InvoiceAddress.Rechnungsadresse_Firma,
								Rechnungsadresse_Name = eig.Daten.InvoiceAddress.Rechnungsadresse_Name,
								Rechnungsadresse_Strasse_und_Nummer = eig.Daten.InvoiceAddress.Rechnungsadresse_Strasse_und_Nummer,
								Rechnungsadresse_Zusatz = eig.Daten.InvoiceAddress.Rechnungsadresse_Zusatz,
								Rechnungsadresse_Plz = eig.Daten.InvoiceAddress.Rechnungsadresse_Plz,
								Rechnungsadresse_Stadt = eig.Daten.InvoiceAddress.Rechnungsadresse_Stadt,
								Rechnungsadresse_Bundesland = eig.Daten.InvoiceAddress.Rechnungsadresse_Bundesland,
								Rechnungsadresse_Land = eig.Daten.InvoiceAddress.Rechnungsadresse_Land,
								Rechnungsadresse_Laendercode = eig.Daten.Rechnungsadresse_Laendercode,
								Lieferadresse_Firma = eig.Daten.ShippingAddress.Lieferadresse_Firma,
								Lieferadresse_Name = eig.Daten.ShippingAddress.Lieferadresse_Name,
								Lieferadresse_Strasse_und_Nummer = eig.Daten.ShippingAddress.Lieferadresse_Strasse_und_Nummer,
								Lieferadresse_Zusatz = eig.Daten.ShippingAddress.Lieferadresse_Zusatz,
								Lieferadresse_Plz = eig.Daten.ShippingAddress.Lieferadresse_Plz,
								Lieferadresse_Stadt = eig.Daten.ShippingAddress.Lieferadresse_Stadt,
								Lieferadresse_Bundesland = eig.Daten.ShippingAddress.Lieferadresse_Bundesland,
								Lieferadresse_Land = eig.Daten.ShippingAddress.Lieferadresse_Land,
								Lieferadresse_Laendercode = eig.Daten.ShippingAddress.Lieferadresse_Laendercode,
								Plattform = eig.Daten.Seller.Plattform,
								Ust_Betrag1 = ausKomb.GetFormattedUstBetrag1().Value

							};
							// Rows are added in page order, then order, then item order within
							// each order.
							eigeneListe.Add(eigeneZeile);
						}
					}
				}
		
				// The HttpClient is disposed when the using block is left, after all requests have
				// finished.
				return eigeneListe;
			}

		}
		
		
        /// <summary>
        /// Returns a new list on every call. Ids are not contiguous (for example there is no 5), so
        /// lookups go by matching Id, never by position.
        /// </summary>
        private static List<Zahlungsart> Zahlungsmethoden()
        {
            // FirstOrDefault on this list takes the first match, so each Id must appear only once
            // here to map to a single name.
            return new List<Zahlungsart>
            {
                new() { Id = 1, Name = "Bankueberweisung" },
                new() { Id = 2, Name = "Nachnahme" },
                new() { Id = 3, Name = "PayPal" },
                new() { Id = 4, Name = "Barzahlung" },
                new() { Id = 6, Name = "Gutschein" },
                new() { Id = 19, Name = "Sofortüberweisung" },
                new() { Id = 20, Name = "MoneyOrder" },
                new() { Id = 21, Name = "Check" },
                new() { Id = 22, Name = "Andere" },
                new() { Id = 23, Name = "Lastschrift" },
                new() { Id = 24, Name = "Moneybookers" },
                new() { Id = 25, Name = "KLARNA_Invoice" },
                new() { Id = 26, Name = "Rechnung" },
                new() { Id = 27, Name = "Moneybookers_Kreditkarte" },
                new() { Id = 28, Name = "Moneybookers_Lastschrift" },
                new() { Id = 29, Name = "BILLPAY_Rechnung" },
                new() { Id = 30, Name = "BILLPAY_Lastschrift" },
                new() { Id = 31, Name = "Kreditkarte" },
                new() { Id = 32, Name = "Maestro" },
                new() { Id = 33, Name = "iDEAL" },
                new() { Id = 34, Name = "EPS" },
                new() { Id = 35, Name = "P24" },
                new() { Id = 36, Name = "ClickAndBuy" },
                new() { Id = 37, Name = "GiroPay" },
                new() { Id = 38, Name = "Novalnet_Lastschrift" },
                new() { Id = 39, Name = "KLARNA_PartPayment" },
                new() { Id = 40, Name = "iPayment_CC" },
                new() { Id = 41, Name = "Billsafe" },
                new() { Id = 42, Name = "Testbestellung" },
                new() { Id = 43, Name = "WireCard_Kreditkarte" },
                new() { Id = 44, Name = "AmazonPayments" },
                new() { Id = 45, Name = "Secupay_Kreditkarte" },
                new() { Id = 46, Name = "Secupay_Lastschrift" },
                new() { Id = 47, Name = "WireCard_Lastschrift" },
                new() { Id = 48, Name = "EC" },
                new() { Id = 49, Name = "Paymill_Kreditkarte" },
                new() { Id = 50, Name = "Novalnet_Kreditkarte" },
                new() { Id = 51, Name = "Novalnet_Rechnung" },
                new() { Id = 52, Name = "Novalnet_PayPal" },
                new() { Id = 53, Name = "Paymill" },
                new() { Id = 54, Name = "Rechnung_PayPal" },
                new() { Id = 55, Name = "Selekkt" },
                new() { Id = 56, Name = "Avocadostore" },
                new() { Id = 57, Name = "DirectCheckout" },
                new() { Id = 58, Name = "Rakuten" },
                new() { Id = 59, Name = "Vorkasse" },
                new() { Id = 60, Name = "Kommissionsabrechnung" },
                new() { Id = 61, Name = "Amazon_Marketplace" },
                new() { Id = 62, Name = "Amazon_Payments_Advanced" },
                new() { Id = 63, Name = "Stripe" },
                new() { Id = 64, Name = "BILLPAY_PayLater" },
                new() { Id = 65, Name = "PostFinance" },
                new() { Id = 66, Name = "iZettle" },
                new() { Id = 67, Name = "SumUp" },
                new() { Id = 68, Name = "payleven" },
                new() { Id = 69, Name = "atalanda" },
                new() { Id = 70, Name = "Saferpay_Kreditkarte" },
                new() { Id = 71, Name = "WireCard_PayPal" },
                new() { Id = 72, Name = "Micropayment" },
                new() { Id = 73, Name = "Ratenkauf" },
                new() { Id = 74, Name = "Wayfair" },
                new() { Id = 75, Name = "MangoPay_PayPal" },
                new() { Id = 76, Name = "MangoPay_Sofortueberweisung" },
                new() { Id = 77, Name = "MangoPay_Kreditkarte" },
                new() { Id = 78, Name = "MangoPay_iDeal" },
                new() { Id = 79, Name = "PayPal_Express" },
                new() { Id = 80, Name = "PayPal_Lastschrift" },
                new() { Id = 81, Name = "PayPal_Kreditkarte" },
                new() { Id = 82, Name = "Wish" },
                new() { Id = 83, Name = "Bancontact_Mister_Cash" },
                new() { Id = 84, Name = "Belfius_Direct_Net" },
                new() { Id = 85, Name = "KBC_CBC_Betaalknop" },
                new() { Id = 86, Name = "Novalnet_Przelewy24" },
                new() { Id = 87, Name = "Novalnet_Vorkasse" },
                new() { Id = 88, Name = "Novalnet_Instantbank" },
                new() { Id = 89, Name = "Novalnet_IDEAL" },
                new() { Id = 90, Name = "Novalnet_EPS" },
                new() { Id = 91, Name = "Novalnet_GiroPay" },
                new() { Id = 92, Name = "Novalnet_Barzahlen" },
                new() { Id = 93, Name = "Real" },
                new() { Id = 94, Name = "Fruugo" },
                new() { Id = 95, Name = "Cdiscount" },
                new() { Id = 96, Name = "PayDirekt" },
                new() { Id = 97, Name = "EtsyPayments" },
                new() { Id = 98, Name = "KLARNA" },
                new () { Id = 99, Name = "limango" },
                new () { Id = 100, Name = "SantanderRatenkauf" },
                new () { Id = 101, Name = "SantanderRechnungskauf" },
                new () { Id = 102, Name = "Cashpresso" },
                new () { Id = 103, Name = "Tipser" },
                new () { Id = 104, Name = "Ebay" },
                new () { Id = 105, Name = "Mollie" },
                new () { Id = 106, Name = "MollieInvoice" },
                new () { Id = 107, Name = "MollieCreditCard" },
                new () { Id = 108, Name = "MollieSofort" },
                new () { Id = 109, Name = "MollieGiroPay" },
                new () { Id = 110, Name = "MollieMaestro" },
                new () { Id = 111, Name = "MollieKlarnaPayLater" },
                new () { Id = 112, Name = "MolliePayPal" },
                new () { Id = 113, Name = "ApplePay" },
                new () { Id = 114, Name = "Braintree" },
                new () { Id = 115, Name = "BraintreeCreditCard" },
                new () { Id = 116, Name = "BraintreePayPal" },
                new () { Id = 117, Name = "MollieIdeal" },
                new () { Id = 118, Name = "Scalapay" },
                new () { Id = 119, Name = "OttoPayments" },
                new () { Id = 120, Name = "IdealoDirektkaufPayments" },
                new () { Id = 121, Name = "EasyCredit" },
                new () { Id = 122, Name = "MollieApplePay" },
                new () { Id = 123, Name = "MollieEPS" },
                new () { Id = 124, Name = "CrefoPayPrepaid" },
                new () { Id = 125, Name = "MollieBancontact" },
                new () { Id = 126, Name = "MolliePrzelewy24" },
                new () { Id = 127, Name = "MollieKlarnaRatenkauf" },
                new () { Id = 128, Name = "MollieKlarnaSliceit" },
                new () { Id = 129, Name = "GooglePay" },
                new () { Id = 130, Name = "MollieKlarnaPayNow" },
                new () { Id = 131, Name = "MultiSafepay" },
                new () { Id = 132, Name = "Ratepay_Rechnung" },
                new () { Id = 133, Name = "HoodPay" },
                new () { Id = 134, Name = "Quickpay" },
                new () { Id = 135, Name = "PayPal_PayLater" },
                new () { Id = 136, Name = "Kaufland" },
                new () { Id = 137, Name = "MollieBankUeberweisung" },
                new () { Id = 138, Name = "Lena" },
                new () { Id = 139, Name = "WixPayments" },
                new () { Id = 140, Name = "ZalandoPayments" },
                new () { Id = 141, Name = "MollieBillie" },
                new () { Id = 142, Name = "IvyPayments" },
                new () { Id = 143, Name = "Twint" },
                new () { Id = 144, Name = "ShopifyPayments" },
                new () { Id = 145, Name = "Shopapotheke" },
                new () { Id = 146, Name = "Douglas" },
                new () { Id = 147, Name = "ZiniaRechnungskauf" },
                new () { Id = 148, Name = "Nexi" },
                new () { Id = 149, Name = "MfGroupRechnung" },
                new () { Id = 150, Name = "MollieKlarna" },
                new () { Id = 151, Name = "Finanzierung" }
            };
        }
    }
}
