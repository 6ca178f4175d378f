using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using Ralvitix.LogikCS.AddisonOneClickApi;
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.LogikCS.RemoteLoginServerApi;
using Ralvitix.LogikCS.Tools;
using Ralvitix.LogikCS.Tools.EZB;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.KanBoard;

namespace Ralvitix.Tests;

/// <summary>
/// Startet den Stand-in der Fremddienste (stubs/Dienste) auf 127.0.0.1: http für Kanboard, NextCloud, OpenAI, EZB, OneClick und den Remote-Login-Server,
/// https (eigenes Zertifikat, für die Testdauer im Root-Speicher des Benutzers) für die Microsoft-Anmeldung und Graph. Tools.Mails liest seine Einstellungen
/// einmal je Prozess aus den Umgebungsvariablen, daher setzt sie der Fixture, bevor ein Test Mails berührt.
/// </summary>
public sealed class DiensteServer : IDisposable
{
	public string Http { get; }
	public string Https { get; }
	private readonly Process _prozess;
	private readonly X509Certificate2 _zertifikat;

	public DiensteServer()
	{
		string ordner = Directory.CreateTempSubdirectory("ralvitix-dienste-").FullName;
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "Ralvitix.sln"))) dir = dir.Parent!;
		string konfiguration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent!.Name;
		int port = FreierPort(), httpsPort = FreierPort();
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
		foreach (string arg in new[] { Path.Combine(dir.FullName, "stubs", "Dienste", "bin", konfiguration, "net10.0", "Dienste.Stub.dll"),
			"--port", port.ToString(), "--https-port", httpsPort.ToString(), "--data", ordner })
			start.ArgumentList.Add(arg);
		_prozess = Process.Start(start)!;
		_prozess.OutputDataReceived += (_, _) => { };
		_prozess.BeginOutputReadLine();
		string pem = Path.Combine(ordner, "dienste-zertifikat.pem");
		for (int i = 0; !File.Exists(pem) || !Offen(port) || !Offen(httpsPort); i++)
		{
			if (_prozess.HasExited || i > 200) throw new InvalidOperationException("Dienste-Stand-in startet nicht: " + _prozess.StandardError.ReadToEnd());
			Thread.Sleep(100);
		}
		Http = $"http://127.0.0.1:{port}/";
		Https = $"https://127.0.0.1:{httpsPort}/";
		_zertifikat = X509Certificate2.CreateFromPem(File.ReadAllText(pem));
		using (var speicher = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
		{
			speicher.Open(OpenFlags.ReadWrite);
			speicher.Add(_zertifikat);
		}
		foreach (var (name, wert) in new[] { ("Azure_TenantID", "kanzlei-tenant"), ("Azure_ClientID", "taxpilot-app"), ("Azure_ClientSecret", "geheim-1"),
			("Ralvitix_Mail", "taxpilot@kanzlei.example"), ("Azure_Extern_TenantID", "extern-tenant"), ("Azure_Extern_ClientID", "extern-app"),
			("Azure_Extern_ClientSecret", "geheim-2"), ("Azure_Extern_Sender", "noreply@kanzlei-extern.example"),
			("Azure_AuthorityHost", Https), ("Graph_BaseUrl", Https + "graph/v1.0") })
			Environment.SetEnvironmentVariable(name, wert);
	}

	/// <summary>Die Mails im Posteingang einer Adresse, gelesen über Graph mit einem Token des Kanzlei-Mandanten.</summary>
	public async Task<JsonArray> Postfach(string adresse)
	{
		using var client = new HttpClient();
		var token = JsonNode.Parse(await (await client.PostAsync(Https + "kanzlei-tenant/oauth2/v2.0/token", new FormUrlEncodedContent(new Dictionary<string, string>
		{
			["grant_type"] = "client_credentials", ["client_id"] = "taxpilot-app", ["client_secret"] = "geheim-1", ["scope"] = "https://graph.microsoft.com/.default",
		}))).Content.ReadAsStringAsync())!;
		client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)token["access_token"]!);
		return JsonNode.Parse(await client.GetStringAsync($"{Https}graph/v1.0/users/{adresse}/messages"))!["value"]!.AsArray();
	}

	/// <summary>Ein JSON-RPC-Aufruf an den Kanboard-Stand-in.</summary>
	public async Task<JsonNode?> Kanboard(string methode, JsonNode parameter)
	{
		using var client = new HttpClient();
		client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes("admin:kanboard")));
		var anfrage = new JsonObject { ["jsonrpc"] = "2.0", ["id"] = 1, ["method"] = methode, ["params"] = parameter };
		var antwort = await client.PostAsync(Http + "kanboard/jsonrpc.php", new StringContent(anfrage.ToJsonString(), Encoding.UTF8, "application/json"));
		return JsonNode.Parse(await antwort.Content.ReadAsStringAsync())!["result"];
	}

	private static bool Offen(int port)
	{
		try { using var client = new TcpClient("127.0.0.1", port); return true; }
		catch (SocketException) { return false; }
	}

	private static int FreierPort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public void Dispose()
	{
		using (var speicher = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
		{
			speicher.Open(OpenFlags.ReadWrite);
			speicher.Remove(_zertifikat);
		}
		try { _prozess.Kill(true); } catch (InvalidOperationException) { }
		_prozess.Dispose();
	}
}

