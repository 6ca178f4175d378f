/*
 * Runs the provider clients against an Anbieter built per test from a JSON seed and checks what
 * they fetch for March 2025 and how they turn the responses into rows. Each test starts the
 * provider through Starte, points an ApiClientKonfiguration at a.Url plus a provider path, calls
 * the fetch method, passes its result to the matching Befuelle method and compares chosen fields.
 * Seed entries just outside the period, from another tenant, drafts or the wrong document type are
 * there to be left out, and wrong credentials exercise the failure path. The last test runs a
 * whole manual fetch and inspects the files and queue records it leaves behind.
 */
using System.Text.Json.Nodes;
using Newtonsoft.Json.Linq;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.Tests;

/// <summary>Je Anbietergruppe ein Abruf (Zeitraum Maerz 2025) durch die echten Clients gegen stubs/Anbieter.</summary>
[Collection("TaxPilot")]
public class AbrufAnbieterTests
{
    /// <summary>
    /// The period covers all of March: Bis ends at 23:59:59 on the 31st, so seed entries late on 31
    /// March belong inside, and entries on 1 April fall outside.
    /// </summary>
    private static readonly DateTime Von = new(2025, 3, 1), Bis = new(2025, 3, 31, 23, 59, 59);

    /// <summary>
    /// Parses the raw seed and hands it to a new Anbieter. Each caller disposes it with using and
    /// builds every base URL from its Url.
    /// </summary>
    private static Anbieter Starte(string seed) => new(JsonNode.Parse(seed)!.AsObject());

