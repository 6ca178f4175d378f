using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using DocuWare.Platform.ServerClient;
using Ralvitix.LogikCS.DokuWare;
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.Docuware;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using TaxPilot_Service.TaxPilotServices;

namespace Ralvitix.Tests;

/// <summary>
/// Die DocuWare-Jobs (DocuWareAPI, DocuWareWorkflows, PdfJsonAnreicherung, VertraegeDocuWareService) gegen den SDK-Stand-in
/// stubs/DocuWare. Jeder Test hat seine eigene Organisation im Datenordner des Stand-ins (DOCUWARE_STUB_DATA).
/// </summary>
public class DocuWareTests
{
	internal const string Nutzer = "steuerberater@ralvitix.de";
	internal static readonly string Pdf = Path.Combine(Wurzel(), "006_TaxPilotServices", "Beispiel", "RE-2025-001.pdf");
	private readonly string _organisation = "org-" + Guid.NewGuid().ToString("N");
	private readonly DocuWareAPI _api;

	/// <summary>Datenordner des Stand-ins mit seinem Beispiel-Seed; die erste Workflow-Aufgabe verweist auf Dokument 1.</summary>
	[ModuleInitializer]
	internal static void StandIn()
	{
		string ordner = Directory.CreateTempSubdirectory("ralvitix-docuware-").FullName;
		JsonNode seed = JsonNode.Parse(File.ReadAllText(Path.Combine(Wurzel(), "stubs", "DocuWare", "docuware-daten", "docuware.json")))!;
		seed["Workflows"]![0]!["Tasks"]![0]!["DocId"] = 1;
		File.WriteAllText(Path.Combine(ordner, "docuware.json"), seed.ToJsonString());
		Environment.SetEnvironmentVariable("DOCUWARE_STUB_DATA", ordner);
	}

	public DocuWareTests() => _api = new DocuWareAPI(new Uri("http://dw.ralvitix.test/DocuWare/Platform"), Nutzer, "geheim", "ADDISON", _organisation);

	private Document Ablegen(string titel, params (string Name, string Wert)[] felder) =>
		_api.SendeDatei(titel, felder.Select(f => new DocuWareIndexFeld { Name = f.Name, Wert = f.Wert }).ToList(), Pdf);

	private static object? Feld(Document dokument, string name) => dokument.Fields.Single(f => f.FieldName == name).Item;

	private static List<DocuWareIndexFeld> Bedingung(string name, string wert) => [new DocuWareIndexFeld { Name = name, Wert = wert }];

	[Fact]
	public void Verbindung_listet_Cabinets_Dialoge_Felder_und_Schema()
	{
		Ablegen("Beleg", ("BEREICH", "Steuer"));
		Ablegen("Beleg", ("BEREICH", "Fibu"));

		Assert.Equal(new[] { "ADDISON", "Vertraege" }, _api.GetAlleFileCabinets().Select(c => c.Name));
		Assert.Equal(new[] { "Suche", "Vertragssuche" }, _api.GetArchive("ADDISON").Select(d => d.DisplayName));
		Assert.Null(_api.GetArchive("Briefkorb"));
		List<string> felder = _api.GetAlleFeldNamenFromCabinet("Vertraege");
		Assert.Equal(15, felder.Count);
		Assert.Contains("VERTRAGSPARTNER", felder);

		DocuWareCabinetSchema schema = _api.GetCabinetSchema("ADDISON", ["BEREICH"]);
		Assert.Equal("Decimal", schema.Felder.Single(f => f.Name == "BETRAG").Typ);
		Assert.Equal(new[] { "Fibu", "Steuer" }, schema.Werte["BEREICH"]);
		Assert.Throws<DokuWareException>(() => _api.GetCabinetSchema("Gibtsnicht"));
	}