/// <summary>Fact, der Debians Chromium braucht (.ci/run installiert das Paket chromium); Playwright kann hier keinen eigenen Browser laden.</summary>
public sealed class ChromiumFactAttribute : FactAttribute
{
	public const string Pfad = "/usr/bin/chromium";

	public ChromiumFactAttribute()
	{
		if (!File.Exists(Pfad)) Skip = "Chromium fehlt (" + Pfad + ", Debian-Paket chromium)";
	}
}

/// <summary>Die Clients der Fremddienste (Kanboard, NextCloud, ChatGPT, EZB, Graph-Mail, OneClick-Portal, Remote-Login-Server) gegen stubs/Dienste.</summary>
public sealed class DiensteTests : IClassFixture<DiensteServer>
{
	private readonly DiensteServer _dienste;

	public DiensteTests(DiensteServer dienste) => _dienste = dienste;

	[Fact]
	public async Task Kanboard_legt_eine_Karte_in_der_Spalte_des_Projekts_an()
	{
		var api = new KanboardApi(_dienste.Http + "kanboard", "taxpilot", "taxpilot");
		Assert.True(api.IstLogin);

		var projekt = Assert.Single(await api.GetAlleProjekteAsync(), p => p.Name == "TaxPilot Fehler");
		Assert.Equal(new[] { "Backlog", "Neu", "Erledigt" }, projekt.Spalten.Select(s => s.Titel));
		Assert.Equal(2, (await api.GetAlleUser()).Count);
		Assert.Equal(12, Assert.Single((await api.GetProjektListeFuerUser(2))!).Id);

		int karte = await api.SetKarte(new Anfrage
		{
			id = 10, method = "createTask",
			parameter = new { title = "Importfehler 1001", description = "Datei leer", project_id = projekt.Id, color_id = "red", column_id = projekt.Spalten[1].Id },
		});

		Assert.True(karte > 0);
		var aufgabe = Assert.Single((await _dienste.Kanboard("getAllTasks", new JsonObject { ["project_id"] = 12, ["status_id"] = 1 }))!.AsArray());
		Assert.Equal(("Importfehler 1001", "48", "red"), ((string?)aufgabe!["title"], (string?)aufgabe["column_id"], (string?)aufgabe["color_id"]));
	}

	[Fact]
	public async Task Kanboard_meldet_falsche_Anmeldung_und_abgelehnte_Karte()
	{
		Assert.False(new KanboardApi(_dienste.Http + "kanboard", "taxpilot", "falsch").IstLogin);

		// Kanboard antwortet mit false, wenn die Spalte nicht zum Projekt gehört
		var api = new KanboardApi(_dienste.Http + "kanboard", "taxpilot", "taxpilot");
		Assert.Equal(0, await api.SetKarte(new Anfrage { id = 11, method = "createTask", parameter = new { title = "x", project_id = 14, column_id = 48 } }));
	}

