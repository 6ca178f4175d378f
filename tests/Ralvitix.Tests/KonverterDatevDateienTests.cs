/*
 * Runs the DATEV-file converters end to end against real folders and the Global-Api database.
 * DatevGlobal unpacks a queued ZIP and writes a cleaned, repacked booking batch, ShopifyErloese
 * links a document listed in WarteschlangeBelege, and the KaConnect services ExtfDatum and
 * ExtfAmaInvoicePaket rewrite files in their working folder. The database tests point the EF
 * DataDirectory at a per-test folder before opening any context and clear it in finally. The
 * helpers Parser, Extf and Konten come from KonverterTests through the static using.
 */
using System.IO.Compression;
using System.Text;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Konverter;
using Ralvitix.LogikCS.Konverter.KaConnect;
using static Ralvitix.Tests.KonverterTests;

namespace Ralvitix.Tests;

/// <summary>
/// DATEV-Dateien herein, bereinigte DATEV-Dateien hinaus: DatevGlobal (ZIP aus der Warteschlange, Datenbank der Global-Api)
/// und die KaConnect-Dienste ExtfDatum und ExtfAmaInvoicePaket (Dateien im Speicherpfad des Dienstes).
/// </summary>
[Collection("TaxPilot")]
public class KonverterDatevDateienTests
{
	/// <summary>
	/// The same user is passed to every KaConnect service, and its first and last name must show up
	/// in the second result file of ExtfDatum.
	/// </summary>
	private static readonly KaConnectUser Benutzer = new() { Id = 3, Vorname = "Eva", Nachname = "Muster" };

