/*
 * Runs the database-logic classes against SQLite databases created fresh for each test.
 * FrischeDatenbank, the base of each test instance, points the AppDomain's DataDirectory at a new
 * temp folder and forces both EF6 contexts to build their schema there. On Dispose it clears that
 * entry and deletes the folder. A module initializer makes the configuration system read the test
 * assembly's .config, where the connection strings live. DatenbankFact skips every test outside
 * x64 processes, and the base constructor skips initialization in the same case. Tests seed rows
 * with Anlegen or a context of their own, call the logic class, then check the result through a
 * new instance or context.
 */
using System.Data.Entity;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.DataBaseLogik;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Land = Ralvitix.DataCS.ZALLABEX.Laender;
using Mandant = Ralvitix.DataCS.ZALLABEX.Mandanten;
using Logging = Ralvitix.LogikCS.DataBaseLogik.Logging;

namespace Ralvitix.Tests;

/// <summary>Fact, der nur auf x64 läuft: der native Teil von System.Data.SQLite (EF6-Provider) liegt nur für x64 vor.</summary>
public sealed class DatenbankFactAttribute : FactAttribute
{
	/// <summary>
	/// The check runs when xUnit builds the attribute, so a test is marked as skipped before its
	/// class is created.
	/// </summary>
	public DatenbankFactAttribute()
	{
		if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
			Skip = "SQLite-EF6-Provider (System.Data.SQLite) hat seinen nativen Teil nur für x64; kein EF6-Provider läuft auf " + RuntimeInformation.ProcessArchitecture;
	}
}

/// <summary>Frische SQLite-Datenbanken aus den Schema-Skripten von 004 in einem eigenen Ordner je Test (|DataDirectory|).</summary>
public abstract class FrischeDatenbank : IDisposable
{
	/// <summary>
	/// The field initializer runs before the constructor body, so the folder also exists when
	/// initialization is skipped, and Dispose can delete it either way.
	/// </summary>
	protected readonly string _ordner = Directory.CreateTempSubdirectory("ralvitix-db-").FullName;

	protected FrischeDatenbank()
	{
		// Tests are skipped on other architectures anyway; returning here keeps the native
		// provider from loading.
		if (RuntimeInformation.ProcessArchitecture != Architecture.X64) return;
		// |DataDirectory| in the connection strings resolves through this AppDomain entry, so each
		// test's database files land in its own folder.
		AppDomain.CurrentDomain.SetData("DataDirectory", _ordner);
		// Initialize(true) reruns the initializer even after the model was initialized earlier in
		// the process, which each new database file needs.
		using (var db = new ZALLABEX_Entities()) db.Database.Initialize(true);
		using (var db = new ZALLABEX_GLOBAL_API_Entities()) db.Database.Initialize(true);
	}

	public void Dispose()
	{
		// Cleared so no later context resolves |DataDirectory| to the deleted folder.
		AppDomain.CurrentDomain.SetData("DataDirectory", null);
		// An IOException, for example from a file still held open, does not fail the test; the
		// folder then stays in the temp directory.
		try { Directory.Delete(_ordner, true); } catch (IOException) { }
	}
}

/// <summary>
/// Die Klassen der Datenbank-Logik gegen frische SQLite-Datenbanken aus den Schema-Skripten von 004; die Verbindungen kommen
/// aus der App.config des Programms (|DataDirectory| zeigt auf einen eigenen Ordner je Test).
/// </summary>
[Collection("TaxPilot")]
public sealed class DatenbankTests : FrischeDatenbank
{
	/// <summary>Der Testhost liest sonst testhost.dll.config; die Verbindungen stehen in Ralvitix.Tests.dll.config (App.config von 006).</summary>
	[ModuleInitializer]
	internal static void Konfigurationsdatei() =>
		AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", typeof(DatenbankTests).Assembly.Location + ".config");