	[Fact]
	public async Task NextCloud_liest_die_Mitglieder_einer_Gruppe()
	{
		var konfiguration = new WebClientKonfiguration { ServerUrl = new Uri(_dienste.Http + "nextcloud/"), User = "admin", Passwort = "nextcloud" };

		Assert.Equal(new[] { "anna.berg", "max.koch" }, await new NextCloud(konfiguration).GetUserFromGroupAsync("Buchhaltung"));
		Assert.Empty((await new NextCloud(konfiguration).GetUserFromGroupAsync("Leer"))!);
		Assert.Null(await new NextCloud(konfiguration).GetUserFromGroupAsync("Unbekannt"));
		konfiguration.Passwort = "falsch";
		Assert.Null(await new NextCloud(konfiguration).GetUserFromGroupAsync("Buchhaltung"));
	}

	[Fact]
	public void ChatGPT_beantwortet_eine_Frage_und_gibt_bei_falschem_Schluessel_null()
	{
		const string frage = "Wie hoch ist der Regelsteuersatz der Umsatzsteuer in Deutschland?";
		var endpunkt = new Uri(_dienste.Http + "openai/v1");

		Assert.Equal("Der Regelsteuersatz beträgt 19 Prozent (§ 12 Abs. 1 UStG).", new ChatGPTApi("sk-test-taxpilot") { Endpoint = endpunkt }.Ask(frage));
		Assert.Null(new ChatGPTApi("sk-falsch") { Endpoint = endpunkt }.Ask(frage));
		Assert.Null(new ChatGPTApi("sk-test-taxpilot") { Endpoint = endpunkt }.Ask(""));
	}

	[Fact]
	public async Task Ezb_Kurse_eines_Tages_relativ_zur_gefragten_Waehrung()
	{
		var anbieter = new WechselkursLogik.Wechselkursanbieter { KursdateiUrl = _dienste.Http + "ezb/stats/eurofxref/eurofxref-hist.xml" };

		// unter de-DE: der Kurs "1.0945" der Datei ist 1,0945 (nicht 10945)
		var usd = await anbieter.GetAlleWaehrungsKurse("USD", new DateTime(2024, 1, 15));
		Assert.Equal(new[] { ("EUR", 0.9137m), ("USD", 1m), ("JPY", 145.6921m), ("GBP", 0.7857m), ("CHF", 0.8564m), ("PLN", 3.9973m) }, usd.Select(k => (k.WaehrungsCode, k.Wert)));
		Assert.All(usd.Skip(1), k => Assert.Equal(new DateTime(2024, 1, 15), k.LetzteAenderung));

		var eur = await anbieter.GetAlleWaehrungsKurse("EUR", new DateTime(2024, 1, 12));
		Assert.Equal(159.06m, Assert.Single(eur, k => k.WaehrungsCode == "JPY").Wert);
		Assert.Equal(6, eur.Count);

		// Wochenende: die Datei hat keinen Kurs, es bleibt nur der Euro
		Assert.Equal("EUR", Assert.Single(await anbieter.GetAlleWaehrungsKurse("USD", new DateTime(2024, 1, 13))).WaehrungsCode);

		// der aktuelle Kurs ist der des jüngsten Tages der Datei
		var aktuell = await anbieter.GetAktuellerWaehrungsKurs("CHF", new DateTime(2024, 1, 20));
		Assert.Equal(1m, Assert.Single(aktuell, k => k.WaehrungsCode == "CHF").Wert);
		Assert.Equal((new DateTime(2024, 1, 16), 1.1609m), Assert.Single(aktuell, k => k.WaehrungsCode == "USD") is var u ? (u.LetzteAenderung, u.Wert) : default);
	}