	[Fact]
	public void Upload_mit_Indexfeldern_findet_die_naechste_Suche()
	{
		Document neu = Ablegen("Rechnung Müller", ("MANDANTENNUMMER", "10001"), ("BETRAG", "119,00"), ("BELEGDATUM", "03.11.2025"));

		Document gefunden = Assert.Single(_api.GetDokumente("ADDISON", "Suche", Bedingung("MANDANTENNUMMER", "10001")));
		Assert.Equal(neu.Id, gefunden.Id);
		Assert.Equal(119.00m, Feld(gefunden, "BETRAG"));
		Assert.Equal(new DateTime(2025, 11, 3), Feld(gefunden, "BELEGDATUM"));
		string cabinetId = _api.GetFileCabinetId("ADDISON");
		Assert.Equal("Rechnung Müller", _api.GetDocument(neu.Id, cabinetId).Title);
		Assert.Equal(neu.Id, Assert.Single(_api.ListAllDocuments(cabinetId)).Id);

		// Feld, das das Cabinet nicht kennt, oder fehlende Datei: nichts abgelegt
		Assert.False(_api.TrySendeDatei("x", Bedingung("GIBTSNICHT", "1"), Pdf));
		Assert.Throws<DokuWareException>(() => _api.SendeDatei("x", Bedingung("JAHR", "2025"), Pdf + ".fehlt"));
		Assert.Null(_api.SendeDatei("x", [], Pdf));
		Assert.Single(_api.ListAllDocuments(cabinetId));
	}

	[Fact]
	public void Suche_verknuepft_Bedingungen_mit_Und_Oder_Platzhaltern_und_SQL()
	{
		Ablegen("a", ("MANDANTENNUMMER", "10001"), ("JAHR", "2025"), ("BEZEICHNUNG_BETREFF", "Rechnung Müller"));
		Ablegen("b", ("MANDANTENNUMMER", "10001"), ("JAHR", "2026"), ("BEZEICHNUNG_BETREFF", "Rechnung Schmidt"));
		Ablegen("c", ("MANDANTENNUMMER", "10002"), ("JAHR", "2025"), ("BEZEICHNUNG_BETREFF", "Kontoauszug"));
		List<DocuWareIndexFeld> beide = [.. Bedingung("MANDANTENNUMMER", "10001"), .. Bedingung("JAHR", "2025")];

		Assert.Equal(new[] { "a" }, _api.GetDokumente("ADDISON", "Suche", beide).Select(d => d.Title));
		Assert.Equal(new[] { "a", "b", "c" }, _api.GetDokumente("ADDISON", "Suche", beide, DialogExpressionOperation.Or).Select(d => d.Title));
		Assert.Equal(new[] { "a", "b" }, _api.GetDokumente("ADDISON", "Suche", Bedingung("BEZEICHNUNG_BETREFF", "rechnung*")).Select(d => d.Title));
		Assert.Equal(new[] { "b", "c" }, _api.GetDokumente("ADDISON", "Suche", "JAHR = '2026' OR MANDANTENNUMMER = '10002'").Select(d => d.Title));
		Assert.Equal(new[] { "a" }, _api.GetDokumente("ADDISON", "Suche", "BEZEICHNUNG_BETREFF LIKE '%Müller' and JAHR = '2025'").Select(d => d.Title));
		Assert.Null(_api.GetDokumente("ADDISON", "Gibtsnicht", beide));
		Assert.Null(_api.GetDokumente("Gibtsnicht", "Suche", beide));
	}

	[Fact]
	public void Indexfelder_aendern_wirkt_auf_die_naechste_Suche()
	{
		Document dokument = Ablegen("Beleg", ("BEARBEITUNGSSTATUS", "Kontiert"), ("JAHR", "2025"));

		Assert.True(_api.UpdateDokumentIndexListe(dokument, Bedingung("BEARBEITUNGSSTATUS", "erledigt")));

		Document gefunden = Assert.Single(_api.GetDokumente("ADDISON", "Suche", Bedingung("BEARBEITUNGSSTATUS", "erledigt")));
		Assert.Equal("2025", Feld(gefunden, "JAHR"));
		Assert.Empty(_api.GetDokumente("ADDISON", "Suche", Bedingung("BEARBEITUNGSSTATUS", "Kontiert")));
		Assert.Throws<DokuWareException>(() => _api.UpdateDokumentIndexListe(dokument, []));
	}