	/// <summary>
	/// Adds each object to the DbSet of its runtime type and saves once in a single context. After
	/// SaveChanges, EF has filled the generated keys into the objects, which the tests then use as
	/// foreign keys, such as skr.Id and anwender.Id.
	/// </summary>
	private static void Anlegen(params object[] zeilen)
	{
		using var db = new ZALLABEX_Entities();
		foreach (object zeile in zeilen) db.Set(zeile.GetType()).Add(zeile);
		db.SaveChanges();
	}

	[DatenbankFact]
	public void Konfiguration_legt_neue_Parameter_an_und_aendert_vorhandene()
	{
		var config = new Config();
		config.UpdateConfigParameter("DocuWareUrl", "https://alt/", "Adresse");
		// The second call passes no description, and the stored description from the first call
		// stays.
		config.UpdateConfigParameter("DocuWareUrl", "https://neu/");

		// A new Config instance proves the values were stored in the database.
		var gelesen = new Config().GetAlleParameter();
		Assert.Single(gelesen);
		Assert.Equal("https://neu/", gelesen[0].Wert);
		Assert.Equal("Adresse", gelesen[0].Beschreibung);
		// SetNewParameter returns null for a name that differs only in case from an existing one.
		Assert.Null(config.SetNewParameter(new GlobalConfig { Name = "docuwareurl", Wert = "x", Status = true }));
	}

	[DatenbankFact]
	public void Konfiguration_liefert_nur_aktive_Parameter_ohne_Debug()
	{
		var config = new Config();
		config.SetNewParameter(new GlobalConfig { Name = "Aktiv", Wert = "1", Status = true });
		config.SetNewParameter(new GlobalConfig { Name = "Aus", Wert = "2", Status = false });
		config.SetNewParameter(new GlobalConfig { Name = "Debug", Wert = "3", Status = true, IstDebugParameter = true });

		Assert.Equal("1", config.GetConfigParameter("Aktiv").Wert);
		// A parameter with Status false is not returned, and a debug parameter only when the
		// second argument is true.
		Assert.Null(config.GetConfigParameter("Aus"));
		Assert.Null(config.GetConfigParameter("Debug"));
		Assert.Equal("3", config.GetConfigParameter("Debug", true).Wert);
	}

	[DatenbankFact]
	public void Logging_schreibt_filtert_und_loescht()
	{
		var logging = new Logging();
		logging.LoggingFuerGlobal(new GlobalLogEintrag { Anwendung = "TaxPilot", Text = "Import fertig", Thema = FehlerArten.Info, Datum = new DateTime(2025, 3, 1) });
		logging.LoggingFuerGlobal(new GlobalLogEintrag { Anwendung = "Archiv", Text = "DocuWare nicht erreichbar", Thema = FehlerArten.Info, Datum = new DateTime(2025, 5, 1) });
		logging.LoggingFuerGlobal(new GlobalLogEintrag { Anwendung = "TaxPilot", Text = "ohne Datum" });

		Assert.Equal(3, logging.GetAlleEintraege().Count);
		// The first entry returned has today's date: the entry written without Datum is stored
		// with the current date.
		Assert.Equal(DateTime.Today, logging.GetAlleEintraege()[0].Datum.Date);
		// Distinct application names, sorted.
		Assert.Equal(new[] { "Archiv", "TaxPilot" }, logging.GetProgrammNamen());
		// The range around the first entry's date matches only that entry.
		Assert.Equal("Import fertig", Assert.Single(logging.GetEintraegeEinesZeitraumes(new DateTime(2025, 2, 1), new DateTime(2025, 4, 1))).Text);
		var eintrag = logging.GetEintragMitTextPassage("DocuWare");
		Assert.Equal("Archiv", eintrag.Anwendung);

		Assert.True(logging.DeleteLogs(new List<long> { eintrag.Id }));
		// Deleting an id that is already gone returns false.
		Assert.False(logging.DeleteLogs(new List<long> { eintrag.Id }));
		logging.ClearTable();
		Assert.Empty(new Logging().GetAlleEintraege());
	}

