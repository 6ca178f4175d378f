/*
 * Provides a helper that launches the provider server as a separate dotnet process on a free local
 * port, seeded from JSON. The tests then drive the PayPal manual fetch, the PayPal token check and
 * the Stripe client against it. Each test starts its own server and, for PayPal, its own Umgebung
 * with parser 50 for customer 77, so no state carries over between tests. The PayPal seed holds
 * four transactions with a page size of 2, so a fetch for March needs two pages and must drop the
 * April transaction.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Ralvitix.LogikCS.RalvitixApi;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.Tests;

/// <summary>Startet den Anbieter-Stand-in (stubs/Anbieter) mit einem Seed je Test.</summary>
internal sealed class Anbieter : IDisposable
{
    /// <summary>
    /// The child process, which Dispose kills together with its child processes.
    /// </summary>
    private readonly Process _prozess;
    public string Url { get; }

    /// <summary>
    /// Seeds the server through a temporary seed.json and starts the build that matches the test's
    /// own configuration. It then blocks until the port accepts connections, so Url is only set
    /// once the server is reachable.
    /// </summary>
    public Anbieter(JsonObject seed)
    {
        string ordner = Directory.CreateTempSubdirectory("anbieter-").FullName;
        string seedDatei = Path.Combine(ordner, "seed.json");
        File.WriteAllText(seedDatei, seed.ToJsonString());
        // Walks up from the output directory until a folder containing Ralvitix.sln is found; the
        // server DLL path is built from that folder.
        string wurzel = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(wurzel, "Ralvitix.sln"))) wurzel = Path.GetDirectoryName(wurzel)!;
        // For an output directory such as .../bin/Debug/net10.0/, the parent name is "Debug",
        // which selects the server build of the same configuration.
        string konfiguration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent!.Name;
        // Binding to port 0 lets the OS pick a free port, which is released again straight away so
        // the child process can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Both streams are redirected; standard output is drained by an empty handler so the child
        // never blocks on a full pipe, and standard error is read only if the process exits early.
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (string a in new[] { Path.Combine(wurzel, "stubs", "Anbieter", "bin", konfiguration, "net10.0", "Anbieter.Stub.dll"), port.ToString(), seedDatei })
            start.ArgumentList.Add(a);
        _prozess = Process.Start(start)!;
        _prozess.OutputDataReceived += (_, _) => { };
        _prozess.BeginOutputReadLine();
        // Polls the port every 100 ms. Once i reaches 200 the exception filter no longer matches
        // and the SocketException escapes, after 201 attempts (roughly 20 s). An early exit raises
        // its stderr text instead.
        for (int i = 0; ; i++)
        {
            if (_prozess.HasExited) throw new InvalidOperationException(_prozess.StandardError.ReadToEnd());
            try { using var c = new TcpClient("127.0.0.1", port); break; }
            catch (SocketException) when (i < 200) { Thread.Sleep(100); }
        }
        Url = $"http://127.0.0.1:{port}";
    }

    /// <summary>
    /// Kill(true) ends the whole process tree; the InvalidOperationException raised when the
    /// process has already exited is ignored.
    /// </summary>
    public void Dispose() { try { _prozess.Kill(true); } catch (InvalidOperationException) { } _prozess.Dispose(); }
}

[Collection("TaxPilot")]
public class AbrufTests
{
    /// <summary>
    /// Grants both reporting search and payment access; the test without transaction search passes
    /// only the payment scope.
    /// </summary>
    private const string Scope = "https://uri.paypal.com/services/reporting/search/read https://uri.paypal.com/services/payments/payment";

    /// <summary>
    /// Builds one transaction in the shape the server returns, with event code T0006 and invoice id
    /// "RE-" + id, which later shows up as Belegfeld 1, e.g. "RE-T1".
    /// </summary>
    private static JsonObject PayPalTransaktion(string id, string datum, string betrag, string gebuehr) => new()
    {
        ["transaction_info"] = new JsonObject
        {
            ["transaction_id"] = id, ["transaction_event_code"] = "T0006", ["transaction_initiation_date"] = datum,
            ["transaction_amount"] = new JsonObject { ["currency_code"] = "EUR", ["value"] = betrag },
            ["fee_amount"] = new JsonObject { ["currency_code"] = "EUR", ["value"] = gebuehr },
            ["invoice_id"] = "RE-" + id
        },
        ["payer_info"] = new JsonObject { ["email_address"] = id + "@kunde.example", ["payer_name"] = new JsonObject { ["alternate_full_name"] = "Kunde " + id } }
    };

    /// <summary>
    /// With page_size_max 2, the three March transactions (T1–T3) span two pages. T3 on 31 March at
    /// 12:00 falls inside the period ending 23:59:59, while T4 on 2 April is outside it.
    /// </summary>
    private static JsonObject PayPalSeed(string scope) => new()
    {
        ["paypal"] = new JsonObject
        {
            ["page_size_max"] = 2,
            ["clients"] = new JsonArray(new JsonObject { ["client"] = "pp-client", ["secret"] = "pp-secret", ["scope"] = scope }),
            ["transactions"] = new JsonArray(
                PayPalTransaktion("T1", "2025-03-02T10:00:00+0000", "119.00", "-2.50"),
                PayPalTransaktion("T2", "2025-03-10T22:14:00+0000", "59.50", "-1.20"),
                PayPalTransaktion("T3", "2025-03-31T12:00:00+0000", "-20.00", "0.00"),
                PayPalTransaktion("T4", "2025-04-02T09:00:00+0000", "10.00", "-0.30"))
        }
    };

    /// <summary>Umgebung mit einer PayPal-Anbindung (Parser 50) fuer Mandant 77 und dem Warteschlangenpfad.</summary>
    private static Umgebung PayPalUmgebung(string anbieterUrl, string warteschlange) => new(seed =>
    {
        // 1811 is the bank account, 10020 the counter account for incoming payments and 70010 the
        // counter account used for the negative T3.
        KonverterTests.Konten(("Bank_PayPal", 1811), ("sollKontoPaypal", 10020), ("KreditorPayPalEinkauf", 70010))(seed);
        ((JsonArray)seed["GlobalConfig"]!).Add(new JsonObject { ["Id"] = 900, ["Name"] = "warteschlangenpfad", ["Wert"] = warteschlange });
        var konfig = new JsonObject { ["url"] = anbieterUrl + "/paypal", ["client"] = "pp-client", ["secret"] = "pp-secret" };
        seed["Parser_Firmen"] = new JsonArray(new JsonObject { ["Id"] = 901, ["ParserId"] = 50, ["FirmenId"] = 1, ["FirmenKundenId"] = 77, ["Wert"] = konfig.ToJsonString() });
    });

    /// <summary>
    /// The container defaults to the short name; another test passes the full type name in braces
    /// to check that it resolves too.
    /// </summary>
    private static Task<ManuellerAbrufErgebnis> AbrufAsync(Umgebung u, string container = "PaypalApi") =>
        ManuellerAbrufService.AbrufenAsync(
            new FirmenKundenApiReturn { FirmenId = 1, KundenId = 77, KundenNummer = "10077", Kurzbezeichnung = "Shop" },
            new ParserApiReturn { Id = 50, Name = "PayPal", ParserContainer = container },
            new DateTime(2025, 3, 1), new DateTime(2025, 3, 31, 23, 59, 59),
            new Ralvitix.LogikCS.RalvitixApi.Parser(u.LoginDaten), new Ralvitix.LogikCS.RalvitixApi.Firmen(u.LoginDaten), new KonfigParameter(u.LoginDaten), new Warteschlangen(u.LoginDaten),
            u.LoginDaten, null, null, CancellationToken.None);

    [Fact]
    public async Task ManuellerAbruf_PayPal_SchreibtCsvInDieWarteschlangeUndRegistriertSie()
    {
        using var anbieter = new Anbieter(PayPalSeed(Scope));
        string warteschlange = Directory.CreateTempSubdirectory("ws-").FullName;
        using var u = PayPalUmgebung(anbieter.Url, warteschlange);

        var ergebnis = await AbrufAsync(u);

        Assert.Empty(ergebnis.Fehlermeldungen);
        Assert.True(Assert.Single(ergebnis.Accounts).Erfolgreich);
        // The file name includes the customer number 10077, and exactly one such file must exist.
        string csv = Assert.Single(Directory.GetFiles(Path.Combine(warteschlange, "1001", "Empfang"), "PayPal-Zahlungen-10077-*.csv"));
        string[] zeilen = File.ReadAllLines(csv);
        Assert.Equal(4, zeilen.Length); // Kopf + 3 Transaktionen im Maerz ueber 2 Seiten; T4 liegt ausserhalb
        Assert.StartsWith("Datum;Uhrzeit;Zeitzone;Beschreibung;Waehrung;Brutto;Gebuehr", zeilen[0]);
        Assert.Contains(zeilen, z => z.Contains("T2") && z.Contains("59,50") && z.Contains("-1,20") && z.Contains("RE-T2"));
        var eintrag = Assert.Single(u.ApiZustand()["Warteschlange"]!.AsArray());
        // The registered entry is tied to the file through its content hash, not its name.
        Assert.Equal(Strings.GetHashFromFile(csv), (string?)eintrag!["HashWert"]);
        Assert.Equal(77, (long)eintrag["KundenId"]!);
        Assert.Equal(50, (long)eintrag["ParserId"]!);
        // Der passende Konverter liest die geschriebene CSV nach Spaltenindex (Umsatz|S/H|Konto|Gegenkonto|BU|Belegdatum|Belegfeld 1)
        File.Copy(csv, Path.Combine(AppContext.BaseDirectory, "Daten", "Konverter", "paypal-abruf.csv"), true);
        // T1's gross 119.00 with fee -2.50 gives an S record of 119,00 and a separate H fee record
        // of 2,50 against 6855, with date "0203" (day and month). T3 is -20.00 with a zero fee, so
        // it yields a single H record against 70010 and no fee record.
        Assert.Equal(new[] { "119,00|S|1811|10020||0203|RE-T1", "2,50|H|1811|6855||0203|RE-T1", "59,50|S|1811|10020||1003|RE-T2", "1,20|H|1811|6855||1003|RE-T2", "20,00|H|1811|70010||3103|RE-T3" },
            KonverterTests.Lauf(u, "paypal-abruf.csv", p => new Ralvitix.LogikCS.Konverter.PaypalZahlungen(p)));
    }

    [Fact]
    public async Task ManuellerAbruf_PayPal_MitVollemTypnamenImContainer()
    {
        using var anbieter = new Anbieter(PayPalSeed(Scope));
        string warteschlange = Directory.CreateTempSubdirectory("ws-").FullName;
        using var u = PayPalUmgebung(anbieter.Url, warteschlange);

        // The container is given as a braced full type name instead of "PaypalApi".
        var ergebnis = await AbrufAsync(u, "{Ralvitix.LogikCS.Tools.PaypalApi}");

        Assert.Empty(ergebnis.Fehlermeldungen);
        Assert.Single(Directory.GetFiles(Path.Combine(warteschlange, "1001", "Empfang"), "PayPal-Zahlungen-10077-*.csv"));
    }

    [Fact]
    public async Task ManuellerAbruf_OhneTransaktionssuche_BrichtMitWarnungAbOhneCsv()
    {
        // The client's scope lacks reporting search, so the service must stop before writing
        // anything.
        using var anbieter = new Anbieter(PayPalSeed("https://uri.paypal.com/services/payments/payment"));
        string warteschlange = Directory.CreateTempSubdirectory("ws-").FullName;
        using var u = PayPalUmgebung(anbieter.Url, warteschlange);

        var ergebnis = await AbrufAsync(u);

        // No account result, exactly one error mentioning Transaction Search, no CSV anywhere
        // under the queue, and no Warteschlange key in the state at all.
        Assert.Empty(ergebnis.Accounts);
        Assert.Contains("Transaction Search", Assert.Single(ergebnis.Fehlermeldungen));
        Assert.Empty(Directory.GetFiles(warteschlange, "*.csv", SearchOption.AllDirectories));
        Assert.Null(u.ApiZustand()["Warteschlange"]);
    }

    [Fact]
    public void Verbindungstest_FalscheZugangsdaten_SchlagenFehl_RichtigeLiefernDenToken()
    {
        using var anbieter = new Anbieter(PayPalSeed(Scope));
        var manager = new ApiServiceManager();
        string url = anbieter.Url + "/paypal";
        // The API type is recognised from the URL's "/paypal" path.
        Assert.Equal(ApiTyp.PayPal, manager.ApiTypErkennen(url));

        var falsch = new ApiClientKonfiguration { url = url };
        // Wrong credentials make GetAnwendungsToken return false, put an "HTTP 401" warning on the
        // configuration and leave ApiToken null.
        Assert.False(manager.GetAnwendungsToken(new() { ["url"] = url, ["client"] = "pp-client", ["secret"] = "falsch" }, ApiTyp.PayPal, falsch));
        Assert.Contains("HTTP 401", falsch.Warnung);
        Assert.Null(falsch.ApiToken);

        var richtig = new ApiClientKonfiguration { url = url };
        // Correct credentials return true with no warning, and ApiToken holds the raw token JSON,
        // whose access_token is checked by prefix.
        Assert.True(manager.GetAnwendungsToken(new() { ["url"] = url, ["client"] = "pp-client", ["secret"] = "pp-secret" }, ApiTyp.PayPal, richtig));
        Assert.Null(richtig.Warnung);
        Assert.StartsWith("A21AA", (string?)JsonNode.Parse(richtig.ApiToken!)!["access_token"]);
    }

    [Fact]
    public async Task Stripe_HoltAlleSeitenUndReichertAusChargeUndPaymentIntentAn()
    {
        // Noon UTC on the given March day, in Unix seconds as the server stores created.
        long Unix(int tag) => new DateTimeOffset(2025, 3, tag, 12, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds();
        // limit_max 1 forces one request per transaction, so all pages must be followed. txn_1 is
        // created on 28 February (day 1 minus 86400 s), which is outside the range.
        var seed = new JsonObject
        {
            ["stripe"] = new JsonObject
            {
                ["keys"] = new JsonArray("sk_test_1"),
                ["limit_max"] = 1,
                ["balance_transactions"] = new JsonArray(
                    new JsonObject { ["id"] = "txn_3", ["object"] = "balance_transaction", ["created"] = Unix(20), ["amount"] = 5000, ["fee"] = 175, ["currency"] = "eur", ["type"] = "charge", ["status"] = "available", ["source"] = "ch_3" },
                    new JsonObject { ["id"] = "txn_2", ["object"] = "balance_transaction", ["created"] = Unix(5), ["amount"] = -12000, ["fee"] = 0, ["currency"] = "eur", ["type"] = "payout", ["status"] = "available" },
                    new JsonObject { ["id"] = "txn_1", ["object"] = "balance_transaction", ["created"] = Unix(1) - 86400, ["amount"] = 100, ["fee"] = 3, ["currency"] = "eur", ["type"] = "charge" }),
                ["charges"] = new JsonArray(new JsonObject { ["id"] = "ch_3", ["metadata"] = new JsonObject { ["ShopOrderNumber"] = "B-4711" }, ["amount_refunded"] = 0, ["captured"] = true,
                    ["outcome"] = new JsonObject { ["seller_message"] = "Payment complete." }, ["payment_intent"] = "pi_3" }),
                ["payment_intents"] = new JsonArray(new JsonObject { ["id"] = "pi_3", ["payment_method_types"] = new JsonArray("card"), ["metadata"] = new JsonObject { ["tax"] = "7.98" } })
            }
        };
        using var anbieter = new Anbieter(seed);
        var cfg = new ApiClientKonfiguration { ApiBaseUrl = anbieter.Url + "/stripe", ApiPasswort = "sk_test_1" };
        var api = new StripeApi();

        var transaktionen = await api.GetBalanceTransactionAsync(new DateTime(2025, 3, 1), new DateTime(2025, 3, 31), cfg);
        var zeilen = api.BefuelleZahlungen(transaktionen, cfg);

        // Only the two March transactions are kept, in the order the server returns them.
        Assert.Equal(new[] { "txn_3", "txn_2" }, transaktionen.Select(t => t.Id));
        // The tax comes from the payment intent's metadata, reached through txn_3 → charge ch_3 →
        // payment intent pi_3.
        Assert.Equal(7.98m, transaktionen[0].PaymentIntentTax);
        var verkauf = zeilen[0];
        // Amounts arrive in cents (5000 → 50.00, fee 175 → 1.75); the row's Id is the charge id
        // rather than the transaction id, and the currency is upper-cased.
        Assert.Equal(("ch_3", 50.00m, 1.75m, "B-4711", "Payment complete.", "EUR"), (verkauf.Id, verkauf.Betrag, verkauf.Gebuehr, verkauf.OrderNumber, verkauf.Verkaufermitteilung, verkauf.Waehrung));
        // The payout's -12000 cents become -120.00, keeping the sign.
        Assert.Equal(-120.00m, zeilen[1].Betrag);

        cfg.ApiPasswort = "sk_falsch";
        // With an invalid key, the client raises InvalidOperationException with the 401 status in
        // its message instead of returning an empty list.
        var fehler = await Assert.ThrowsAsync<InvalidOperationException>(() => api.GetBalanceTransactionAsync(new DateTime(2025, 3, 1), new DateTime(2025, 3, 31), cfg));
        Assert.Contains("401", fehler.Message);
    }
}