    /// <summary>
    /// Four payment providers share one seed. For each, the test checks which entries land in the
    /// period and how amounts are converted, and for Mollie it also checks a refused key.
    /// </summary>
    [Fact]
    public async Task Zahlungsanbieter_KlarnaMollieEasyCreditScalapay_LiefernDieZeilenDesZeitraumsUeberAlleSeiten()
    {
        using var a = Starte("""
        {
          "klarna": { "limit_max": 1, "clients": [{ "client": "K1", "secret": "ks" }],
            "payouts": [{ "scheduled_date": "2025-03-05", "payment_reference": "P1" }, { "scheduled_date": "2025-02-01", "payment_reference": "P0" }, { "scheduled_date": "2025-04-03", "payment_reference": "P3" }],
            "captures": [
              { "payment_reference": "P1", "capture_id": "C1", "fees_tax_amount": 1.50, "orders": [{ "created_at": "2025-03-03T10:00:00Z", "order_reference": "O1" }] },
              { "payment_reference": "P0", "capture_id": "C0", "fees_tax_amount": 9, "orders": [{ "created_at": "2025-01-20T10:00:00Z", "order_reference": "O0" }] },
              { "payment_reference": "P3", "capture_id": "C2", "fees_tax_amount": 0.80, "orders": [{ "created_at": "2025-03-28T10:00:00Z", "order_reference": "O2" }, { "created_at": "2025-03-29T10:00:00Z", "order_reference": "O4" }, { "created_at": "2025-04-01T10:00:00Z", "order_reference": "O3" }] }],
            "orders": [
              { "order_id": "O1", "created_at": "2025-03-03T10:00:00Z", "merchant_reference1": "B-1", "klarna_reference": "KR1", "captured_amount": 11900, "refunded_amount": 0, "status": "CAPTURED", "purchase_currency": "EUR", "purchase_country": "DE",
                "captures": [{ "capture_id": "C1", "captured_at": "2025-03-04T08:00:00Z", "order_lines": [{ "quantity": 1, "unit_price": 11900, "total_amount": 11900, "tax_rate": 1900, "total_tax_amount": 1900 }] }] },
              { "order_id": "O2", "created_at": "2025-03-28T10:00:00Z", "merchant_reference1": "B-2", "captured_amount": 5000, "status": "CAPTURED", "purchase_currency": "EUR",
                "captures": [{ "capture_id": "C2", "captured_at": "2025-03-29T08:00:00Z", "order_lines": [{ "quantity": 2, "unit_price": 2500, "total_amount": 5000, "tax_rate": 700, "total_tax_amount": 327 }] }] },
              { "order_id": "O3", "created_at": "2025-04-01T10:00:00Z", "merchant_reference1": "B-3", "captured_amount": 100, "captures": [] }] },
          "mollie": { "keys": ["test_mk"], "limit_max": 1, "rate_limit": 1,
            "settlements": [
              { "id": "stl_1", "reference": "1234567.2503.01", "settledAt": "2025-03-10T10:00:00+00:00", "createdAt": "2025-03-09T10:00:00+00:00",
                "periods": { "2025": { "03": { "costs": [{ "description": "iDEAL", "method": "ideal", "count": 2, "amountNet": { "value": "0.58", "currency": "EUR" } }] } } },
                "payments": [{ "id": "tr_1", "paidAt": "2025-03-08T09:00:00+00:00", "method": "ideal", "settlementAmount": { "value": "50.00", "currency": "EUR" }, "description": "Bestellung 1", "details": { "consumerName": "A. Kunde" } },
                             { "id": "tr_2", "paidAt": "2025-03-08T11:00:00+00:00", "method": "ideal", "amount": { "value": "20.00", "currency": "EUR" }, "description": "Bestellung 2" }],
                "refunds": [{ "createdAt": "2025-03-09T09:00:00+00:00", "paymentId": "tr_0", "settlementAmount": { "value": "-5.00", "currency": "EUR" }, "description": "Retoure" }] },
              { "id": "stl_0", "reference": "alt", "settledAt": "2025-02-10T10:00:00+00:00", "payments": [{ "id": "tr_x", "amount": { "value": "1.00", "currency": "EUR" } }] }] },
          "easycredit": { "clients": [{ "client": "ec", "secret": "es" }],
            "transactions": [
              { "transactionId": "EC1", "creditAccountNumber": "SHOP1", "status": "LIEFERUNG", "refundsTotalValue": 0, "orderDetails": { "orderId": "B-10", "orderDate": "2025-03-02", "currentOrderValue": 300.00, "originalOrderValue": 300.00 }, "customer": { "firstName": "Eva", "lastName": "Muster" } },
              { "transactionId": "EC2", "status": "RUECKABGEWICKELT", "refundsTotalValue": 80.00, "orderDetails": { "orderId": "B-11", "orderDate": "2025-03-31", "currentOrderValue": 0, "originalOrderValue": 80.00 } },
              { "transactionId": "EC3", "orderDetails": { "orderId": "B-12", "orderDate": "2025-04-01", "currentOrderValue": 10 } }] },
          "scalapay": { "tokens": ["sp-token"],
            "payouts": [
              { "merchantPayoutToken": "PO1", "status": "PAID", "transactionDate": "2025-03-15T06:00:00Z", "totalAmount": { "amount": 90, "currency": "EUR" },
                "orders": [{ "merchantReference": "S-1", "orderStatus": "CHARGED", "captureStatus": "CAPTURED", "product": "pay-in-3", "captureAmount": { "amount": 100.00, "currency": "EUR" }, "transferId": "TRF1", "transactionDate": "2025-03-14T10:00:00Z", "orderCreatedDate": "2025-03-14T09:00:00Z", "details": { "scalapayFeeAmount": { "amount": 4.50, "currency": "EUR" } }, "orderTokenLast4": "AB12" },
                           { "merchantReference": "S-0", "captureAmount": { "amount": 7, "currency": "EUR" }, "transactionDate": "2025-02-27T10:00:00Z" }] },
              { "merchantPayoutToken": "PO2", "transactionDate": "2025-04-10T06:00:00Z", "orders": [{ "merchantReference": "S-2", "transactionDate": "2025-03-30T10:00:00Z" }] }] }
        }
        """);

        // Klarna orders O1 (3 March) and O2 (28 March) lie in the period and O3 (1 April) does
        // not, so only B-1 and B-2 are expected. B-2's fee of 0.80 comes from capture C2 even
        // though that capture's payout P3 is dated April. Klarna amounts are in cents and tax
        // rates in hundredths of a percent, so 11900 and 1900 are expected back as 119.00 and 19.
        var klarna = new KlarnaApi();
        var klarnaZeilen = klarna.BefuelleZahlungen(await klarna.GetTransactionAsync(Von, Bis, new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/klarna", ApiLogin = "K1", ApiPasswort = "ks", ApiIdEigenesUnternehmen = "K1" }));
        // Order() sorts the order numbers, so the check does not depend on the order the rows come
        // back in.
        Assert.Equal(new[] { "B-1", "B-2" }, klarnaZeilen.Select(z => z.Bestellnummer).Order());
        var k1 = klarnaZeilen.Single(z => z.Bestellnummer == "B-1");
        Assert.Equal((119.00m, 1.50m, 19, "C1"), (k1.BetragErfasst, k1.Gebuehr, k1.UstSatz1, k1.Erfasst));
        Assert.Equal(0.80m, klarnaZeilen.Single(z => z.Bestellnummer == "B-2").Gebuehr);

        // Mollie settlement stl_1 (10 March) supplies every expected row, and stl_0 (February)
        // supplies none. Payment tr_2 has no settlementAmount, so its 20.00 is expected from
        // amount instead. The iDEAL cost of 0.58 becomes a negative fee row.
        var mollie = new MollieApi();
        var cfgMollie = new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/mollie", ApiKey = "test_mk" };
        var mollieZeilen = mollie.BefuelleZahlungen(await mollie.GetTransactionAsync(Von, Bis, cfgMollie), cfgMollie);
        // The expected strings use a comma as the decimal separator. They fix the row order as
        // both payments first, then the refund, then the fee.
        Assert.Equal(new[] { "payment:50,00", "payment:20,00", "refund:-5,00", "fee:-0,58" }, mollieZeilen.Select(z => z.TransaktionsTyp + ":" + z.SettlementBetrag));
        // The fee row also carries the settlement reference, not only the payment and refund rows.
        Assert.All(mollieZeilen, z => Assert.Equal("1234567.2503.01", z.SettlementReferenz));

        // EasyCredit takes its address and credentials from the lower-case url, client and secret
        // fields instead of ApiBaseUrl and ApiLogin. EC1 (2 March) and EC2 (31 March) are in range
        // and EC3 (1 April) is not. For the reversed EC2 the test checks its refund total of
        // 80.00, since its current order value is 0.
        var easyCredit = new EasyCreditApi();
        var cfgEc = new ApiClientKonfiguration { url = a.Url + "/easycredit", client = "ec", secret = "es" };
        var ecZeilen = easyCredit.BefuelleZahlungen(await easyCredit.GetTransactionAsync(Von, Bis, cfgEc), cfgEc);
        Assert.Equal(new[] { "B-10", "B-11" }, ecZeilen.Select(z => z.Bestellnummer));
        Assert.Equal((300.00m, 80.00m), (ecZeilen[0].AktuellerBetrag, ecZeilen[1].RueckabwicklungsbetragGesamt));

        // Only S-1 is expected. S-0 belongs to the March payout PO1 but is dated 27 February, and
        // S-2 is dated 30 March but its payout PO2 is dated April. BestellDatum is compared as a
        // day.month.year string.
        var scalapay = new ScalapayApi();
        var spZeilen = scalapay.BefuelleZahlungen(await scalapay.GetTransactionAsync(Von, Bis, new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/scalapay", token = "sp-token" }));
        var sp = Assert.Single(spZeilen);
        Assert.Equal(("S-1", 100.00m, 4.50m, "TRF1", "PO1", "14.03.2025"), (sp.Bestellreferenz, sp.ErfassterBetrag, sp.ScalapayGebuehr, sp.Bankreferenz, sp.MerchantPayoutToken, sp.BestellDatum));

        // Changing the key on the same configuration object is enough to make the next call fail.
        // The 401 is expected inside the message of an HttpRequestException, not as an empty
        // result.
        cfgMollie.ApiKey = "test_falsch";
        Assert.Contains("401", (await Assert.ThrowsAsync<HttpRequestException>(() => mollie.GetTransactionAsync(Von, Bis, cfgMollie))).Message);
    }

    /// <summary>
    /// Three shop systems are checked: Shopify orders and payments, WooCommerce revenue rows with a
    /// PDF download, and Shopware with its application token, tax split and document download.
    /// </summary>
    [Fact]
    public async Task Shops_ShopifyWooCommerceShopware_LiefernBestellungenZahlungenUndBelege()
    {
        using var a = Starte("""
        {
          "shopify": { "tokens": ["shpat_1"], "limit_max": 1,
            "orders": [
              { "id": 5001, "name": "#1001", "email": "a@kunde.example", "created_at": "2025-03-02T10:00:00+01:00", "processed_at": "2025-03-02T10:05:00+01:00", "financial_status": "paid", "currency": "EUR",
                "subtotal_price": "100.00", "total_tax": "19.00", "total_price": "119.00", "total_discounts": "0.00", "line_items": [{ "name": "Tasse", "price": "50.00", "sku": "T-1", "quantity": 2 }],
                "tax_lines": [{ "title": "MwSt", "rate": 0.19 }], "billing_address": { "name": "Anna Kunde", "city": "Berlin", "zip": "10115", "country_code": "DE" }, "payment_gateway_names": ["shopify_payments"] },
              { "id": 5002, "name": "#1002", "created_at": "2025-03-20T10:00:00+01:00", "total_price": "59.50", "currency": "EUR" },
              { "id": 5003, "name": "#1003", "created_at": "2025-04-02T10:00:00+02:00", "total_price": "1.00" }],
            "transactions": [
              { "id": 9001, "type": "charge", "processed_at": "2025-03-02T10:06:00+01:00", "amount": "119.00", "fee": "3.10", "net": "115.90", "currency": "EUR", "source_order_id": 5001, "payout_id": 77, "payout_status": "paid", "source_type": "charge" },
              { "id": 9000, "type": "charge", "processed_at": "2025-02-27T10:06:00+01:00", "amount": "5.00" }] },
          "woocommerce": { "keys": [{ "key": "ck_1", "secret": "cs_1" }], "per_page_max": 1,
            "orders": [
              { "id": 71, "number": "71", "status": "completed", "currency": "EUR", "date_created": "2025-03-05T12:00:00", "date_paid": "2025-03-05T12:01:00", "total": "119.00", "total_tax": "19.00", "payment_method_title": "PayPal",
                "billing": { "country": "DE" }, "shipping": { "country": "AT" },
                "meta_data": [{ "key": "_wcpdf_invoice_number", "value": "RE-71" }, { "key": "_wcpdf_invoice_url", "value": "{stub}/woocommerce/rechnung/RE-71.pdf" }] },
              { "id": 72, "number": "72", "status": "processing", "date_created": "2025-03-30T08:00:00", "total": "10.70", "total_tax": "0.70" },
              { "id": 70, "number": "70", "date_created": "2025-02-28T08:00:00", "total": "1.00" }] },
          "shopware": { "clients": [{ "client": "SWIA1", "secret": "sws" }],
            "orders": [
              { "id": "o1", "orderNumber": "10001", "orderDate": "2025-03-10T09:00:00.000+00:00", "createdAt": "2025-03-10T09:00:00.000+00:00", "amountNet": 100.0, "amountTotal": 112.0, "shippingTotal": 4.9,
                "price": { "netPrice": 100.0, "totalPrice": 112.0, "calculatedTaxes": [{ "tax": 9.5, "taxRate": 19.0, "price": 59.5 }, { "tax": 2.5, "taxRate": 7.0, "price": 38.2 }] },
                "documents": [{ "id": "d1", "deepLinkCode": "dl1", "documentNumber": "1000", "fileType": "pdf" }] },
              { "id": "o2", "orderNumber": "10002", "orderDate": "2025-04-01T09:00:00.000+00:00", "amountNet": 1.0, "amountTotal": 1.19 }] }
        }
        """);

        // Order #1003 (2 April) lies outside the period. For #1001 the tax line rate of 0.19 is
        // expected as TaxWert 19, and AnzahlArtikel as 2, from the single line item with quantity
        // 2.
        var shopify = new ShopifyApi();
        var cfgShopify = new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/myshopify", ApiToken = "shpat_1" };
        var bestellungen = shopify.BefuelleShopifyErloese(shopify.GetBestellungen(Von, Bis, cfgShopify));
        Assert.Equal(new[] { "#1001", "#1002" }, bestellungen.Select(b => b.Name));
        Assert.Equal((119.00m, 19.00m, 2, "Berlin", 19m), (bestellungen[0].SummeGesamt, bestellungen[0].Steuer, bestellungen[0].AnzahlArtikel, bestellungen[0].ReStadt, bestellungen[0].TaxWert));
        // Transaction 9000 (27 February) is left out. The payment row takes its Bestellnummer from
        // source_order_id 5001, not from the order name #1001.
        var zahlung = Assert.Single(shopify.BefuelleShopifyZahlungen(shopify.GetZahlungen(Von, Bis, cfgShopify)));
        Assert.Equal(("5001", 119.00m, 3.10m, "02.03.2025"), (zahlung.Bestellnummer, zahlung.Betrag, zahlung.Gebuehr, zahlung.Datum));

        // WooCommerce order 70 (28 February) is left out. Order 71 has no rate field, and the
        // expected 19 matches 19.00 tax on a net of 119.00 minus 19.00 = 100.00. Lieferland comes
        // from shipping (AT), not billing (DE), and Rechnungsnummer from the _wcpdf_invoice_number
        // meta entry.
        var woo = new WooCommerceApi();
        var erloese = woo.BefuelleErloese(await woo.GetBestellungen(Von, Bis, new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/woocommerce/wp-json/wc/v3", ApiKey = "ck_1", ApiPasswort = "cs_1" }));
        Assert.Equal(new[] { "71", "72" }, erloese.Select(e => e.Bestellnummer));
        Assert.Equal((119.00m, 19.00m, 19m, "AT", "RE-71"), (erloese[0].GesamtpreisBrutto, erloese[0].UstBetrag, erloese[0].UmsatzSteuerSatz, erloese[0].Lieferland, erloese[0].Rechnungsnummer));
        // CreateTempSubdirectory makes a new, uniquely named folder under the temp path, which
        // receives the downloaded documents of this test.
        string ordner = Directory.CreateTempSubdirectory("belege-").FullName;
        // BelegHerunterladen is static and reports success as a bool. The saved file is expected
        // under the name Rechnung_RE-71.pdf, and its content must begin with the PDF header %PDF.
        Assert.True(WooCommerceApi.BelegHerunterladen(erloese[0].BelegUrl, Path.Combine(ordner, erloese[0].BelegDateiname)));
        Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(ordner, "Rechnung_RE-71.pdf")));

        // The configuration starts with only the base URL. GetAnwendungsToken receives the client
        // id and secret in a dictionary together with cfgShopware, and the later order and
        // document calls use that same object unchanged.
        var cfgShopware = new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/shopware/api" };
        var manager = new ApiServiceManager();
        Assert.Equal(ApiTyp.Api, manager.ApiTypErkennen(cfgShopware.ApiBaseUrl));
        Assert.True(manager.GetAnwendungsToken(new() { ["url"] = cfgShopware.ApiBaseUrl, ["client"] = "SWIA1", ["secret"] = "sws" }, ApiTyp.Api, cfgShopware));
        var shopware = new ShopwareApi();
        var seiten = await shopware.GetShopwareOrdersAsync(Von, Bis, cfgShopware);
        var zeilen = shopware.BefuelleErloese(seiten, cfgShopware);
        // Order 10002 (1 April) is left out. Order 10001 splits into one row per calculated tax,
        // in the order of calculatedTaxes, and the nets of both rows must add up to its amountNet
        // of 100.0.
        Assert.Equal(new[] { (19m, 9.5m), (7m, 2.5m) }, zeilen.Select(z => (z.UmsatzSteuerSatz1, z.UstBetrag1)));
        Assert.Equal(100.0m, zeilen.Sum(z => z.GesamtpreisNetto));
        Assert.All(zeilen, z => Assert.Equal("10001", z.Bestellnummer));
        // GetBeleg gets the first order of the first page and is expected to save the file under
        // Ausgangsbelege, named after documentNumber 1000. Its result is nullable.
        string? beleg = await shopware.GetBeleg(seiten[0].Data[0], cfgShopware, ordner);
        Assert.Equal(Path.Combine(ordner, "Ausgangsbelege", "1000.pdf"), beleg);
    }

    /// <summary>
    /// Pure conversion with no provider running. The expected nets fit net = tax ÷ rate: 19.0 at 19
    /// % gives 100.00, and 7.0 at 7 % gives 100.00. The 0 % row gets what is left of amountNet, 250
    /// − 200 = 50.00. Each gross is net plus tax, and 119 + 107 + 50 adds up to amountTotal 276.
    /// </summary>
    [Fact]
    public void Shopware_MehrereSteuersaetzeUndNullsatz_NettoJeSatzNachBemessungsgrundlage()
    {
        var antwort = JObject.Parse("""
            { "data": [ { "orderNumber": "20001", "amountNet": 250.0, "amountTotal": 276.0,
              "price": { "calculatedTaxes": [ { "tax": 19.0, "taxRate": 19.0 }, { "tax": 7.0, "taxRate": 7.0 }, { "tax": 0.0, "taxRate": 0.0 } ] } } ] }
            """).ToObject<Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.ShopwareApi.ShopwareOrderResponse>()!;

        // The response is wrapped in a one-element list, like a single page, and an empty
        // configuration is enough for this conversion.
        var zeilen = new ShopwareApi().BefuelleErloese(new() { antwort }, new ApiClientKonfiguration());

        Assert.Equal(new[] { (19m, 100.00m, 119.00m), (7m, 100.00m, 107.00m), (0m, 50.00m, 50.00m) },
            zeilen.Select(z => (z.UmsatzSteuerSatz1, z.GesamtpreisNetto, z.GesamtpreisBrutto)));
    }

    /// <summary>
    /// Four marketplaces are checked, each with its own token flow before the data calls, plus one
    /// refused credential where the provider has one.
    /// </summary>
    [Fact]
    public async Task Marktplaetze_EbayOttoEtsyKaufland_LiefernZahlungenErloeseUndBelege()
    {
        using var a = Starte("""
        {
          "ebay": { "clients": [{ "client": "eb-app", "secret": "eb-cert", "refresh_token": "v^1.1#r" }],
            "transactions": [
              { "transactionId": "ET1", "orderId": "01-111", "transactionType": "SALE", "transactionDate": "2025-03-04T10:00:00.000Z", "transactionStatus": "PAYOUT", "bookingEntry": "CREDIT",
                "amount": { "value": 45.00, "currency": "EUR" }, "totalFeeAmount": { "value": 5.00, "currency": "EUR" }, "buyer": { "username": "kaeufer1" }, "payoutId": "PY1" },
              { "transactionId": "ET2", "orderId": "01-112", "transactionType": "REFUND", "transactionDate": "2025-03-20T10:00:00.000Z", "bookingEntry": "DEBIT", "amount": { "value": 10.00, "currency": "EUR" } },
              { "transactionId": "ET0", "transactionType": "SALE", "transactionDate": "2025-02-20T10:00:00.000Z", "amount": { "value": 1, "currency": "EUR" } }],
            "payouts": [{ "payoutId": "PY1", "payoutStatus": "SUCCEEDED", "payoutDate": "2025-03-06T03:00:00.000Z", "amount": { "value": 35.00, "currency": "EUR" }, "bankReference": "BR1" }] },
          "otto": { "clients": [{ "client": "ot-id", "secret": "ot-sec" }], "installations": [{ "appId": "app-1", "installationId": "inst-1" }], "limit_max": 1,
            "receipts": [
              { "receiptType": "PURCHASE", "receiptNumber": "R-1", "creationDate": "2025-03-03T08:00:00Z", "orderNumber": "ON1", "salesOrderId": "so1", "orderDate": "2025-03-02T20:00:00Z", "shipmentDate": "2025-03-03T07:00:00Z",
                "payment": { "paymentMethod": "INVOICE" }, "totalsGrossAmount": { "amount": 59.90, "currency": "EUR" },
                "lineItems": { "itemPositions": [{ "lineNumber": 1, "sku": "SKU-1", "productTitle": "Lampe", "quantity": 1, "positionSum": { "gross": { "amount": 59.90 }, "tax": { "amount": 9.56 }, "taxRate": "19" } }] } },
              { "receiptType": "REFUND", "receiptNumber": "G-1", "linkedReceiptNumber": "R-1", "creationDate": "2025-03-25T08:00:00Z", "orderNumber": "ON1", "orderDate": "2025-03-02T20:00:00Z", "totalsGrossAmount": { "amount": 59.90 } },
              { "receiptType": "PURCHASE", "receiptNumber": "R-0", "creationDate": "2025-04-01T08:00:00Z", "totalsGrossAmount": { "amount": 1 } }] },
          "etsy": { "apps": [{ "keystring": "etsy-key", "refresh_token": "rt-1" }], "limit_max": 1,
            "shops": [{ "shop_id": "4711",
              "ledger_entries": [{ "entry_id": 1, "ledger_id": 9, "sequence_number": 1, "create_date": 1741000000, "ledger_type": "PAYMENT_GROSS", "description": "Zahlung", "currency": "EUR", "amount": 2500, "balance": 2500, "reference_id": "3001", "reference_type": "receipt", "receipt_id": 3001 },
                                 { "entry_id": 2, "ledger_id": 9, "create_date": 1743500000, "ledger_type": "PAYMENT_GROSS", "amount": 100 }],
              "receipts": [{ "receipt_id": 3001, "create_timestamp": 1741000000, "name": "Eva Muster", "status": "Completed", "country_iso": "DE", "payment_method": "cc",
                             "grandtotal": { "amount": 2500, "divisor": 100, "currency_code": "EUR" }, "total_vat_cost": { "amount": 399, "divisor": 100 }, "transactions": [{ "quantity": 2, "sku": "E-1" }] }] }] },
          "kaufland": { "clients": [{ "key": "kl-key", "secret": "kl-secret" }],
            "bookings": [
              { "booking_date": "2025-03-07 10:00:00", "booking_text": "Verkauf", "order_number": "KL-1", "amount": "24,90", "fee_net": "-2,10" },
              { "booking_date": "2025-03-31 23:00:00", "booking_text": "Auszahlung; Bank", "order_number": "", "amount": "-100,00", "fee_net": "" },
              { "booking_date": "2025-04-01 00:10:00", "booking_text": "Verkauf", "order_number": "KL-2", "amount": "5,00", "fee_net": "" }] }
        }
        """);
        string ordner = Directory.CreateTempSubdirectory("belege-").FullName;

        // For eBay, the refresh token goes in ApiToken and the app id and cert in ApiLogin and
        // ApiPasswort. RefreshZugriffsToken returns the access token as a string. SetSigningKey
        // returns JSON, which is turned into a dictionary for the data call.
        var cfgEbay = new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/ebay", ApiLogin = "eb-app", ApiPasswort = "eb-cert", ApiToken = "v^1.1#r" };
        var ebay = new EbayApi();
        string zugriff = ebay.RefreshZugriffsToken(null!, cfgEbay);
        var signatur = JObject.Parse(ebay.SetSigningKey(zugriff, cfgEbay)).ToObject<Dictionary<string, object>>()!;
        var ebayZeilen = EbayApi.BefuelleEbayZahlungen(ebay.GetTransaktionenUndAuszahlungen(Von, Bis, cfgEbay, zugriff, signatur));
        // ET0 (20 February) is left out. ET2 is a DEBIT yet is expected with a positive 10,00.
        // Missing fees are expected as a bare 0, unlike the 5,00 and 45,00 read from the data. The
        // payout PY1 follows as its own row after the transactions.
        Assert.Equal(new[] { "SALE:ET1:45,00:5,00", "REFUND:ET2:10,00:0", "PAYOUT:PY1:35,00:0" }, ebayZeilen.Select(z => $"{z.Typ}:{z.TransaktionsId}:{z.Betrag}:{z.Gebuehren}"));
        // An unknown refresh token does not throw. The method returns an error text starting with
        // Fehler HTTP 400.
        Assert.StartsWith("Fehler HTTP 400", ebay.RefreshZugriffsToken(null!, new ApiClientKonfiguration { ApiBaseUrl = cfgEbay.ApiBaseUrl, ApiLogin = "eb-app", ApiPasswort = "eb-cert", ApiToken = "alt" }));

        var otto = new OttoApi();
        // Otto needs two steps: first a developer token from client id and secret, then a merchant
        // token for installation inst-1 of app-1 with the scopes orders and receipts.
        var entwickler = await otto.OttoDeveloperTokenAsync(a.Url + "/otto", "ot-id", "ot-sec");
        var haendler = await otto.OttoMerchantAccessTokenAsync(a.Url + "/otto", "app-1", "inst-1", entwickler.AccessToken, "orders receipts");
        Assert.True(entwickler.Erfolg && haendler.Erfolg);
        var cfgOtto = new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/otto", ApiToken = entwickler.AccessToken };
        // Here the failure surfaces as an InvalidOperationException, not as an
        // HttpRequestException as with Mollie.
        Assert.Contains("HTTP 401", (await Assert.ThrowsAsync<InvalidOperationException>(() => otto.GetTransactionAsync(Von, Bis, cfgOtto))).Message); // Entwickler-Token reicht nicht
        cfgOtto.ApiToken = haendler.AccessToken;
        var belege = await otto.GetTransactionAsync(Von, Bis, cfgOtto);
        // Receipt R-0 (1 April) is left out. The REFUND receipt G-1 is expected with its gross
        // amount negated, −59.90.
        Assert.Equal(new[] { 59.90m, -59.90m }, otto.BefuelleOttoZahlungen(belege).Select(z => z.Betrag));
        Assert.Equal(123456.78m, Assert.Single(otto.BefuelleOttoZahlungen(Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModelsCS.GlobalRalvitixApi.ImportFormate.OttoApi.Resource>>("""[{ "totalsGrossAmount": { "amount": 123456.78 } }]""")!)).Betrag); // Cent auch über 100.000
        // Only R-1 yields a revenue row; the refund G-1 does not. Its taxRate string "19" is
        // expected as the number 19.
        var ottoErloes = Assert.Single(otto.BefuelleOttoErloese(belege));
        Assert.Equal(("R-1", "SKU-1", 59.90m, 19m), (ottoErloes.Belegnummer, ottoErloes.SKU, ottoErloes.ArtikelwertBruttoInEuro, ottoErloes.MwstInProzent));
        Assert.Equal(Path.Combine(ordner, "Ausgangsbelege", "R-1.pdf"), await otto.GetBeleg("R-1", cfgOtto, ordner));

        // Etsy create_date values are Unix seconds: 1741000000 falls on 3 March 2025 and
        // 1743500000 on 1 April 2025. So only the first ledger entry is expected, with 2500 cents
        // as 25.00.
        var etsy = new EtsyApi(new ApiClientKonfiguration { url = a.Url + "/etsy" });
        // RefreshZugriffsToken returns the access token and a new refresh token. The old one is
        // then used up.
        var (etsyZugriff, refresh) = etsy.RefreshZugriffsToken("etsy-key", "rt-1");
        var ledger = Assert.Single(await etsy.GetTransactionAsync(Von, Bis, new ApiClientKonfiguration { client = "etsy-key", ApiToken = etsyZugriff, shop_id = "4711" }));
        Assert.Equal((25.00m, 3001L), (ledger.Betrag, ledger.ReceiptId));
        // Reusing rt-1 yields (null, null) instead of throwing, so the next call must pass the
        // refresh token returned above.
        Assert.Equal((null, null), etsy.GetErloeseBestellungen("etsy-key", "rt-1", 4711, Von, Bis)); // verbrauchter Refresh-Token
        var (bestellungen, _) = etsy.GetErloeseBestellungen("etsy-key", refresh, 4711, Von, Bis);
        var etsyErloes = Assert.Single(etsy.BefuelleErloese(bestellungen));
        // Grandtotal and total_vat_cost are divided by their divisor of 100, so 2500 gives 25.00
        // and 399 gives 3.99. The item count is the quantity 2, compared as a string.
        Assert.Equal(("3001", 25.00m, 3.99m, "2"), (etsyErloes.Bestell_ID, etsyErloes.Gesamtsumme, etsyErloes.Sales_Tax, etsyErloes.Anzahl_der_Artikel));

        var kaufland = new RealKauflandApi();
        string csv = Path.Combine(ordner, "kaufland.csv");
        // The Kaufland booking report is saved to a CSV file and read back from that file by
        // BefuelleZahlungen.
        Assert.True(await kaufland.DownloadBookingReportAsync(Von, Bis, new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/kaufland", ApiKey = "kl-key", ApiPasswort = "kl-secret" }, csv));
        // The booking at 00:10 on 1 April is left out. The payout row keeps its empty order number
        // and fee, and its semicolon in the booking text must not move −100,00 out of the amount
        // field.
        Assert.Equal(new[] { "KL-1:24,90:-2,10", ":-100,00:" }, kaufland.BefuelleZahlungen(csv).Select(z => $"{z.Bestellnummer}:{z.Betrag}:{z.GebuehrNetto}"));
        // A wrong secret makes the download return false rather than throw.
        Assert.False(await kaufland.DownloadBookingReportAsync(Von, Bis, new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/kaufland", ApiKey = "kl-key", ApiPasswort = "falsch" }, csv + "2"));
    }

    /// <summary>
    /// Four merchandise and accounting systems are checked, including tenant filtering at JTL,
    /// status and type filtering at sevDesk and easybill, and document downloads.
    /// </summary>
    [Fact]
    public async Task Warenwirtschaft_BillbeeJtlSevDeskEasybill_LiefernRechnungenZahlungenUndBelege()
    {
        using var a = Starte("""
        {
          "billbee": { "users": [{ "user": "bb@shop.example", "password": "bbpw", "key": "bb-key" }], "page_size_max": 1, "rate_limit": 1,
            "invoices": [
              { "BillbeeId": 801, "InvoiceNumber": "RE-801", "InvoiceDate": "2025-03-06T00:00:00", "TotalNet": 100.00, "TotalGross": 119.00, "CustomerVatId": "ATU1234567", "PDFDownloadUrl": "{stub}/billbee/pdf/RE-801.pdf" },
              { "BillbeeId": 802, "InvoiceNumber": "RE-802", "InvoiceDate": "2025-03-20T00:00:00", "TotalNet": 50.00, "TotalGross": 53.50, "PDFDownloadUrl": "{stub}/billbee/pdf/RE-802.pdf" },
              { "BillbeeId": 803, "InvoiceNumber": "RE-803", "InvoiceDate": "2025-04-02T00:00:00", "TotalGross": 1 }],
            "orders": [
              { "BillBeeOrderId": 801, "OrderNumber": "A-801", "CreatedAt": "2025-03-05T10:00:00", "Currency": "EUR", "TotalCost": 119.00, "InvoiceNumber": 801, "InvoiceNumberPrefix": "RE-" },
              { "BillBeeOrderId": 802, "OrderNumber": "A-802", "CreatedAt": "2025-01-10T10:00:00", "Currency": "EUR", "TotalCost": 53.50 }] },
          "jtl": { "clients": [{ "client": "jtl-id", "secret": "jtl:sec", "tenants": ["T1"] }], "page_size_max": 1,
            "invoices": [
              { "tenant": "T1", "salesInvoiceId": "1", "salesInvoiceNumber": "JR-1", "salesInvoiceDate": "2025-03-01T00:00:00Z", "currencyIso": "EUR", "totalNetAmount": 10.0, "totalGrossAmount": 11.9 },
              { "tenant": "T1", "salesInvoiceId": "2", "salesInvoiceNumber": "JR-2", "salesInvoiceDate": "2025-03-31T12:00:00Z", "totalGrossAmount": 5.0 },
              { "tenant": "T2", "salesInvoiceId": "3", "salesInvoiceNumber": "FREMD", "salesInvoiceDate": "2025-03-10T12:00:00Z" },
              { "tenant": "T1", "salesInvoiceId": "4", "salesInvoiceNumber": "JR-4", "salesInvoiceDate": "2025-04-01T12:00:00Z" }] },
          "sevdesk": { "tokens": ["sd-token"],
            "invoices": [
              { "id": "501", "objectName": "Invoice", "invoiceNumber": "RE-1001", "invoiceDate": "2025-03-04T00:00:00+01:00", "sumNet": "100", "sumTax": "19", "sumGross": "119", "currency": "EUR", "status": "1000", "contact": { "id": "7", "name": "Kunde GmbH", "customerNumber": "1007" } },
              { "id": "502", "invoiceNumber": "ENTWURF", "invoiceDate": "2025-03-05T00:00:00+01:00", "sumGross": "5", "status": "100" },
              { "id": "503", "invoiceNumber": "RE-0999", "invoiceDate": "2025-02-25T00:00:00+01:00", "sumGross": "7", "status": "1000" }],
            "transactions": [{ "id": "901", "valueDate": "2025-03-10T00:00:00+01:00", "amount": "119", "payeePayerName": "Kunde GmbH", "entryText": "RE-1001", "status": "200" }] },
          "easybill": { "keys": ["eb-key"], "limit_max": 1,
            "documents": [
              { "id": 11, "number": "EB-11", "type": "INVOICE", "document_date": "2025-03-03", "is_draft": false, "amount": 11900, "amount_net": 10000, "currency": "EUR", "status": "DONE", "service_date": { "type": "DEFAULT", "date": null } },
              { "id": 12, "number": "EB-12", "type": "CREDIT", "document_date": "2025-03-31", "is_draft": false, "amount": -2000, "amount_net": -1681, "currency": "EUR" },
              { "id": 13, "number": "ENTWURF", "type": "INVOICE", "document_date": "2025-03-15", "is_draft": true, "amount": 1 },
              { "id": 14, "number": "ANGEBOT", "type": "OFFER", "document_date": "2025-03-15", "is_draft": false, "amount": 1 }],
            "payments": [{ "id": 71, "document_id": 11, "payment_at": "2025-03-12", "amount": 11900, "type": "PAYPAL", "provider": "paypal", "reference": "PP-1" }] }
        }
        """);
        string ordner = Directory.CreateTempSubdirectory("belege-").FullName;

        var billbee = new BillbeeApi();
        var cfgBillbee = new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/billbee", ApiLogin = "bb@shop.example", ApiPasswort = "bbpw", ApiKey = "bb-key" };
        // The rows are sorted by order number because the expected order is fixed. A-802 is
        // expected although its order was created in January, while invoice RE-803 (2 April) is
        // not. The 0.00 format fixes two decimals, and A-802 has an empty buyer VAT id.
        var billbeeZeilen = billbee.BefuelleErloese(await billbee.GetTransactionAsync(Von, Bis, cfgBillbee), cfgBillbee).OrderBy(z => z.Bestellnummer).ToList();
        Assert.Equal(new[] { "A-801:119,00:100,00:ATU1234567", "A-802:53,50:50,00:" }, billbeeZeilen.Select(z => $"{z.Bestellnummer}:{z.GesamtpreisBrutto:0.00}:{z.GesamtpreisNetto:0.00}:{z.UStIdKaeufer}"));
        // The document is requested by BillbeeId 801 and expected under the invoice number RE-801.
        Assert.Equal(Path.Combine(ordner, "Ausgangsbelege", "RE-801.pdf"), await billbee.GetBeleg("801", cfgBillbee, ordner));

        // The test points the token URL at the seeded endpoint through a process-wide environment
        // variable, which stays set afterwards. xUnit runs tests of the same collection, here
        // TaxPilot, one after another.
        Environment.SetEnvironmentVariable("JTL_AUTH_TOKEN_URL", a.Url + "/jtl-cloud/oauth2/token");
        var jtl = new JtlCloudApi();
        var token = jtl.HoleZugriffsToken("jtl-id", "jtl:sec");
        var jtlRechnungen = await jtl.GetTransactionAsync(Von, Bis, new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/jtl-cloud/erp", ApiToken = token.AccessToken, tenant = "T1" });
        // For tenant T1, JR-1 at midnight UTC on 1 March and JR-2 at noon on 31 March are in
        // range, and JR-4 (1 April) is not.
        Assert.Equal(new[] { "JR-1", "JR-2" }, jtlRechnungen.Select(r => r.RechnungsNummer));
        // Tenant T2 has FREMD dated 10 March, yet an empty result is expected, because the seeded
        // client jtl-id lists only tenant T1.
        Assert.Empty(await jtl.GetTransactionAsync(Von, Bis, new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/jtl-cloud/erp", ApiToken = token.AccessToken, tenant = "T2" }));

        var sevDesk = new SevDeskApi();
        var cfgSevDesk = new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/sevdesk", ApiToken = "sd-token" };
        // Invoice 502 has status 100 and 503 is from February, so only RE-1001 with status 1000 is
        // expected. Its date is compared as a day.month.year string.
        var sevErloes = Assert.Single(sevDesk.BefuelleErloese(await sevDesk.GetTransactionAsync(Von, Bis, cfgSevDesk), cfgSevDesk));
        Assert.Equal(("RE-1001", 119m, "Kunde GmbH", "04.03.2025"), (sevErloes.RechnungsNummer, sevErloes.BruttoBetrag, sevErloes.KundenName, sevErloes.RechnungsDatum));
        // Payments come from a separate call and conversion. Transaction 901 gives the 119.
        Assert.Equal(119m, Assert.Single(sevDesk.BefuelleZahlungenAusTransaktionen(await sevDesk.GetSevDeskZahlungen(Von, Bis, cfgSevDesk))).Betrag);
        // The sevDesk document is named after the invoice id 501, not after the invoice number.
        Assert.Equal(Path.Combine(ordner, "Ausgangsbelege", "501.pdf"), await sevDesk.GetBelegAsync("501", cfgSevDesk, ordner));

        var easyBill = new EasyBillApi();
        var cfgEasyBill = new ApiClientKonfiguration { ApiBaseUrl = a.Url + "/easybill", secret = "eb-key" };
        // Draft 13 and offer 14 are left out. Amounts are in cents, and the expected tax is gross
        // minus net: (11900 − 10000) / 100 = 19.00, and for credit note EB-12, (−2000 − (−1681)) /
        // 100 = −3.19.
        var ebErloese = easyBill.BefuelleEasyBillErloese(await easyBill.GetBelegeUndDetails(Von, Bis, cfgEasyBill, null!));
        Assert.Equal(new[] { "EB-11:119,00:19,00", "EB-12:-20,00:-3,19" }, ebErloese.Select(e => $"{e.Rechnungsnummer}:{e.Brutto:0.00}:{e.Steuer:0.00}"));
        // An empty list goes in as the first argument. Payment 71 is linked through document_id
        // 11, and its 11900 cents are expected as 119.00 in Menge.
        var ebZahlung = Assert.Single(easyBill.BefuelleEasyBillZahlungen(new(), await easyBill.GetEasyBillZahlungen(Von, Bis, cfgEasyBill)));
        Assert.Equal(("11", 119.00m, "PP-1"), (ebZahlung.DokumentenId, ebZahlung.Menge, ebZahlung.Reference));
        // GetBelegeAsync takes an HttpClient owned by the caller, which here carries the bearer
        // key itself, and the document id 11. The expected file name easybill_11.pdf is built from
        // that id.
        using var http = new HttpClient();
        http.DefaultRequestHeaders.Authorization = new("Bearer", "eb-key");
        Assert.Equal(Path.Combine(ordner, "Ausgangsbelege", "easybill_11.pdf"), await easyBill.GetBelegeAsync(http, 11, cfgEasyBill, ordner));
    }

    /// <summary>
    /// A full manual fetch for one customer. The test checks the files and records it leaves, not
    /// the rows themselves.
    /// </summary>
    [Fact]
    public async Task ManuellerAbruf_SevDesk_SchreibtErloeseUndZahlungenUndRegistriertDieBelege()
    {
        using var a = Starte("""
        { "sevdesk": { "tokens": ["sd-token"],
            "invoices": [{ "id": "501", "invoiceNumber": "RE-1001", "invoiceDate": "2025-03-04T00:00:00+01:00", "sumNet": "100", "sumTax": "19", "sumGross": "119", "status": "1000", "contact": { "id": "7", "name": "Kunde GmbH" } }],
            "transactions": [{ "id": "901", "valueDate": "2025-03-10T00:00:00+01:00", "amount": "119", "payeePayerName": "Kunde GmbH", "status": "200" }] } }
        """);
        string warteschlange = Directory.CreateTempSubdirectory("ws-").FullName;
        // Umgebung gets a callback that edits its seed: the warteschlangenpfad setting points at a
        // fresh temp folder, and a Parser_Firmen entry carries the provider URL and token as a
        // JSON string in Wert.
        using var u = new Umgebung(seed =>
        {
            ((JsonArray)seed["GlobalConfig"]!).Add(new JsonObject { ["Id"] = 900, ["Name"] = "warteschlangenpfad", ["Wert"] = warteschlange });
            // ParserId 51, FirmenId 1 and FirmenKundenId 77 match the ParserApiReturn Id and the
            // company and customer ids passed to AbrufenAsync below.
            seed["Parser_Firmen"] = new JsonArray(new JsonObject { ["Id"] = 902, ["ParserId"] = 51, ["FirmenId"] = 1, ["FirmenKundenId"] = 77,
                ["Wert"] = new JsonObject { ["url"] = a.Url + "/sevdesk", ["token"] = "sd-token" }.ToJsonString() });
        });

        // Every RalvitixApi helper is built from the same LoginDaten of the Umgebung, so all of
        // them read and write the state seeded above.
        var ergebnis = await ManuellerAbrufService.AbrufenAsync(
            new FirmenKundenApiReturn { FirmenId = 1, KundenId = 77, KundenNummer = "10077", Kurzbezeichnung = "Shop" },
            new ParserApiReturn { Id = 51, Name = "sevDesk", ParserContainer = "SevDeskApi" }, Von, Bis,
            new Ralvitix.LogikCS.RalvitixApi.Parser(u.LoginDaten), new Ralvitix.LogikCS.RalvitixApi.Firmen(u.LoginDaten), new Ralvitix.LogikCS.RalvitixApi.KonfigParameter(u.LoginDaten),
            new Ralvitix.LogikCS.RalvitixApi.Warteschlangen(u.LoginDaten), u.LoginDaten, null, null, CancellationToken.None);

        Assert.Empty(ergebnis.Fehlermeldungen);
        // Output is expected in the folder 1001 under the queue path, in Empfang. The revenue CSV
        // name carries customer number 10077 and must contain RE-1001, and exactly one payments
        // CSV must be there.
        string empfang = Path.Combine(warteschlange, "1001", "Empfang");
        Assert.Contains("RE-1001", File.ReadAllText(Assert.Single(Directory.GetFiles(empfang, "*-Erloese-10077-*.csv"))));
        Assert.Single(Directory.GetFiles(empfang, "*Zahlungen*.csv"));
        var eintraege = u.ApiZustand()["Warteschlange"]!.AsArray();
        // Two queue entries are expected, as many as the CSV files found above.
        Assert.Equal(2, eintraege.Count);
        // Exactly one document is registered, with BelegNummer RE-1001. The file named in its
        // DateiName must exist in Ausgangsbelege beside Empfang.
        var beleg = Assert.Single(u.ApiZustand()["WarteschlangeBelege"]!.AsArray());
        Assert.Equal("RE-1001", (string?)beleg!["BelegNummer"]);
        Assert.True(File.Exists(Path.Combine(warteschlange, "1001", "Ausgangsbelege", (string)beleg["DateiName"]!)));
    }
}