	[DatenbankFact]
	public void Laender_mit_Steuersaetzen_und_EU_Laender()
	{
		// Iso is stored lowercase, but the logic class returns it in upper case.
		var de = new Land { Name = "Deutschland", Iso = "de", EuLand = true, OssSKR03 = 8300, LaenderkuerzelAddisonSteuerlich = "D" };
		de.LaenderSteuersaetze.Add(new LaenderSteuersaetze { DatumVon = new DateTime(2007, 1, 1), DatumBis = new DateTime(2020, 6, 30), voll = 19, halb1 = 7 });
		de.LaenderSteuersaetze.Add(new LaenderSteuersaetze { DatumVon = new DateTime(2021, 1, 1), DatumBis = new DateTime(2099, 12, 31), voll = 19, halb1 = 7 });
		Anlegen(de, new Land { Name = "Schweiz", Iso = "ch", EuLand = false }, new Land { Name = "Österreich", Iso = "at", EuLand = true });

		var laender = new LogikCS.DataBaseLogik.Laender();
		var alle = laender.GetAlleLaender();
		// Countries come back in insertion order.
		Assert.Equal(new[] { "Deutschland", "Schweiz", "Österreich" }, alle.Select(x => x.Name));
		var deutschland = alle[0];
		Assert.Equal("DE", deutschland.Iso);
		// The later of the two tax periods comes first.
		Assert.Equal(new DateTime(2099, 12, 31), deutschland.LaenderSteuersaetze.First().DatumBis);
		// The SKR03 subaccount comes from OssSKR03 as a string. The other three are not set on the
		// row and must come back as the shown values.
		Assert.Equal(("8300", "9999", "8120", "4120"), (deutschland.AddUnterKontoNummerSkr3, deutschland.AddUnterKontoNummerSkr4, deutschland.AddUnterkontoNummerNonOssSkr3, deutschland.AddUnterkontoNummerNonOssSkr4));
		Assert.Equal(new[] { "Deutschland", "Österreich" }, laender.GetAlleEuLaender().Select(x => x.Name));
		// "d" finds Deutschland, whose LaenderkuerzelAddisonSteuerlich is "D"; an unknown code
		// gives null.
		Assert.Equal("Deutschland", laender.GetLand("d", "").Name);
		Assert.Null(laender.GetLand("xx", ""));
	}

	[DatenbankFact]
	public void DocuWare_Aktionen_nach_Sortierung()
	{
		Anlegen(new DataCS.ZALLABEX.DocuwareAktionen { Name = "Rechnung", Sortierung = 2 },
			new DataCS.ZALLABEX.DocuwareAktionen { Name = "Beleg", Sortierung = 2 },
			new DataCS.ZALLABEX.DocuwareAktionen { Name = "Vertrag", Sortierung = 1 });

		var aktionen = new LogikCS.DataBaseLogik.DocuwareAktionen();
		// Vertrag comes first for the lower Sortierung; within Sortierung 2, Beleg precedes
		// Rechnung, the reverse of insertion order.
		Assert.Equal(new[] { "Vertrag", "Beleg", "Rechnung" }, aktionen.GetAlleWorkflows().Select(x => x.Name));
		// The name lookup ignores case.
		Assert.Equal(2, aktionen.GetWorkflow("RECHNUNG").Sortierung);
	}

