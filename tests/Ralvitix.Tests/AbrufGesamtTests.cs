/*
 * Runs the complete manual fetch for every row of Faelle against one shared provider server
 * process. For each row it checks the CSV files written to the queue's Empfang folder, the
 * registered queue entries and the number of newly uploaded documents. Where Konvertierungen has a
 * matching entry, it also feeds the written CSV through that converter. Row index i ties each case
 * to parser configuration Id 901+i and ParserId 60+i, so reordering Faelle shifts these ids.
 * Failures are collected per provider rather than asserted one at a time, so every provider runs
 * and one final assertion reports all of them.
 */
using System.Text.Json.Nodes;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Konverter;
using Ralvitix.LogikCS.RalvitixApi;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.Tests;

/// <summary>Der ganze manuelle Abruf je Anbieter (eigener Zweig in ManuellerAbrufService.2.cs) gegen stubs/Anbieter: CSV in der Warteschlange, Registrierung, Belege.</summary>
[Collection("TaxPilot")]
public class AbrufGesamtTests
{
    /// <summary>Anbieter, Container, Konfiguration (ohne url), URL-Pfad, erwartete CSV (Namensteil:Inhalt), Anzahl Belege.</summary>
    private static readonly (string Name, string Container, string Pfad, JsonObject Konfig, string[] Csv, int Belege)[] Faelle =
    {
        ("Stripe", "StripeApi", "/stripe", new() { ["secret"] = "sk_test_1" }, new[] { "Zahlungen:B-4711" }, 0),
        ("Klarna", "KlarnaApi", "/klarna", new() { ["client"] = "K1", ["secret"] = "ks" }, new[] { "Zahlungen:K-1" }, 0),
        ("Mollie", "MollieApi", "/mollie", new() { ["key"] = "test_mk" }, new[] { "Zahlungen:tr_1" }, 0),
        ("easyCredit", "EasyCreditApi", "/easycredit", new() { ["client"] = "ec", ["secret"] = "es" }, new[] { "Zahlungen:B-10" }, 0),
        ("Scalapay", "ScalapayApi", "/scalapay", new() { ["token"] = "sp-token" }, new[] { "Zahlungen:S-1" }, 0),
        ("Shopify", "ShopifyApi", "/myshopify", new() { ["token"] = "shpat_1" }, new[] { "Erloese:#1001", "Zahlungen:5001" }, 0),
        ("WooCommerce", "WooCommerceApi", "/woocommerce/wp-json/wc/v3", new() { ["key"] = "ck_1", ["secret"] = "cs_1" }, new[] { "Erloese:RE-71" }, 1),
        ("Shopware", "ShopwareApi", "/shopware/api", new() { ["client"] = "SWIA1", ["secret"] = "sws" }, new[] { "Erloese:10001" }, 1),
        ("eBay", "EbayApi", "/ebay", new() { ["client"] = "eb-app", ["secret"] = "eb-cert", ["token"] = "v^1.1#r" }, new[] { "Zahlungen:ET1" }, 0),
        ("Otto", "OttoApi", "/otto", new() { ["appId"] = "app-1", ["installationId"] = "inst-1" }, new[] { "Zahlungen:R-1", "Erloese:SKU-1" }, 1),
        ("Etsy", "EtsyApi", "/etsy", new() { ["client"] = "etsy-key", ["token"] = "rt-1", ["shop_id"] = "4711" }, new[] { "Zahlungen:3001", "Erloese:3001" }, 0),
        ("Kaufland", "RealKauflandApi", "/kaufland", new() { ["key"] = "kl-key", ["secret"] = "kl-secret" }, new[] { "Zahlungen:KL-1" }, 0),
        ("Billbee", "BillbeeApi", "/billbee", new() { ["client"] = "bb@shop.example", ["secret"] = "bbpw", ["key"] = "bb-key" }, new[] { "Erloese:A-801" }, 1),
        ("JTL-Cloud", "JtlCloudApi", "/jtl-cloud/erp", new() { ["client"] = "jtl-id", ["secret"] = "jtl:sec", ["tenant"] = "T1" }, new[] { ":JR-1" }, 0),
        ("easybill", "EasyBillApi", "/easybill", new() { ["secret"] = "eb-key" }, new[] { "Erloese:EB-11", "Zahlungen:PP-1" }, 1),
    };