	[Fact]
	public async Task Download_als_PDF_mit_eingebettetem_IndexJson_und_als_Zip()
	{
		Document dokument = Ablegen("Beleg", ("MANDANTENNUMMER", "10001"), ("BETRAG", "59,50"));
		byte[] original = File.ReadAllBytes(Pdf);

		FileDownloadResult pdf = await _api.GetDocumentFileAsync(dokument);
		Assert.Equal(("RE-2025-001.pdf", "application/pdf"), (pdf.FileName, pdf.ContentType));
		DocuWareIndexJson index = PdfJsonAnreicherung.LeseIndexJsonAusPdf(pdf.Stream)!;
		Assert.Equal(dokument.Id, index.DWDOCID);
		Assert.Equal("ADDISON", index.Quelle);
		Assert.Equal("10001", index.Indexwerte["MANDANTENNUMMER"]);
		Assert.Equal("59,50", index.Indexwerte["BETRAG"]);
		Assert.Equal(string.Empty, index.Indexwerte["KOST"]);
		Assert.True(index.SchemaFeldanzahl >= 29);

		FileDownloadResult ohne = await _api.GetDocumentFileAsync(dokument, mitIndexJson: false);
		using (var kopie = new MemoryStream()) { ohne.Stream.CopyTo(kopie); Assert.Equal(original, kopie.ToArray()); }

		FileDownloadResult zip = await _api.GetZipDocumentFileAsync(dokument);
		using var archiv = new ZipArchive(zip.Stream);
		using var inhalt = new MemoryStream();
		archiv.Entries.Single(e => e.Name == "RE-2025-001.pdf").Open().CopyTo(inhalt);
		Assert.Equal(original, inhalt.ToArray());
	}

	[Fact]
	public async Task Workflows_und_die_Aufgaben_eines_Benutzers()
	{
		Document beleg = Ablegen("Beleg", ("JAHR", "2026"));
		var workflows = new DocuWareWorkflows(new WebClientKonfiguration
		{
			ServerUrl = new Uri("http://dw.ralvitix.test/DocuWare/Platform"), User = Nutzer, Passwort = "geheim", AnwendungsName = _organisation, DocuWareSpeichername = "ADDISON"
		});
		DocuWareWorkflows.ClearUserTasksCache();

		Workflow belegfreigabe = Assert.Single(workflows.GetWorkFlows());
		Assert.Equal("Belegfreigabe", belegfreigabe.Name);
		WorkflowTasks aufgaben = workflows.GetTasks(belegfreigabe);
		Assert.Equal(2, aufgaben.Count);
		Assert.Equal(beleg.Id, workflows.GetWorkflowTaskDocId(belegfreigabe.Id, aufgaben.Task[0].InstanceId, aufgaben.Task[0].Id));
		Assert.Null(workflows.GetWorkflowTaskDocId(belegfreigabe.Id, aufgaben.Task[1].InstanceId, aufgaben.Task[1].Id));

		List<Dictionary<string, object>> meine = await workflows.GetUserTasksAsync("Steuerberater@Ralvitix.de");
		Assert.Equal(2, meine.Count);
		Assert.Equal(new[] { "Eingangsrechnung Büromaterial März", "Lieferantenrechnung Wartungsvertrag Q1" }, meine.Select(t => t["title"]));
		Assert.Empty(await workflows.GetUserTasksAsync("assistenz@ralvitix.de"));
	}