	[DatenbankFact]
	public void Mandanten_mit_Kontenzuordnung_Kontonummern_und_UStIds()
	{
		var skr = new Kontenrahmen { Name = "SKR03", AddisonId = 3 };
		var art = new Kontoarten { Name = "Erlöse", Kuerzel = "ERL" };
		var at = new Land { Name = "Österreich", Iso = "at" };
		Anlegen(skr, art, at, new Land { Name = "Deutschland", Iso = "DE" });

		var mandanten = new LogikCS.DataBaseLogik.Mandanten();
		var mandant = new Mandant { AddisonId = 1001, KurzName = "Muster", Name = "Muster GmbH", KontenrahmenId = skr.Id, isVirtuell = false };
		mandant.KontenZuordnung.Add(new KontenZuordnung { Fremdkonto = "4400", AddisonKonto = "8400", KontoArtId = art.Id, KontenRahmenId = skr.Id });
		Assert.True(mandanten.SetMandant(mandant));
		// A second client with the same AddisonId is refused.
		Assert.False(mandanten.SetMandant(new Mandant { AddisonId = 1001, KontenrahmenId = skr.Id }));
		mandanten.SetMandantenKontonummer(new MandantenKontonummern { MandantenId = mandant.Id, Kontonummer = "10000" });
		mandanten.SetUmsatzsteuerIdZuMandanten(at.Id, mandant.Id, "ATU1");
		// The second UStId for the same country replaces the first, so only the full number
		// remains.
		mandanten.SetUmsatzsteuerIdZuMandanten(at.Id, mandant.Id, "ATU12345678");

		var gelesen = new LogikCS.DataBaseLogik.Mandanten().GetMandant(1001);
		// DisplayString of the assignment is taken from the Kuerzel of its Kontoart.
		Assert.Equal("ERL", Assert.Single(gelesen.KontenZuordnung).DisplayString);
		Assert.Equal("SKR03", gelesen.Kontenrahmen.Name);
		Assert.Equal(Tuple.Create("AT", "ATU12345678"), Assert.Single(gelesen.UmsatzSteuerIds));
		// The client sets no country, yet Sitzland is expected as the DE row.
		Assert.Equal("DE", gelesen.Sitzland.Iso);
		Assert.Equal("10000", Assert.Single(gelesen.MandantenKontonummern).Kontonummer);

		// Ein neuer Kontext wie im Programm: der alte kennt die ohne Proxy angelegten Mandanten_Laender (ohne Laender).
		mandanten = new LogikCS.DataBaseLogik.Mandanten();
		mandanten.DeleteKontonummern(mandant.Id);
		// Returns true when the status of an existing client was changed; the read-back below
		// confirms both the status and the deleted account numbers.
		Assert.True(mandanten.UpdateKKMandantStatus(mandant.Id, true));
		gelesen = new LogikCS.DataBaseLogik.Mandanten().GetMandant(1001);
		Assert.Empty(gelesen.MandantenKontonummern);
		Assert.True(gelesen.Status);
	}

	[DatenbankFact]
	public void SayHello_Ticket_uebernehmen_und_Nachricht()
	{
		var anwender = new Anwender { KurzName = "ab", Name = "Anna Beck" };
		var kategorie = new SayHelloKategorien { KategorieName = "Fehler", Status = true };
		Anlegen(anwender, kategorie, new SayHelloAktionen { Name = "Übernommen", Status = true },
			new SayHelloAktionen { Name = "NachrichtTicket", Status = true });

		var sayHello = new SayHello();
		long ticketId = sayHello.SetHauptTicket(new SayHelloTickets { AnwenderId = anwender.Id, SayHelloKategorieId = kategorie.Id, Datum = DateTime.Now, Nachricht = "Import hängt" });
		// A stored ticket has a nonzero Id.
		Assert.NotEqual(0, ticketId);
		Assert.True(sayHello.SetTicketBearbeiterID(ticketId, anwender.Id));
		Assert.True(sayHello.SetSayHelloNachrichtenVerkehr(new SayHelloNachrichtenVerkehr { AnwenderId = anwender.Id, SayHelloTicketId = ticketId, Datum = DateTime.Now, Nachricht = "schaue ich mir an" }));
		Assert.True(sayHello.SetAnwender_SayHelloTickets(anwender.Id, ticketId));
		// Linking the same user and ticket a second time is refused.
		Assert.False(sayHello.SetAnwender_SayHelloTickets(anwender.Id, ticketId));

		var gelesen = new SayHello().GetHauptTicket(ticketId);
		Assert.Equal(("Import hängt", "Fehler", anwender.Id), (gelesen.Nachricht, gelesen.SayHelloKategorien.KategorieName, gelesen.BearbeiterId));
		Assert.Equal("schaue ich mir an", Assert.Single(gelesen.SayHelloNachrichtenVerkehr).Nachricht);
		// Each logged event's AktionId resolves to an action: the takeover and the message each
		// left one event, in call order.
		Assert.Equal(new[] { "Übernommen", "NachrichtTicket" }, new SayHello().GetAlleSayHelloEvents().Select(x => sayHello.GetSayHelloAktion(x.AktionId).Name));
		Assert.Equal("Anna Beck", Assert.Single(sayHello.GetAnwender_SayHelloTickets(anwender.Id)).Anwender.Name);
	}