    /// <summary>Geschriebene CSV (Anbieter, Namensteil) durch ihren Konverter, der nach Spaltenindex liest: erwartete Saetze Umsatz|S/H|Konto|Gegenkonto|BU|Belegdatum|Belegfeld 1.</summary>
    private static readonly (string Name, string Teil, Func<vFirmenZuParser, DatevBase> Konverter, string[] Saetze)[] Konvertierungen =
    {
        ("Stripe", "Zahlungen", p => new StripeZahlungen(p), new[] { "50,00|S|1818|10070||1303|B-4711", "1,75|H|1818|6855||1303|B-4711" }),
        ("Klarna", "Zahlungen", p => new KlarnaZahlungen(p), new[] { "119,00|S|1815|10040||0403|K-1", "1,50|H|1815|6855||0403|K-1" }),
        ("Otto", "Zahlungen", p => new OttoZahlungen(p), new[] { "59,90|S|1842|10130||0203|R-1" }),
        ("Otto", "Erloese", p => new OttoErloese(p), new[] { "59,90|S|10130|4400|3|0203|R-1" }),
        ("Etsy", "Zahlungen", p => new EtsyZahlungen(p), new[] { "25,00|H|10120|1841||0303|3001" }),
        ("Etsy", "Erloese", p => new EtsyErloese(p), new[] { "25,00|S|10120|1841||0303|3001", "21,01|S|1841|1460||0303|Auszahlungsbertag" }),
        ("Shopify", "Erloese", p => new ShopifyErloese(p), new[] { "119,00|S|10080|4400|3|0203|#1001", "107,00|S|10080|4300|2|0303|#1002" }),
        ("WooCommerce", "Erloese", p => new WooCommerceErloese(p), new[] { "119,00|S|10020|4400|3|0503|71", "107,00|S|10140|4300|2|0603|RE-72" }),
    };