	[Fact]
	public async Task Vertraege_ablegen_suchen_herunterladen_und_loeschen()
	{
		var vertraege = new VertraegeDocuWareService("10008", "Ralvitix GmbH");
		var antrag = new VertragAblegenRequest
		{
			KanzleiName = "Kanzlei Muster", DokumentId = "crm-taxpilot:42", Dateiname = "mandatsvertrag.pdf", DocType = "Mandatsvertrag",
			Dokumentdatum = new DateTimeOffset(2026, 3, 1, 10, 0, 0, TimeSpan.FromHours(1))
		};

		VertragAblegenResult abgelegt = vertraege.Ablegen(_api, antrag, Pdf, "Vertragssuche");
		Assert.False(abgelegt.AlreadyExisted);
		VertragAblegenResult nochmal = vertraege.Ablegen(_api, antrag, Pdf, "Vertragssuche");
		Assert.Equal((abgelegt.DocumentId, true), (nochmal.DocumentId, nochmal.AlreadyExisted));

		VertragDto vertrag = Assert.Single(vertraege.Suche(_api, "Vertragssuche", "kanzlei muster", "mandat", 0, out bool abgeschnitten));
		Assert.False(abgeschnitten);
		Assert.Equal(("Vertrag – Kanzlei Muster – Mandatsvertrag", "mandatsvertrag.pdf", "2026-03-01", "Ralvitix GmbH", "crm-taxpilot:42"),
			(vertrag.Betreff, vertrag.Dateiname, vertrag.Datum, vertrag.MandantName, vertrag.DokumentId));
		Assert.Empty(vertraege.Suche(_api, "Vertragssuche", "Kanzlei Anders", null, 0, out _));

		int id = int.Parse(abgelegt.DocumentId);
		var (datei, _) = await vertraege.DownloadAsync(_api, id, d => vertraege.GehoertZuKanzlei(d, "Kanzlei Muster"));
		Assert.NotNull(PdfJsonAnreicherung.LeseIndexJsonAusPdf(datei.Stream));
		Assert.Null((await vertraege.DownloadAsync(_api, id, d => vertraege.GehoertZuKanzlei(d, "Kanzlei Anders"))).File);

		string cabinetId = _api.GetFileCabinetId("ADDISON");
		VertragLoeschErgebnis falsch = vertraege.Loesche(_api, cabinetId, id, "Vertrag – Kanzlei Muster");
		Assert.Equal((VertragLoeschStatus.BetreffAbweichung, "crm-taxpilot:42"), (falsch.Status, falsch.DokumentId));
		Assert.Equal(VertragLoeschStatus.Geloescht, vertraege.Loesche(_api, cabinetId, id, vertrag.Betreff).Status);
		Assert.Equal(VertragLoeschStatus.NichtGefunden, vertraege.Loesche(_api, cabinetId, id, vertrag.Betreff).Status);
		Assert.Null((await vertraege.DownloadAsync(_api, id)).File);
	}

	[Fact]
	public void Vertrag_loeschen_verweigert_Fremdes_und_Nicht_Vertraege()
	{
		var vertraege = new VertraegeDocuWareService("10008", "Ralvitix GmbH");
		string cabinetId = _api.GetFileCabinetId("ADDISON");
		string Grund(params (string, string)[] felder)
		{
			Document d = Ablegen("Beleg", felder);
			VertragLoeschErgebnis ergebnis = vertraege.Loesche(_api, cabinetId, d.Id, "Vertrag");
			Assert.Equal(VertragLoeschStatus.Verweigert, ergebnis.Status);
			return ergebnis.Grund;
		}

		Assert.Equal("fremde_mandantennummer", Grund(("MANDANTENNUMMER", "10001"), ("BEREICH", "KANZLEI"), ("BEZEICHNUNG_BETREFF", "Vertrag")));
		Assert.Equal("fremder_bereich", Grund(("MANDANTENNUMMER", "10008"), ("BEREICH", "Buchhaltung"), ("BEZEICHNUNG_BETREFF", "Vertrag")));
		Assert.Equal("kein_vertrag", Grund(("MANDANTENNUMMER", "10008"), ("BEREICH", "kanzlei"), ("BEZEICHNUNG_BETREFF", "Protokoll"), ("DOKUMENTID", "crm-x:1")));
		// Vertrag nur am Präfix der Dokument-Id erkannt: löschbar
		Document nachId = Ablegen("Vertrag", ("MANDANTENNUMMER", "10008"), ("BEREICH", "KANZLEI"), ("BEZEICHNUNG_BETREFF", "Protokoll"), ("DOKUMENTID", "CRM-TAXPILOT:7"));
		Assert.Equal(VertragLoeschStatus.Geloescht, vertraege.Loesche(_api, cabinetId, nachId.Id, "Protokoll").Status);
		Assert.Equal(3, _api.ListAllDocuments(cabinetId).Count);
	}