	[DatenbankFact]
	public void Standardkonten_und_ECommerce_Zuordnung()
	{
		var konto = new Konten_Standard { KontoNR = 8400, Bezeichnung = "Erlöse 19 %", KontorahmenID = 3, StandardID = 1 };
		Anlegen(konto, new StandardKontoZuordnungECommerce { Property = "Umsatz", Konten_Standard = konto },
			new vStandardKontenrahmen_Hauptkonten { KontoNR = 8400, KontorahmenID = 3, StandardID = 1, Bezeichnung = "Erlöse 19 %" },
			new vStandardKontenrahmen_Hauptkonten { KontoNR = 4400, KontorahmenID = 4, StandardID = 1 });

		// Only the Hauptkonten row with KontorahmenID 3 and StandardID 1 matches; the row for
		// framework 4 is left out.
		Assert.Equal(8400, Assert.Single(new StandardKonten().GetAlleHauptkontenKontenrahmenStandard(3, 1)).KontoNR);
		var zuordnung = Assert.Single(new vStandardzuordnungeCommerce().GetStandardKontoZuordnungECommerceKontenrahmen(3));
		// The assignment is returned with the KontoNR of its linked standard account.
		Assert.Equal(("Umsatz", 8400), (zuordnung.Property, zuordnung.KontoNR));
		Assert.Empty(new vStandardzuordnungeCommerce().GetStandardKontoZuordnungECommerceKontenrahmen(4));
	}

	[DatenbankFact]
	public void Anbindungspruefung_vermerkt_fehlende_Gegenquelle_und_Altersgrenze()
	{
		using var db = new ZALLABEX_GLOBAL_API_Entities();
		var neu = new Warteschlange { KundenId = 7, DateiNameOriginal = "erloese.csv", EingangDatum = DateTime.Now };
		var alt = new Warteschlange { KundenId = 7, DateiNameOriginal = "alt.csv", EingangDatum = DateTime.Now, PruefungErforderlich = true };
		db.Warteschlange.Add(neu);
		db.Warteschlange.Add(alt);
		db.GlobalConfiguration.Add(new GlobalConfiguration { Name = "AnbindungspruefungTageAbStart", Wert = "30" });
		db.SaveChanges();

		// With AnbindungspruefungTageAbStart at 30, a start 10 days back lies within the window,
		// and one 40 days back lies beyond it.
		Anbindungspruefung.PruefeUndVermerke(neu, DateTime.Today.AddDays(-10), 1, "eigen.zip", _ordner, db);
		Anbindungspruefung.PruefeUndVermerke(alt, DateTime.Today.AddDays(-40), 1, "eigen.zip", _ordner, db);

		using var gelesen = new ZALLABEX_GLOBAL_API_Entities();
		var n = gelesen.Warteschlange.Single(x => x.Id == neu.Id);
		// The new entry is flagged for checking and not passed, because no processed counter
		// source exists for customer 7.
		Assert.True(n.PruefungErforderlich);
		Assert.False(n.PruefungBestanden);
		Assert.Contains("Keine verarbeitete Gegenquelle (Zahlungen)", n.PruefungDetails);
		// The old entry's flag is cleared, because its start lies beyond the age limit.
		Assert.False(gelesen.Warteschlange.Single(x => x.Id == alt.Id).PruefungErforderlich);
	}