	[Fact]
	public async Task Mails_gehen_ueber_Graph_an_den_Empfaenger()
	{
		string anhang = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Bericht.txt");
		File.WriteAllText(anhang, "Import fertig");

		Assert.True(Mails.SendMail(new Mail { Empfaenger = "chef@mandant.example", Ueberschrift = "Import", Text = "Siehe Anhang", FehlerArt = FehlerArten.Warnung, Anhaenge = { anhang } }));
		Assert.True(Mails.SendExternMail("kunde@mandant.example", "Ihre Rechnung", "Anbei die Rechnung"));
		Assert.True(new Mails("kanzlei-tenant", "taxpilot-app", "geheim-1", "buchhaltung@kanzlei.example").SendeMail(new MailEmpfaenger { Empfaenger = "chef@mandant.example", Ueberschrift = "Direkt", Text = "x" }));

		var post = await _dienste.Postfach("chef@mandant.example");
		Assert.Equal(new[] { ("Import", "taxpilot@kanzlei.example", "high"), ("Direkt", "buchhaltung@kanzlei.example", "low") },
			post.Select(m => ((string?)m!["subject"], (string?)m["from"]!["emailAddress"]!["address"], (string?)m["importance"])));
		var datei = Assert.Single(post[0]!["attachments"]!.AsArray())!;
		Assert.Equal(("Bericht.txt", "Import fertig"), ((string?)datei["name"], Encoding.UTF8.GetString(Convert.FromBase64String((string)datei["contentBytes"]!))));

		var extern_ = Assert.Single(await _dienste.Postfach("kunde@mandant.example"))!;
		Assert.Equal("noreply@kanzlei-extern.example", (string?)extern_["from"]!["emailAddress"]!["address"]);
		Assert.Contains("Bitte antworten Sie nicht auf diese Mail", (string?)extern_["body"]!["content"]);
	}

	[Fact]
	public void Mails_melden_Fehler_als_false()
	{
		Assert.False(Mails.SendAdminMail(new Mail { Empfaenger = "", Text = "ohne Empfänger" }));
		// Graph kennt das Postfach des Absenders nicht
		Assert.False(Mails.SendMail(new Mail { Empfaenger = "chef@mandant.example", SenderAndererAccount = new MailAccount { mailAdresse = "fremd@kanzlei.example" } }));
		// die Anmeldung scheitert am falschen Geheimnis
		Assert.False(new Mails("kanzlei-tenant", "taxpilot-app", "falsch").SendeMail(new MailEmpfaenger { Empfaenger = "chef@mandant.example" }));
	}

	[Fact]
	public async Task RemoteLoginServer_legt_Konto_und_SSH_Schluessel_an()
	{
		var server = new RemoteLoginServer(new RemoteServer { BasisUrlUserApi = _dienste.Http + "remotelogin/userapi" });

		Assert.StartsWith("-----BEGIN RSA PRIVATE KEY-----", await server.CreateAccount("neu.konto", "pw", "STICK-0002"));
		// ein bestehendes Konto (Status 19) bekommt einen neuen Schlüssel
		Assert.StartsWith("-----BEGIN RSA PRIVATE KEY-----", await server.CreateAccount("neu.konto", "pw", "STICK-0002"));
		Assert.Null(await server.CreateAccount("anderes.konto", "pw", "STICK-9999"));
		Assert.Null(await server.CreateSshKey("bestand", "falsch", "STICK-0001", 4096));
	}

	[Fact]
	public async Task RemoteLoginServer_nicht_erreichbar_meldet_Netzwerkfehler_per_Mail()
	{
		var fehler = Assert.Throws<NetzwerkException>(() => new RemoteLoginServer(new RemoteServer { BasisUrlUserApi = _dienste.Http + "remotelogin/fehlt" }));

		Assert.Contains("remotelogin/fehlt", fehler.Message);
		var mail = (await _dienste.Postfach("entwickler@firma.example")).Last()!;
		Assert.Contains("remotelogin/fehlt in Ralvitix.LogikCS.RemoteLoginServerApi nicht erreichbar", (string?)mail["body"]!["content"]);
		Assert.Contains("Fehlerart: Netzwerk", (string?)mail["body"]!["content"]);
	}

	private OneClickConfig OneClick(string benutzer, string org) => new()
	{
		PortalUrl = _dienste.Http + "oneclick/portal", PortalUsername = benutzer, PortalPassword = "oneclick", BearerOrgId = Guid.Parse(org),
		SdnProjectId = "4711", SdnOrgId = "815", ApiUrl = _dienste.Http + "oneclick/", SdnUrl = _dienste.Http + "sdn/rest/", BrowserPfad = ChromiumFactAttribute.Pfad,
	};