	[Fact]
	public void Vertrag_Indexfelder_Betreff_mit_Kanzlei_und_Pruefungen()
	{
		var vertraege = new VertraegeDocuWareService(" ", null);
		var antrag = new VertragAblegenRequest { KanzleiName = " Kanzlei Muster ", DokumentId = "crm-taxpilot:1", Dateiname = "v.pdf", Betreff = "Steuerberatungsvertrag", Dokumentdatum = new DateTimeOffset(2025, 12, 31, 0, 0, 0, TimeSpan.Zero) };

		Dictionary<string, string> felder = vertraege.BuildIndexFelder(antrag).ToDictionary(f => f.Name, f => f.Wert);
		Assert.Equal(("10008", "Steuerberatungsvertrag – Kanzlei Muster", "KANZLEI", "2025-12-31", "2025", "erledigt"),
			(felder["MANDANTENNUMMER"], felder["BEZEICHNUNG_BETREFF"], felder["BEREICH"], felder["DOKUMENTDATUM"], felder["JAHR"], felder["BEARBEITUNGSSTATUS"]));

		antrag.Betreff = "Vertrag – Kanzlei Muster – Ergänzung";
		Assert.Equal(antrag.Betreff, vertraege.BuildIndexFelder(antrag).Single(f => f.Name == "BEZEICHNUNG_BETREFF").Wert);
		antrag.Betreff = new string('x', 300);
		string lang = vertraege.BuildIndexFelder(antrag).Single(f => f.Name == "BEZEICHNUNG_BETREFF").Wert;
		Assert.Equal(250, lang.Length);
		Assert.EndsWith(" – Kanzlei Muster", lang);

		Assert.Throws<ArgumentException>(() => vertraege.BuildIndexFelder(new VertragAblegenRequest { KanzleiName = "Kanzlei*", DokumentId = "1", Dateiname = "v.pdf" }));
		Assert.Throws<ArgumentException>(() => vertraege.BuildIndexFelder(new VertragAblegenRequest { KanzleiName = "A | B", DokumentId = "1", Dateiname = "v.pdf" }));
		Assert.Throws<ArgumentException>(() => vertraege.BuildIndexFelder(new VertragAblegenRequest { KanzleiName = "A", DokumentId = "crm-taxpilot:%", Dateiname = "v.pdf" }));
		Assert.Throws<ArgumentException>(() => vertraege.BuildIndexFelder(new VertragAblegenRequest { KanzleiName = "A", DokumentId = "1" }));
	}