	[DatenbankFact]
	public void Dateipruefung_waehlt_Parser_nach_Dateiart_Kopfzeile_Spaltenzahl_und_Dateiname()
	{
		using (var db = new ZALLABEX_GLOBAL_API_Entities())
		{
			var csv = new DataCS.ZALLABEX_GLOBAL_API.DateiArten { Name = "CSV", Endung = "csv" };
			var json = new DataCS.ZALLABEX_GLOBAL_API.DateiArten { Name = "JSON", Endung = "json" };
			// Adds an active parser with a semicolon separator, a column count and one feature,
			// optionally with a regex, for the given file type.
			void P(string name, DataCS.ZALLABEX_GLOBAL_API.DateiArten art, int spalten, string merkmal, string? regex = null)
			{
				var p = new DataCS.ZALLABEX_GLOBAL_API.Parser { Name = name, DateiArten = art, SpaltenAnzahl = spalten, Trenner = ";", ParserArtId = 1, Status = true };
				p.ParserMerkmal.Add(new ParserMerkmal { Merkmal = merkmal, Regex = regex });
				db.Parser.Add(p);
			}
			P("Shop", csv, 3, "Datum;Betrag");
			P("Shop breit", csv, 4, "Datum;Betrag");
			P("Bank", csv, 3, "", "^Buchungstag;");
			P("Shop JSON", json, 0, "[{\"Datum\"");
			// The prefix marks the feature as a file-name pattern rather than header text.
			P("Umsatzliste", csv, 3, LogikCS.Tools.Datencheck.DatencheckHelfer.DATEINAMEN_MUSTER_PREFIX + @"^umsatz_\d+\.csv$");
			db.SaveChanges();
			// Ids 1..7: Endung, Kopfzeile, Spalten, (andere Parser: aus), Datenzeile, (ZUGFeRD: aus), Dateiname
			foreach (string name in new[] { "Endung", "Kopfzeile", "Spalten", "AndererParser", "Datenzeile", "ZUGFeRD", "Dateiname" })
			{
				// Saving after each add gives the rows Ids in list order, which the Id mapping
				// above relies on; AndererParser and ZUGFeRD are stored as inactive.
				db.DatenCheckParameter.Add(new DatenCheckParameter { Name = name, Status = name != "AndererParser" && name != "ZUGFeRD" });
				db.SaveChanges();
			}
		}

		// Writes the content to a file in the test folder and returns the names of the matching
		// parsers sorted, so the expectations do not depend on the order that PruefeDatei returns.
		string[] Passend(string datei, string inhalt)
		{
			string pfad = Path.Combine(_ordner, datei);
			File.WriteAllText(pfad, inhalt, System.Text.Encoding.UTF8);
			using var db = new ZALLABEX_GLOBAL_API_Entities();
			return LogikCS.Tools.Datencheck.DatencheckHelfer.PruefeDatei(new FileInfo(pfad), datei, db, System.Text.Encoding.UTF8).Select(p => p.Name).OrderBy(n => n).ToArray();
		}
		const string shop = "Datum;Betrag;Text\n01.03.2025;10,00;Miete\n";
		// umsatz_1.csv matches the header parser and the file-name parser. Shop breit fails
		// because it expects 4 columns, not 3.
		Assert.Equal(new[] { "Shop", "Umsatzliste" }, Passend("umsatz_1.csv", shop));
		Assert.Equal(new[] { "Shop" }, Passend("export.csv", shop));
		Assert.Empty(Passend("shop.txt", shop));                                        // keine Dateiart .txt
		Assert.Empty(Passend("kopf.csv", "Datum;Betrag;Text\n"));                      // keine Datenzeile
		Assert.Empty(Passend("schmal.csv", "Datum;Betrag\n01.03.2025;10,00\n"));        // 2 Spalten
		// Bank has an empty feature and matches through its regex on the header line.
		Assert.Equal(new[] { "Bank" }, Passend("bank.csv", "Buchungstag;Wert;Betrag\n01.03.2025;01.03.2025;-5,00\n"));
		// The JSON parser has a column count of 0 and matches on the start of the content.
		Assert.Equal(new[] { "Shop JSON" }, Passend("shop.json", "[{\"Datum\":\"01.03.2025\"}]"));
	}
}