	[ChromiumFact]
	public async Task OneClick_liest_die_Aufgaben_eines_Mitarbeiters()
	{
		OneClickTasksAggregator.ClearCaches();
		var konfiguration = OneClick("kanzlei.admin", "3f2a0c1e-8b4d-4e1a-9c2b-1a2b3c4d5e6f");
		using var sitzung = new OneClickPortalSession(konfiguration);

		var aufgaben = await new OneClickTasksAggregator(konfiguration, sitzung).GetUserTasksAsync("Anna.Berg@kanzlei.example");

		Assert.Equal(new[] { "oneclick-wf-wf-1", "oneclick-sa-sa-1", "oneclick-doc-doc-7", "oneclick-conv-conv-3", "oneclick-receipt-rc-1" }, aufgaben.Select(a => (string)a["id"]));
		Assert.Equal(("Jahresabschluss 2023", "2024-06-30T00:00:00.0000000Z"), ((string)aufgaben[1]["title"], (string)aufgaben[1]["dueDate"]));
		Assert.Equal(_dienste.Http + "#/conversations/conv-3", aufgaben[3]["sourceUrl"]);

		// zweite Organisation: ohne Mitgliederliste (404) über die SDN-Mitarbeiter, ohne Ablage (404) ohne Fehler
		var zweite = OneClick("kanzlei.admin", "9b8c7d6e-5f4a-4b3c-8d2e-0f1e2d3c4b5a");
		var diagnose = await new OneClickTasksAggregator(zweite, sitzung).GetUserTasksDiagnosticsAsync("eva.wolf@kanzlei.example");
		var quellen = (Dictionary<string, object>)diagnose["perSourceStats"];
		Assert.True((bool)((Dictionary<string, object>)diagnose["memberMatch"])["matched"]);
		Assert.Equal(new object[] { 0, 1, 0, 1, 0 }, new[] { "workflows", "serviceAgreements", "documents", "conversations", "receipts" }
			.Select(q => ((Dictionary<string, object>)quellen[q])["count"]));
		Assert.DoesNotContain(quellen.Values, q => ((Dictionary<string, object>)q).ContainsKey("error"));

		// fremde Organisation: die Api verweigert (403); die Quelle meldet den Status, die Aufgabenliste bleibt ohne sie bestehen
		var fremde = OneClick("kanzlei.admin", "00000000-0000-4000-8000-000000000099");
		var verweigert = (Dictionary<string, object>)(await new OneClickTasksAggregator(fremde, sitzung).GetUserTasksDiagnosticsAsync("eva.wolf@kanzlei.example"))["perSourceStats"];
		Assert.Equal("http_403", ((Dictionary<string, object>)verweigert["workflows"])["error"]);
		Assert.Equal("oneclick-sa-sa-1", (string)Assert.Single(await new OneClickTasksAggregator(fremde, sitzung).GetUserTasksAsync("eva.wolf@kanzlei.example"))["id"]);
	}

	[ChromiumFact]
	public async Task OneClick_gesperrtes_Konto_wird_erkannt_und_nicht_erneut_versucht()
	{
		using var sitzung = new OneClickPortalSession(OneClick("gesperrt", "3f2a0c1e-8b4d-4e1a-9c2b-1a2b3c4d5e6f"));

		var fehler = await Assert.ThrowsAsync<OneClickPortalLoginException>(() => sitzung.GetCurrentBearerAsync(CancellationToken.None));
		Assert.Matches(@"Rate-Lockout nach Submit erkannt — bitte \d+ s warten", fehler.Message);
		Assert.True(File.Exists(fehler.ScreenshotPath));

		var erneut = await Assert.ThrowsAsync<OneClickPortalLoginException>(() => sitzung.GetCurrentBearerAsync(CancellationToken.None));
		Assert.StartsWith("OneClick-Portal-Login: Self-Backoff aktiv", erneut.Message);
	}
}