    /// <summary>
    /// The server, the environment variables and the Umgebung seed are built once, and every
    /// provider is then fetched in turn against that shared state.
    /// </summary>
    [Fact]
    public async Task ManuellerAbruf_JederAnbieter_SchreibtCsvRegistriertSieUndLaedtDieBelege()
    {
        // The server is seeded from Daten/Abruf/anbieter.json in the test output directory, and
        // disposing it at the end of the method stops the process.
        using var a = new Anbieter(JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Daten", "Abruf", "anbieter.json")))!.AsObject());
        // These variables are set for the whole test process before any fetch starts; the JTL
        // token URL points at the same server as all other providers.
        Environment.SetEnvironmentVariable("JTL_AUTH_TOKEN_URL", a.Url + "/jtl-cloud/oauth2/token");
        Environment.SetEnvironmentVariable("OTTO_CENTRAL_CLIENT_ID", "ot-id");
        Environment.SetEnvironmentVariable("OTTO_CENTRAL_CLIENT_SECRET", "ot-sec");
        // The queue root is a fresh temporary directory, and all expected CSV files are looked up
        // in its subfolder 1001/Empfang.
        string warteschlange = Directory.CreateTempSubdirectory("ws-").FullName, empfang = Path.Combine(warteschlange, "1001", "Empfang");
        using var u = new Umgebung(seed =>
        {
            // These account numbers reappear in the expected converter records, e.g. Bank_Stripe
            // 1818 and sollKontoStripe 10070 in "50,00|S|1818|10070||1303|B-4711".
            KonverterTests.Konten(("Bank_Stripe", 1818), ("sollKontoStripe", 10070), ("Bank_Klarna", 1815), ("sollKontoKlarna", 10040), ("Bank_OTTO", 1842), ("sollKontoOtto", 10130), ("BankEtsy", 1841), ("SollKontoEtsy", 10120), ("sollKontoShopify", 10080), ("sollKontoPaypal", 10020), ("sollKontoRechnung", 10140))(seed);
            ((JsonArray)seed["GlobalConfig"]!).Add(new JsonObject { ["Id"] = 900, ["Name"] = "warteschlangenpfad", ["Wert"] = warteschlange });
            // Seeds one configuration row per case for company 1 and customer 77, e.g. index 0
            // (Stripe) becomes Id 901 and ParserId 60, with Wert set to its Konfig JSON plus a url
            // of server URL + "/stripe".
            seed["Parser_Firmen"] = new JsonArray(Faelle.Select((f, i) =>
            {
                // The clone takes the url, so the static Faelle entries are never modified.
                var konfig = (JsonObject)f.Konfig.DeepClone();
                konfig["url"] = a.Url + f.Pfad;
                return (JsonNode)new JsonObject { ["Id"] = 901 + i, ["ParserId"] = 60 + i, ["FirmenId"] = 1, ["FirmenKundenId"] = 77, ["Wert"] = konfig.ToJsonString() };
            }).ToArray());
        });

        var fehler = new List<string>();
        for (int i = 0; i < Faelle.Length; i++)
        {
            var f = Faelle[i];
            // WarteschlangeBelege accumulates across all cases, so the count taken before the
            // fetch lets the difference below give only this case's uploads; a missing array
            // counts as 0.
            int belegeVorher = (u.ApiZustand()["WarteschlangeBelege"] as JsonArray)?.Count ?? 0;
            try
            {
                // Every case uses the same customer and the March 2025 period; only the parser id,
                // name and container change per row.
                var ergebnis = await ManuellerAbrufService.AbrufenAsync(
                    new FirmenKundenApiReturn { FirmenId = 1, KundenId = 77, KundenNummer = "10077", Kurzbezeichnung = "Shop" },
                    new ParserApiReturn { Id = 60 + i, Name = f.Name, ParserContainer = f.Container }, new DateTime(2025, 3, 1), new DateTime(2025, 3, 31, 23, 59, 59),
                    new Ralvitix.LogikCS.RalvitixApi.Parser(u.LoginDaten), new Ralvitix.LogikCS.RalvitixApi.Firmen(u.LoginDaten), new KonfigParameter(u.LoginDaten),
                    new Warteschlangen(u.LoginDaten), u.LoginDaten, null, null, CancellationToken.None);
                // Files are matched by provider-name prefix, e.g. Shopify must leave two files,
                // one containing "Erloese" and one containing "Zahlungen".
                string[] dateien = Directory.GetFiles(empfang, f.Name + "-*.csv");
                var eintraege = (u.ApiZustand()["Warteschlange"] as JsonArray ?? new()).Where(e => (long)e!["ParserId"]! == 60 + i).ToList();
                int belege = ((u.ApiZustand()["WarteschlangeBelege"] as JsonArray)?.Count ?? 0) - belegeVorher;
                string stand = $"{f.Name}: Fehler [{string.Join(" | ", ergebnis.Fehlermeldungen)}], Meldung [{ergebnis.Accounts.FirstOrDefault()?.Meldung}], Dateien [{string.Join(", ", dateien.Select(Path.GetFileName))}], Registriert {eintraege.Count}, Belege {belege}";
                // For a case to pass it must have no error messages, as many files as expected Csv
                // entries, one queue entry per file and the expected document delta. Each
                // "Namensteil:Inhalt" pair must also match a file by name and content, and each
                // entry's HashWert must equal a file's hash. For JTL-Cloud, ":JR-1" has an empty
                // name part, so only the content is checked.
                bool ok = ergebnis.Fehlermeldungen.Count == 0 && dateien.Length == f.Csv.Length && eintraege.Count == dateien.Length && belege == f.Belege
                    && f.Csv.All(c => dateien.Any(d => Path.GetFileName(d).Contains(c.Split(':')[0]) && File.ReadAllText(d).Contains(c.Split(':')[1])))
                    && eintraege.All(e => dateien.Any(d => Strings.GetHashFromFile(d) == (string?)e!["HashWert"]));
                if (!ok) fehler.Add(stand);
                // Conversion runs even when the checks above failed, so both kinds of mismatch are
                // reported for one provider.
                foreach (var k in Konvertierungen.Where(k => k.Name == f.Name))
                {
                    string datei = $"abruf-{f.Name}-{k.Teil}.csv";
                    // Single throws when zero or several files contain the part; the catch below
                    // records that under the provider name.
                    File.Copy(dateien.Single(d => Path.GetFileName(d).Contains(k.Teil)), Path.Combine(AppContext.BaseDirectory, "Daten", "Konverter", datei), true);
                    // Etsy files are read with a comma separator and all others with a semicolon,
                    // and the customer's country is set to DE before conversion.
                    var saetze = KonverterTests.Lauf(u, datei, k.Konverter, p => { p.ParserTrenner = f.Name == "Etsy" ? "," : ";"; p.AktuelleDatei.FirmenKunden.Laender = new Ralvitix.DataCS.ZALLABEX_GLOBAL_API.Laender { IsoCode2 = "DE" }; });
                    // Records are compared in order, so the same records in a different sequence
                    // also count as a failure.
                    if (!saetze.SequenceEqual(k.Saetze)) fehler.Add($"{f.Name} {k.Teil} nach EXTF: [{string.Join(", ", saetze)}]");
                }
            }
            catch (Exception ex) { fehler.Add($"{f.Name}: {ex.GetType().Name} {ex.Message}"); }
        }
        // All collected lines go into one assertion message, one per failing provider or
        // conversion.
        Assert.True(fehler.Count == 0, string.Join(Environment.NewLine, fehler));
    }
}