	[Fact]
	public void Belege_eines_DATEV_Containers_Indexfelder_Verweise_und_Sonderfaelle()
	{
		string ordner = Directory.CreateTempSubdirectory("ralvitix-dw-import-").FullName;
		var stapel = new FileInfo(Path.Combine(ordner, "EXTF_Buchungsstapel_10001.csv"));
		File.WriteAllText(stapel.FullName, "");
		foreach (string name in new[] { "a.pdf", "b.pdf" }) File.Copy(Pdf, Path.Combine(ordner, name));
		var satz = new AddisonBuchungssatz { BelegName = "a.pdf", BelegDatum = "15.01.2025", Betrag = -23.80m, SollKonto = "1200", HabenKonto = "4930", Beleg1 = "ER-77", Buchungstext = "Bürobedarf", UmsatzSteuerId = "DE123456789" };
		var daten = new Container
		{
			DateiInfo = stapel, Kundenname = "BAECKEREI", DatevHeader = new() { Mandantennummer = "10001" },
			AddisonBuchungssaetze = [satz, new AddisonBuchungssatz { BelegName = "a.pdf", BelegDatum = "16.01.2025" }, new AddisonBuchungssatz { BelegName = "../c.pdf" }, new AddisonBuchungssatz { BelegName = "b.pdf", BelegDatum = "17.01.2025" }]
		};
		// b.pdf kommt schon aus DocuWare: eingebettetes Index-JSON mit DWDOCID 77
		using (var mitIndex = PdfJsonAnreicherung.EmbedJsonInPdf(File.OpenRead(Pdf), new DocuWareIndexJson { DWDOCID = 77 }.ToJsonBytes()))
			File.WriteAllBytes(Path.Combine(ordner, "b.pdf"), mitIndex.ToArray());

		Assert.True(_api.ErzeugeBelege(ref daten));

		Document beleg = Assert.Single(_api.ListAllDocuments(_api.GetFileCabinetId("ADDISON")));
		Assert.Equal(new[] { "exec://:ADD:" + beleg.Id, "exec://:ADD:" + beleg.Id, "", "exec://:ADD:77" }, daten.AddisonBuchungssaetze.Select(s => s.BelegName));
		Assert.Equal(2, daten.ImportCounterBelege);
		Assert.Empty(Directory.GetFiles(ordner, "*.pdf"));
		beleg = _api.GetDocument(beleg.Id, _api.GetFileCabinetId("ADDISON"));
		Assert.Equal(("Kalkül IT Import-Service", "Kontiert", "Fibu", "10001", "BAECKEREI", "a.pdf"),
			(Feld(beleg, "BEZEICHNUNG_BETREFF"), Feld(beleg, "BEARBEITUNGSSTATUS"), Feld(beleg, "BEREICH"), Feld(beleg, "MANDANTENNUMMER"), Feld(beleg, "MANDANTENNAME"), Feld(beleg, "DATEINAME")));
		Assert.Equal((new DateTime(2025, 1, 15), "2025", -23.80m, "1200", "4930", "ER-77", "Bürobedarf", "DE123456789", "Nein"),
			(Feld(beleg, "BELEGDATUM"), Feld(beleg, "JAHR"), Feld(beleg, "BETRAG"), Feld(beleg, "KONTO"), Feld(beleg, "GEGENKONTO"), Feld(beleg, "WEITERE_NOTIZ"), Feld(beleg, "NOTIZ"), Feld(beleg, "USTID"), Feld(beleg, "HANDAKTE")));

		daten.DateiInfo = new FileInfo(Path.Combine(ordner, "fehlt.csv"));
		Assert.False(_api.ErzeugeBelege(ref daten));
	}

	internal static string Wurzel()
	{
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "Ralvitix.sln"))) dir = dir.Parent!;
		return dir.FullName;
	}
}

[Collection("TaxPilot")]
public class DocuWareImportTests
{
	[Fact]
	public void Import_mit_DocuWare_legt_die_Belege_mit_Indexfeldern_im_Cabinet_ab()
	{
		// die Adresse des DocuWare-Servers muss antworten (CheckUrl): ein lokaler Listener auf diesem Rechner
		var port = new TcpListener(IPAddress.Loopback, 0);
		port.Start();
		string url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/DocuWare/Platform/";
		port.Stop();
		using var server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		_ = Task.Run(async () => { while (server.IsListening) { try { (await server.GetContextAsync()).Response.Close(); } catch (Exception) { return; } } });
		string organisation = "org-" + Guid.NewGuid().ToString("N");
		using var umgebung = new Umgebung(seed =>
		{
			seed["Firmen"]![0]!["DokumentenSoftwareId"] = 2;
			seed["Firmen"]![0]!["DokumentSoftware"] = new JsonObject
			{
				["Id"] = 2, ["Name"] = "DocuWare", ["DokumentenSoftwareVerbindung"] = url, ["DokumentenSoftwareLogin"] = DocuWareTests.Nutzer,
				["DokumentenSoftwarePasswort"] = "geheim", ["DokumentenSoftwareArchivName"] = "ADDISON", ["DokumentenSoftwareOrganisationsName"] = organisation
			};
		});
		foreach (string name in new[] { "EXTF_Buchungsstapel_10001.csv", "EXTF_Buchungsstapel_10001.xml", "RE-2025-001.pdf" })
			umgebung.Beispiel(name);

		Assert.Equal(3, new TaxPilotImporte(umgebung.LoginDaten).Import());

		var api = new DocuWareAPI(new Uri(url), DocuWareTests.Nutzer, "geheim", "ADDISON", organisation);
		Document beleg = Assert.Single(api.GetDokumente("ADDISON", "Suche", [new DocuWareIndexFeld { Name = "MANDANTENNUMMER", Wert = "10001" }]));
		beleg = api.GetDocument(beleg.Id, api.GetFileCabinetId("ADDISON"));
		string Feld(string name) => Convert.ToString(beleg.Fields.Single(f => f.FieldName == name).Item)!;
		Assert.Equal(("MUSTERBAU", "RE-2025-001", "119,00", "Rechnung Müller", "15.01.2025 00:00:00"),
			(Feld("MANDANTENNAME"), Feld("WEITERE_NOTIZ"), Feld("BETRAG"), Feld("NOTIZ"), Feld("BELEGDATUM")));
		JsonNode buchung = umgebung.AddisonImporte().First(i => (string?)i!["Art"] == "BUCHUNG")!;
		Assert.Equal("exec://:ADD:" + beleg.Id, (string?)buchung["Felder"]!["BELEGLINK"]);
		Assert.Empty(Directory.GetFiles(umgebung.ImportOrdner, "*.pdf"));
		Assert.Equal(1, (int)umgebung.ApiZustand()["Zaehler"]!.AsArray().Single()!["AnzahlBelege"]!);
	}
}