	/// <summary>
	/// The KaConnect tests alter this text before writing it into their own temp folder, so they
	/// read the sample as a string instead of copying the file.
	/// </summary>
	private static string Beispiel(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Daten", "Konverter", name));

	/// <summary>
	/// The split ignores quoting, so no sample field may contain a semicolon.
	/// </summary>
	private static string[] Felder(string zeile) => zeile.Split(';').Select(f => f.Trim('"')).ToArray();

	[DatenbankFact]
	public void DatevGlobal_EntpacktBereinigtUndSetztBeraterUndMandant()
	{
		using var u = new Umgebung();
		// This must run before the first context is created, because the database file is resolved
		// from DataDirectory; the finally block resets it to null.
		AppDomain.CurrentDomain.SetData("DataDirectory", Directory.CreateDirectory(Path.Combine(u.Ordner, "db")).FullName);
		try
		{
			var firma = new Firmen { Name = "Kanzlei", FirmenNummer = "1001", BeraternummerDatev = "4711", Status = true };
			using (var db = new ZALLABEX_GLOBAL_API_Entities())
			{
				// Initialize(true) forces the configured initializer to run, so the fresh folder
				// gets its schema even if another test already initialized the context type.
				db.Database.Initialize(true);
				db.Firmen.Add(firma);
				// SaveChanges assigns firma.Id, which the customer row, the queue row and the
				// parser need next; each insert is committed in its own context before the next
				// row refers to its key.
				db.SaveChanges();
			}
			var kunde = new FirmenKunden { FirmenId = firma.Id, KundenNummer = "10001", Kurzbezeichnung = "Bäckerei Beispiel", Status = true };
			using (var db = new ZALLABEX_GLOBAL_API_Entities()) { db.FirmenKunden.Add(kunde); db.SaveChanges(); }
			var zeile = new Warteschlange { FirmenId = firma.Id, KundenId = kunde.Id, DateiNameOriginal = "datev_global.zip", EingangDatum = DateTime.Now };
			using (var db = new ZALLABEX_GLOBAL_API_Entities()) { db.Warteschlange.Add(zeile); db.SaveChanges(); }
			// Parser fills every id with 1, so the next line overwrites them with the generated
			// keys; the token nurBuchungsstapel restricts the package to the booking batch.
			var parser = KonverterTests.Parser(u, "datev_global.zip", "DatevGlobal");
			(parser.FirmenId, parser.AktuelleDatei.Id, parser.AktuelleDatei.KundenId, parser.ParserParameter) = (firma.Id, zeile.Id, kunde.Id, "nurBuchungsstapel");
			// The converter moves the source ZIP into Archiv, which is checked further down, so
			// the folder must exist first.
			Directory.CreateDirectory(parser.WarteschlangenPfade.Archiv);

			new DatevGlobal(parser);

			string paket = Assert.Single(Directory.GetFiles(parser.WarteschlangenPfade.Fertig, "EXTF_10001_TP_datev_global_*.zip"));
			string ordner = Path.Combine(parser.WarteschlangenPfade.Fertig, "entpackt");
			ZipFile.ExtractToDirectory(paket, ordner);
			// nur der Buchungsstapel (Token nurBuchungsstapel), Belegverweise und Beleg; die Stammdaten aus dem inneren ZIP nur gezählt
			Assert.Equal(new[] { "EXTF_Buchungsstapel.csv", "RE-1.pdf", "document.xml" }, Directory.GetFiles(ordner).Select(Path.GetFileName).Order(StringComparer.Ordinal));
			string[] zeilen = File.ReadAllLines(Path.Combine(ordner, "EXTF_Buchungsstapel.csv"), Encoding.UTF8);
			string[] kopf = Felder(zeilen[0]);
			Assert.Equal(("700", "4711", "10001"), (kopf[1], kopf[10], kopf[11])); // Version angehoben, Berater der Firma, Mandant aus FirmenKunden
			// Header, column titles and two records give 4 lines; an unremoved line break in a
			// booking text would add a line.
			Assert.Equal(4, zeilen.Length); // Zeilenumbruch im Buchungstext entfernt
			// Index 2 is the first record after header and column titles, and its field 4 must
			// read as one line.
			Assert.Equal("Rechnung zweite Zeile", Felder(zeilen[2])[4]);

			using (var db = new ZALLABEX_GLOBAL_API_Entities())
			{
				// A new context reads what the converter committed, not the test's own tracked
				// objects.
				var verarbeitet = db.Warteschlange.Single(x => x.Id == zeile.Id);
				Assert.True(verarbeitet.Verarbeitet);
				Assert.Equal(Path.GetFileName(paket), verarbeitet.DateiNameNachVerarbeitung);
			}
			Assert.True(File.Exists(Path.Combine(parser.WarteschlangenPfade.Archiv, "datev_global.zip")));
			// Zähler: Buchungsstapel 2 Sätze, davon 1 mit Beleg; Debitoren/Kreditoren 1 Satz
			var zaehler = u.ApiZustand()["Zaehler"]!.AsArray().Select(z => ((int)z!["AnzahlImporte"]!, (int)z["AnzahlBelege"]!)).Order().ToArray();
			Assert.Equal(new[] { (1, 0), (2, 1) }, zaehler);
		}
		finally
		{
			AppDomain.CurrentDomain.SetData("DataDirectory", null);
		}
	}

	[DatenbankFact]
	public void Shopify_ZielsystemBmd_VerknuepftDenBelegAusWarteschlangeBelege()
	{
		// BMD as the target software and the two account properties are seeded before the
		// converter runs, because it looks them up through the API.
		using var u = new Umgebung(seed =>
		{
			seed["Firmen"]![0]!["StandardSoftwareId"] = DatevBase.StandardSoftwareIdBmd;
			Konten(("sollKontoShopify", 10080), ("sollKontoPaypal", 10020))(seed);
		});
		AppDomain.CurrentDomain.SetData("DataDirectory", Directory.CreateDirectory(Path.Combine(u.Ordner, "db")).FullName);
		try
		{
			var parser = Parser(u, "shopify_erloese.csv", "ShopifyErloese");
			using (var db = new ZALLABEX_GLOBAL_API_Entities())
			{
				db.Database.Initialize(true);
				// The document row is keyed by the parser's queue Id 1 and stored under a
				// generated file name, while the index must later show its original name.
				db.WarteschlangeBelege.Add(new WarteschlangeBelege { WarteschlangeId = parser.AktuelleDatei.Id, Dateiname = "a1b2c3.pdf", DateinameOriginal = "1001.pdf" });
				db.SaveChanges();
			}
			Directory.CreateDirectory(parser.WarteschlangenPfade.AusgangsBelege);
			File.Copy(Path.Combine(AppContext.BaseDirectory, "Daten", "Konverter", "RE-1.pdf"), Path.Combine(parser.WarteschlangenPfade.AusgangsBelege, "a1b2c3.pdf"));

			new ShopifyErloese(parser);

			var zeilen = Extf(parser).Zeilen;
			var index = Assert.Single(ToolsAllgemein.ReadXmlIndexFromFile(Path.Combine(parser.WarteschlangenPfade.Fertig, "entpackt")));
			Assert.Equal("1001.pdf", index.BelegName); // Bestellung #1001 unter ihrem Klarnamen, Datei aus WarteschlangeBelege
			// Field 19 carries the document link "BEDI " plus the index GUID; the second order has
			// no document, so it stays empty.
			Assert.Equal("BEDI " + index.Guid, zeilen[0][19]);
			Assert.Equal("", zeilen[1][19]);
		}
		finally
		{
			AppDomain.CurrentDomain.SetData("DataDirectory", null);
		}
	}

	[DatenbankFact] // der Dienst öffnet im Konstruktor die Datenbank der Global-Api
	public void KaConnect_ExtfDatum_WeitetDenZeitraumImKopfAufDieBelegdaten()
	{
		string ordner = Directory.CreateTempSubdirectory("kaconnect-").FullName;
		// The header period is narrowed to a single day so that the service has to widen it from
		// the document dates.
		File.WriteAllText(Path.Combine(ordner, "EXTF_AMA.csv"), Beispiel("EXTF_Buchungsstapel_pro.csv").Replace("20250401;20250430", "20250404;20250404"));

		var dienst = new ExtfDatum(Benutzer, new KaConnectDienste { Id = 2, DienstName = "ExtfDatum" }, ordner, Encoding.UTF8, false);

		// The service produces two results: the rewritten import CSV and a second file naming the
		// user.
		Assert.Equal(2, dienst.ErgebnisDateien.Count);
		string[] zeilen = File.ReadAllLines(Path.Combine(ordner, "EXTF_KaConnect_IMPORT.csv"), Encoding.UTF8);
		string[] kopf = Felder(zeilen[0]);
		Assert.Equal(new[] { "EXTF", "700", "21", "Buchungsstapel" }, kopf[..4]);
		// Header fields 12 to 15 are fiscal-year start, account length, period start and period
		// end.
		Assert.Equal(new[] { "20250101", "4", "20250403", "20250404" }, kopf[12..16]); // Beginn auf das früheste Belegdatum (03.04.), Ende bleibt
		Assert.Equal(1, dienst.InhaltManipulationen);
		// Only the header changes; every record matches the input line for line.
		Assert.Equal(File.ReadAllLines(Path.Combine(ordner, "EXTF_AMA.csv"))[1..], zeilen[1..]);
		Assert.Contains("Anw.:  Eva Muster", File.ReadAllText(dienst.ErgebnisDateien[1]));

		// mehr als eine Datei: keine Verarbeitung
		var zwei = new ExtfDatum(Benutzer, new KaConnectDienste { Id = 2 }, ordner, Encoding.UTF8, false);
		Assert.Empty(zwei.ErgebnisDateien);
		Assert.Equal(1, zwei.InhaltFehler);
	}

	[DatenbankFact] // der Dienst öffnet im Konstruktor die Datenbank der Global-Api
	public void KaConnect_AmaInvoicePaket_FasstStapelZusammenUndVerknuepftBelege()
	{
		string ordner = Directory.CreateTempSubdirectory("kaconnect-").FullName;
		string stapel = Beispiel("EXTF_Buchungsstapel_pro.csv");
		File.WriteAllText(Path.Combine(ordner, "AMA_1.csv"), stapel);
		// The second batch gets other document numbers and a later date, so the merged header must
		// span both; only RE-1 has a matching PDF.
		File.WriteAllText(Path.Combine(ordner, "AMA_2.csv"), stapel.Replace("RE-1", "RE-9").Replace("0304", "2004").Replace("GS-1", "GS-9"));
		File.Copy(Path.Combine(AppContext.BaseDirectory, "Daten", "Konverter", "RE-1.pdf"), Path.Combine(ordner, "RE-1.pdf"));

		var dienst = new ExtfAmaInvoicePaket(Benutzer, new KaConnectDienste { Id = 4, DienstName = "AmaInvoice" }, ordner, Encoding.UTF8);

		Assert.Equal(3, dienst.ErgebnisDateien.Count);
		string[] zeilen = File.ReadAllLines(Path.Combine(ordner, "EXTF_KaConnect_IMPORT.csv"), Encoding.UTF8);
		Assert.Equal(new[] { "20250403", "20250420" }, Felder(zeilen[0])[14..16]);
		// Records map Belegfeld 1 (field 10) to the link field 19; ToDictionary would throw on a
		// duplicate number, so this also proves each record appears once.
		var saetze = zeilen.Skip(2).Select(Felder).ToDictionary(f => f[10], f => f[19]);
		Assert.Equal(new[] { "GS-1", "GS-9", "RE-1", "RE-9" }, saetze.Keys.Order(StringComparer.Ordinal));
		// Beleglink nur, wo ein PDF mit Belegfeld 1 im Namen liegt; PDF und document.xml im Belege.zip
		string belege = Path.Combine(ordner, "belege");
		ZipFile.ExtractToDirectory(Path.Combine(ordner, "Belege.zip"), belege);
		var index = Assert.Single(ToolsAllgemein.ReadXmlIndexFromFile(belege));
		Assert.Equal("RE-1.pdf", index.BelegName);
		Assert.Contains("<extension xsi:type=\"File\" name=\"RE-1.pdf\"", File.ReadAllText(Path.Combine(belege, "document.xml")));
		Assert.Equal("BEDI " + index.Guid, saetze["RE-1"]);
		Assert.Equal("", saetze["RE-9"]);
		Assert.True(File.Exists(Path.Combine(belege, "RE-1.pdf")));
		// The PDF is moved into the package, not copied.
		Assert.False(File.Exists(Path.Combine(ordner, "RE-1.pdf")));
	}

	[DatenbankFact]
	public void KaConnect_AmaInvoicePaket_NenntBuchungenEinesWeiterenWirtschaftsjahrsAlsFehler()
	{
		string ordner = Directory.CreateTempSubdirectory("kaconnect-").FullName;
		string stapel = Beispiel("EXTF_Buchungsstapel_pro.csv");
		File.WriteAllText(Path.Combine(ordner, "AMA_1.csv"), stapel);
		// Replacing the fiscal-year start in the header puts the second batch into the next fiscal
		// year.
		File.WriteAllText(Path.Combine(ordner, "AMA_2.csv"), stapel.Replace(";20250101;4;", ";20260101;4;"));

		var dienst = new ExtfAmaInvoicePaket(Benutzer, new KaConnectDienste { Id = 4, DienstName = "AmaInvoice" }, ordner, Encoding.UTF8);

		// Subtracting header and column titles leaves only the first batch's two records, and the
		// rejected batch is counted as one error.
		Assert.Equal(2, File.ReadAllLines(Path.Combine(ordner, "EXTF_KaConnect_IMPORT.csv"), Encoding.UTF8).Length - 2); // ein WJ je Stapel
		Assert.Equal(1, dienst.InhaltFehler);
	}
}