/// <summary>Belege zu ADDISON-Buchungssätzen: Verbindung und Sachbearbeiter kommen aus der Datenbank (GlobalConfig), daher nur auf x64.</summary>
[Collection("TaxPilot")]
public sealed class DocuWareDatenbankTests : FrischeDatenbank
{

	[DatenbankFact]
	public void Belege_zu_ADDISON_Buchungen_mit_der_Verbindung_aus_der_Konfiguration()
	{
		var config = new LogikCS.DataBaseLogik.Config();
		foreach (var (name, wert) in new[] { ("DocuWare_ApiUrl", "http://dw.ralvitix.test/DocuWare/Platform"), ("DocuWare_User", DocuWareTests.Nutzer),
			("DocuWare_Passwort", "geheim"), ("DocuWare_Organisation", "org-" + Guid.NewGuid().ToString("N")), ("AddisonUser", "tn_import") })
			config.UpdateConfigParameter(name, wert);
		string belege = Path.Combine(_ordner, "belege");
		Directory.CreateDirectory(belege);
		File.Copy(DocuWareTests.Pdf, Path.Combine(belege, "re.pdf"));
		var saetze = new List<AddisonBuchungssatz>
		{
			new() { DocVerweis = "re.pdf", Datum = "15.01.2025", Betrag = 119m, Soll = "10000", Haben = "8400", Buchungstext = "Rechnung Müller" },
			new() { DocVerweis = "fehlt.pdf" }, new() { DocVerweis = "https://beleg.example/1" }
		};
		var api = new DocuWareAPI();

		Assert.True(api.ErzeugeBelege("10001", ref saetze, belege, null, DokuwareBereiche.Steuer));

		string cabinetId = api.GetFileCabinetId("ADDISON");
		Document beleg = api.GetDocument(Assert.Single(api.ListAllDocuments(cabinetId)).Id, cabinetId);
		string Feld(string name) => Convert.ToString(beleg.Fields.Single(f => f.FieldName == name).Item)!;
		string kopie = Path.GetFileNameWithoutExtension(Feld("DATEINAME"));
		Assert.Equal(new[] { "exec://:ADD:" + kopie, "", "https://beleg.example/1" }, saetze.Select(s => s.DocVerweis));
		Assert.Equal(("Beleg-Import", "Steuer", "10001", "MUSTERBAU", "TN_IMPORT", kopie, "119"),
			(Feld("BEZEICHNUNG_BETREFF"), Feld("BEREICH"), Feld("MANDANTENNUMMER"), Feld("MANDANTENNAME"), Feld("SACHBEARBEITER"), Feld("DOKUMENTID"), Feld("BETRAG")));
		Assert.True(File.Exists(Path.Combine(belege, "re.pdf")));
	}
}
