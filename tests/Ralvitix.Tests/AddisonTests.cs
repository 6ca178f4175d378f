/*
 * Tests the client-software readers and importers, the AddisonToKK job classes and the upload to
 * the API against a per-test Umgebung. Each test opens an Umgebung in a using block, builds its
 * inputs and calls the code under test. It then asserts on what landed in the shared Container, on
 * what Umgebung.AddisonImporte recorded, or on what a later call reads back.
 * AddisonLeserTests.Behaelter builds the Container that the readers fill, and AddisonNachApiTests
 * reuses it so both sides work with the same firm and customer numbers. Within a test the call
 * order matters, because later asserts read back what earlier calls wrote.
 */
using System.Text.Json.Nodes;
using Ralvitix.AddisonToKK.Models.Enumerations;
using KontoArt = Ralvitix.AddisonToKK.Models.Enumerations.KontoArt;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Leser = Ralvitix.LogikCS.KlientSoftware.Addison;
using KK = Ralvitix.AddisonToKK;

namespace Ralvitix.Tests;

/// <summary>Die ADDISON-Leser und -Importer in Ralvitix.LogikCS.KlientSoftware.Addison gegen stubs/Addison.</summary>
[Collection("TaxPilot")]
public class AddisonLeserTests
{
	/// <summary>
	/// Builds a Container for one firm. Its standard program points the install path at
	/// AppContext.BaseDirectory, the folder of the test binaries, and uses the same login and
	/// password as the job tests below. The given customer numbers become KundenNummern in the
	/// order passed. The log path lies inside the environment folder, so it goes away with the
	/// Umgebung.
	/// </summary>
	internal static Container Behaelter(Umgebung umgebung, params string[] kundenNummern) => new()
	{
		Anwender = new Anwender
		{
			Firma = new Firmen
			{
				Id = 1,
				FirmenNummer = "1001",
				StandardProgramm = new StandardProgramm
				{
					Name = "Addison",
					NotwendigeDlls = ["ABasic.Interop.dll"],
					StandardSoftwarePfadInstallation = AppContext.BaseDirectory,
					StandardSoftwareLogin = "TN_IMPORT",
					StandardSoftwarePasswort = "x",
				},
			},
		},
		KundenNummern = kundenNummern.ToList(),
		LogFilePath = Path.Combine(umgebung.Ordner, "log"),
	};

	[Fact]
	public void DebitorenKreditoren_DesLetztenWirtschaftsjahres_MitAdresseUndBank_UnbekannteUndOhneFibuUebersprungen()
	{
		using var umgebung = new Umgebung();
		// 99999 is unknown and 10002 is dropped by the Fibu filter (see the Stammdaten test
		// below), so only accounts of 10001 are expected even though it is passed last.
		var daten = Behaelter(umgebung, "99999", "10002", "10001");

		new Leser.DebitorenKreditorenLeser(daten).LeseDebitorenKreditoren();

		// Expected are exactly two accounts, 10001 with KontoArt 1 followed by 70001 with KontoArt
		// 2.
		Assert.Equal(new[] { ("10001", 1), ("70001", 2) }, daten.DebitorenKreditoren.Select(d => (d.KontoNummer, d.KontoArt)));
		DebitorKreditor alpha = daten.DebitorenKreditoren[0];
		Assert.Equal("10001", alpha.KundenNummer);
		Assert.Equal("Kunde Alpha KG", alpha.Bezeichnung);
		Assert.Equal("Hauptstr. 1", alpha.Strasse);
		Assert.Equal("info@alpha.example", alpha.Email);
		// IBAN1 is expected as an empty string, not null.
		Assert.Equal((string.Empty, 0m), (alpha.IBAN1, alpha.Saldo)); // gelesen wird das letzte WJ (2026): ohne Bank, ohne Saldo
	}

	[Fact]
	public void Sachkonten_NurBebuchteKontenDesLetztenWirtschaftsjahres()
	{
		using var umgebung = new Umgebung();
		var daten = Behaelter(umgebung, "10001");

		new Leser.SachkontenStammLeser(daten).LeseSachkontenStamm();

		// Only 1200 is expected, although the SuSa test shows that 4400 is booked in the earlier
		// year: this reader looks only at the latest fiscal year.
		SachkontoStamm bank = Assert.Single(daten.SachkontenStamm);
		Assert.Equal(("1200", "Bank", "10001"), (bank.KontoNummer, bank.Bezeichnung, bank.KundenNummer));
	}

	[Fact]
	public void KontenSuSa_WaehltDasWirtschaftsjahr_BebuchteSachkontenUndAllePersonenkonten()
	{
		using var umgebung = new Umgebung();
		var daten = Behaelter(umgebung, "10001");
		var leser = new Leser.KontenSuSaLeser(daten);

		// Unlike the master-data readers, the SuSa reader takes the fiscal year as an argument.
		leser.LeseKontenSuSa(2025);

		// The booked general-ledger accounts come first, then all personal accounts, including
		// ones without postings.
		Assert.Equal(new[] { "1200", "4400", "10001", "70001" }, daten.KontenSuSa.Select(k => k.KontoNummer));
		KontoSuSa bank = daten.KontenSuSa[0];
		Assert.Equal((short)2025, bank.Wirtschaftsjahr);
		Assert.Equal(1000m, bank.EbWert);
		Assert.Equal(500m, bank.SollBis01);
		Assert.Equal(500m, bank.HabenBis12);
		Assert.Equal(6000m, daten.KontenSuSa[1].HabenBis14);

		// Cleared first so the entries from the first call cannot make the empty check fail;
		// reading a year with no data is expected to add nothing.
		daten.KontenSuSa.Clear();
		leser.LeseKontenSuSa(2024);
		Assert.Empty(daten.KontenSuSa);
	}

	[Fact]
	public void KanzleiMitarbeiter_AlleBelegtenNummern()
	{
		using var umgebung = new Umgebung();
		// No customer numbers are passed, because the staff list is read for the whole firm.
		var daten = Behaelter(umgebung);

		new Leser.KanzleiMitarbeiter(daten).LeseMitarbeiter();

		// Numbers 1 and 3 with a gap at 2: only occupied numbers are returned, in ascending order.
		Assert.Equal(new[] { (1, "Bernd", "Keller", "BK"), (3, "Clara", "Wagner", "CW") },
			daten.KanzleiMitarbeiter.Select(m => (m.AddisonMitarbeiterNr, m.Vorname, m.Nachname, m.KurzName)));
		Assert.Equal("b.keller@kanzlei.example", daten.KanzleiMitarbeiter[0].Mail);
	}

	[Fact]
	public void PersonalImport_LandetInAddisonLohn_UndDiePersonalListeLiestIhn()
	{
		using var umgebung = new Umgebung();
		var daten = Behaelter(umgebung, "10001");
		var import = new PersonalImport();
		import.Eintraege.Add(new PersonalImportEintrag
		{
			Identifizierung = { Firma = 10001, PersonalNummer = 7, AbrechnungsMonat = new DateTime(2026, 2, 1) },
			Person = { Vorname = "Lea", Name = "Brandt", Ort = "Köln", Geschlecht = 2 },
		});
		import.Eintraege.Add(new PersonalImportEintrag { Identifizierung = { Firma = 4711, PersonalNummer = 8 } });

		// Import reports problems in the returned text instead of throwing. The entry for firm
		// 4711 must be named there, while the entry for 10001 is still written.
		string rueckmeldung = new Leser.PersonalImporter(daten).Import(import);

		Assert.Contains("Firma 4711", rueckmeldung);
		// Exactly one PERSONAL record is expected, so the entry for the unknown firm was not
		// written.
		JsonNode person = Assert.Single(umgebung.AddisonImporte(), i => (string?)i!["Art"] == "PERSONAL")!;
		// The billing month is written as year and month joined by a dot, and Geschlecht as its
		// numeric string.
		Assert.Equal("2026.02", (string?)person["Felder"]!["AbrMonat"]);
		Assert.Equal("Köln", (string?)person["Felder"]!["Ort"]);
		Assert.Equal("2", (string?)person["Felder"]!["Geschlecht"]);

		// The Personal constructor does the reading into daten.Personal; the instance itself is
		// discarded.
		new Leser.Personal(daten);
		// Numbers 1 and 2 exist beforehand, and 7 is the record just imported, so the list reads
		// the import back.
		Assert.Equal(new[] { (1L, "Meier"), (2L, "Yilmaz"), (7L, "Brandt") }, daten.Personal.Select(p => (p.Nummer, p.Name)));
		// Every entry carries the customer number from KundenNummern and the FirmenNummer from
		// Behaelter.
		Assert.All(daten.Personal, p => Assert.Equal(("10001", "1001"), (p.KundenNummer, p.FirmenNr)));
	}

	[Fact]
	public void Stammdaten_FiltertMandantenNachFibuUndLohn_UndLiefertKurzname()
	{
		using var umgebung = new Umgebung();
		var stammdaten = new Leser.Stammdaten(Behaelter(umgebung));
		// "abc" is not a number; the filters must drop it along with the unknown 99999 and, for
		// Fibu and Lohn, 10002.
		var nummern = new List<string> { "10001", "10002", "99999", "abc" };

		Assert.Equal(new[] { "10001" }, stammdaten.FiltereMandantenMitFibu(nummern));
		Assert.Equal(new[] { "10001" }, stammdaten.FiltereMandantenMitLohn(nummern));
		// An unknown client gives an empty short name, not null.
		Assert.Equal("ALTKUNDE", stammdaten.GetMandantKurzname(10002));
		Assert.Equal(string.Empty, stammdaten.GetMandantKurzname(99999));
	}
}

/// <summary>002 Ralvitix.AddisonToKK gegen stubs/Addison: was ein Job schreibt, liest der nächste.</summary>
[Collection("TaxPilot")]
public class AddisonToKKTests
{
	/// <summary>
	/// The same login and password that Behaelter puts into the Container.
	/// </summary>
	private const string Benutzer = "TN_IMPORT", Passwort = "x";

	/// <summary>
	/// Builds a posting whose voucher and booking dates are the same and whose text is "Test " plus
	/// the voucher number; the Fibu test checks both in the written import.
	/// </summary>
	private static AddisonBuchungssatz Satz(string datum, string konto, string gegenkonto, decimal betrag, string beleg) => new()
	{
		SollKonto = konto, HabenKonto = gegenkonto, BelegDatum = datum, BuchungsDatum = datum, Betrag = betrag, Beleg1 = beleg, Buchungstext = "Test " + beleg,
	};

	[Fact]
	public void Mandanten_AnsprechpartnerUndFreieFelder_DerCloudZugangWirdGeschriebenUndGelesen()
	{
		using var umgebung = new Umgebung();
		using var mandanten = new KK.Mandanten(Benutzer, Passwort);

		// The two known clients are expected in ascending number order.
		Assert.Equal(new[] { (10001, "MUSTERBAU"), (10002, "ALTKUNDE") }, mandanten.GetMandanten().Select(m => (m.Nummer, m.Kurzname)));
		Assert.Null(mandanten.GetMandant(99999));
		var fibu = mandanten.GetMandantAnsprechpartner(10001, MandantFachbereich.Fibu);
		Assert.Equal(("Bernd.Keller", "Musterbau GmbH"), (fibu.VornameNachname, fibu.MandantName));
		Assert.Equal("Musterbau", mandanten.GetFreiesFeld(10001, "DMS-Ablage"));

		// SetCloudAccountToAddison writes the login into the free field "Login", which the already
		// open Mandanten instance then reads back. For an unknown client it returns false.
		Assert.True(new Ralvitix.LogikCS.Addison.Freifelder().SetCloudAccountToAddison(10001, "alpha", "Alpha", "geheim", "a@x.example"));
		Assert.Equal("alpha", mandanten.GetFreiesFeld(10001, "Login"));
		Assert.False(new Ralvitix.LogikCS.Addison.Freifelder().SetCloudAccountToAddison(99999, "b", "B", "p", "m"));
	}

	[Fact]
	public void Fibu_ImportJeWirtschaftsjahr_DanachStapelBuchungenUndKontenblatt()
	{
		using var umgebung = new Umgebung();
		using var fibu = new KK.Finanzbuchhaltung(Benutzer, Passwort);
		// Fiscal years are keyed by their start date, latest first.
		Assert.Equal(new[] { new DateTime(2026, 1, 1), new DateTime(2025, 1, 1) }, fibu.GetAlleWirtschaftsjahre(10001).Keys);
		// Two postings fall into different fiscal years, and the third has an empty SollKonto.
		var stapel = new KK.Models.Import.Buchungsstapel
		{
			AddisonMandantId = 10001, Stapelname = "Ausgangsrechnungen", TempPfad = umgebung.ImportOrdner, Encoding = System.Text.Encoding.UTF8,
			AddisonDatensaetze = { Satz("15.12.2025", "10001", "4400", 119m, "RE-1"), Satz("10.01.2026", "10001", "4400", 238.5m, "RE-2"), Satz("11.01.2026", "", "4400", 5m, "RE-3") },
		};

		var ergebnis = fibu.ImportFibu(stapel);

		// Two postings and two lines are counted: RE-3 is rejected for its empty account.
		Assert.Equal((2, 2), (ergebnis.ZaehlerBuchungen, ergebnis.ZaehlerZeilen));
		var fehler = Assert.Single(ergebnis.ImportRueckMeldungen);
		// The single feedback entry is an error with Zeilennummer 2 and names the missing KONTO
		// field.
		Assert.Equal((FehlerArten.Error, 2), (fehler.Art, fehler.Zeilennummer));
		Assert.Contains("KONTO fehlt", fehler.Rueckmeldung);
		// No temporary import files are left in ImportOrdner after ImportFibu.
		Assert.Empty(Directory.GetFiles(umgebung.ImportOrdner));
		JsonNode erste = umgebung.AddisonImporte().First()!["Felder"]!; // das letzte WJ zuerst
		// Amounts are written with a decimal comma and no trailing zeros, so 238.5m becomes
		// "238,5". Dates keep the dd.MM.yyyy form they were given.
		Assert.Equal(("10001", "4400", "238,5", "10.01.2026", "RE-2", "Test RE-2"),
			((string?)erste["KONTO"], (string?)erste["GEGENKONTO"], (string?)erste["BETRAG"], (string?)erste["BELEGDATUM"], (string?)erste["BELEGNR"], (string?)erste["BUCHUNGSTEXT"]));

		// A reference date inside the latest fiscal year lists only that year's batch, which holds
		// only RE-2.
		var liste = fibu.GetBuchungsStapelListe(10001, new DateTime(2026, 3, 1));
		var stapel2026 = Assert.Single(liste);
		Assert.Equal(("Ausgangsrechnungen", 1), (stapel2026.Name, stapel2026.AnzahlBuchungen));
		var gelesen = fibu.GetBuchungsStapel(10001, stapel2026.ObjektId)!;
		var buchung = Assert.Single(gelesen.Buchungsaetze);
		Assert.Equal(("10001", "4400", 238.5m, "RE-2"), (buchung.Konto, buchung.Gegenkonto, buchung.Betrag, buchung.Belegnummer1));
		// An unknown batch ObjektId gives null.
		Assert.Null(fibu.GetBuchungsStapel(10001, 99));

		using var konten = new KK.Konten(Benutzer, Passwort);
		// On the account sheet of 4400 for the earlier year, RE-1, booked with 4400 on the Haben
		// side, shows as -119 with 10001 as the counter account.
		var blatt = konten.GetKontenblatt(10001, 4400, new DateTime(2025, 1, 1), new DateTime(2025, 12, 31), false);
		var zeile = Assert.Single(blatt);
		Assert.Equal((-119m, "10001", "RE-1"), (zeile.Betrag, zeile.Gegenkonto, zeile.Belegnummer_1));
		// With the last argument true, a range ending before RE-1's month is empty, while a range
		// across the year boundary finds RE-1.
		Assert.Empty(konten.GetKontenblatt(10001, 4400, new DateTime(2025, 1, 1), new DateTime(2025, 11, 30), true));
		Assert.Equal("RE-1", Assert.Single(konten.GetKontenblatt(10001, 4400, new DateTime(2025, 12, 1), new DateTime(2026, 1, 31), true)).Belegnummer_1);
	}

	[Fact]
	public void Konten_ImportNeuerDebitoren_NaechsteFreieNummerUndSucheSehenSie()
	{
		using var umgebung = new Umgebung();
		using var konten = new KK.Konten(Benutzer, Passwort);
		// 10001 is taken, so 10000 is the first free debtor number. After 10000 is imported below,
		// the next free number becomes 10002.
		Assert.Equal(10000, konten.GetNaechsteFreieKontonummer(10001, KontoArt.Debitoren));
		Assert.Equal(1, konten.GetNaechsteFreieKontonummer(10001, KontoArt.Sachkonten));
		// The overload with a start number skips the occupied 1200 and returns 1201.
		Assert.Equal(1201, konten.GetNaechsteFreieKontonummer(10001, 1200));

		var ergebnis = konten.SetKonten(new KK.Models.Import.KontoStapel
		{
			AddisonMandantId = 10001, TempPfad = umgebung.ImportOrdner, Encoding = System.Text.Encoding.UTF8,
			AddisonKontos = [new() { Konto = 10000, Bezeichnung = "Kunde Gamma AG", Ort = "Bonn" }, new() { Konto = 0, Bezeichnung = "ohne Nummer" }],
		});

		// Only the Gamma line is written; the entry with Konto 0 is reported as an error
		// mentioning Kontonummer.
		Assert.Equal(1, ergebnis.ZaehlerZeilen);
		Assert.Contains(ergebnis.ImportRueckMeldungen, r => r.Art == FehlerArten.Error && r.Rueckmeldung.Contains("Kontonummer"));
		Assert.True(konten.KontonummerExistiert(10001, 10000));
		// 10002 does not exist yet, so the check restricted to debtors is false.
		Assert.False(konten.KontonummerExistiert(10001, 10002, KontoArt.Debitoren));
		Assert.Equal(10002, konten.GetNaechsteFreieKontonummer(10001, KontoArt.Debitoren));
		// The debtor numbers come back ascending and include the one just imported.
		Assert.Equal(new long[] { 10000, 10001 }, konten.GetAlleMandantenKontonummern(10001, KontoArt.Debitoren));
		JsonNode konto = Assert.Single(umgebung.AddisonImporte())!["Felder"]!;
		Assert.Equal(("Kunde Gamma AG", "Bonn"), ((string?)konto["BEZEICHNUNG"], (string?)konto["ORT"]));
	}

	[Fact]
	public void Personal_NaechsteNummer_XmlImport_LohnbewegungUndLesen()
	{
		using var umgebung = new Umgebung();
		using var personal = new KK.Personal(Benutzer, Passwort);
		int nummer = personal.GetNaechsteFreiePersonalNummer(10001);
		// 1 and 2 already exist (the reader test sees them), so the next free number is 3.
		Assert.Equal(3, nummer);
		var import = new KK.Models.PersonalImport();
		import.Container.Add(new KK.Models.Container
		{
			MandantPerson = { Firma = 10001, PersonId = nummer, AbrechnungsMonat = new DateTime(2026, 1, 1) },
			Person = { Vorname = "Tom", Name = "Kraus", Strasse = "Ring 2", Ort = "Bonn" },
		});
		string xmlPfad = Path.Combine(umgebung.ImportOrdner, "person.xml");

		// The import model is turned into an XML document, saved and passed by path; SetPerson
		// returns an empty string when it has nothing to report.
		personal.GetPersonToXml(import).Save(xmlPfad);
		Assert.Equal(string.Empty, personal.SetPerson(xmlPfad));

		using var lohn = new KK.Lohn(Benutzer, Passwort);
		var liste = new KK.Models.Import.Lohn.Liste { MandantNummer = 10001, Nummer = (uint)nummer, AbrechnungsZeitraum = new DateTime(2026, 1, 1) };
		liste.Lohnarten.Add(new() { Konto = "1000", EinheitId = 5, Wert = "2800" });
		liste.Lohnarten.Add(new() { Konto = "1100", EinheitId = 2, Wert = "0" });
		// The list is tied to the new person through MandantNummer, Nummer and the billing month
		// used for the person import.
		Assert.True(lohn.ImportLohnListe([liste]));
		Assert.Equal(1, lohn.ImportZaehler);

		var kraus = Assert.Single(personal.GetPersonen(10001), p => p.Nummer == nummer);
		Assert.Equal(("Kraus", "Tom", "Bonn"), (kraus.Name, kraus.Adresse.Vorname, kraus.Adresse.Ort));
		// LetztesGehalt holds a single entry with 2800 and the billing month, although two wage
		// types were imported.
		Assert.Equal((2800d, new DateTime(2026, 1, 1)), (Assert.Single(kraus.LetztesGehalt).Betrag, kraus.LetztesGehalt[0].MonatsDatum));
		// Once 3 is taken, the next free personnel number is 4.
		Assert.Equal(4, personal.GetNaechsteFreiePersonalNummer(10001));
	}

	[Fact]
	public void Kanzlei_NameAusAddison_UnbekannteNummerNull()
	{
		using var umgebung = new Umgebung();
		using var kanzlei = new KK.Kanzlei(Benutzer, Passwort);

		var k = kanzlei.GetKanzlei(1);
		Assert.Equal(("Steuerkanzlei Beispiel", "Partnerschaft mbB"), (k.Name1, k.Name2));
		// An unknown Kanzlei number gives null.
		Assert.Null(kanzlei.GetKanzlei(2));
	}
}

/// <summary>What an ADDISON reader reads goes through the API client to the server and is read back.</summary>
[Collection("TaxPilot")]
public class AddisonNachApiTests
{
	[Fact]
	public async Task DebitorenKreditoren_GelesenHochgeladenUndZurueckgelesen_MitUpdateDatumUndStammdaten()
	{
		using var umgebung = new Umgebung();
		var daten = AddisonLeserTests.Behaelter(umgebung, "10001");
		new Leser.DebitorenKreditorenLeser(daten).LeseDebitorenKreditoren();
		// Both API clients use the same LoginDaten from the environment.
		var kunden = new LogikCS.RalvitixApi.FirmenKunden(umgebung.LoginDaten);
		var firmen = new LogikCS.RalvitixApi.Firmen(umgebung.LoginDaten);
		// Before any upload, the update-date check is expected to be false.
		Assert.False(await firmen.CheckUpdateDatumDebitorenKreditorenAsync(DateTime.Now));

		Assert.True(await kunden.SetDebitorenKreditorenAsync("10001", daten.DebitorenKreditoren));
		Assert.True(await firmen.SetUpdateDatumDebitorenKreditorenAsync(DateTime.Now));

		// The server-side Id of the firm customer is looked up by customer number, and reads then
		// use it.
		long id = (await kunden.GetFirmenKundenMitKundenNummerAsync("10001")).Id;
		var gelesen = await kunden.GetDebitorenKreditorenAsync(id);
		Assert.Equal(new[] { ("10001", "Kunde Alpha KG"), ("70001", daten.DebitorenKreditoren[1].Bezeichnung) }, gelesen.Select(d => (d.KontoNummer, d.Bezeichnung)));
		Assert.True(await firmen.CheckUpdateDatumDebitorenKreditorenAsync(DateTime.Now));
		Assert.True(await kunden.SetDebitorenKreditorenAsync("10001", daten.DebitorenKreditoren.Take(1).ToList())); // replaces the earlier upload
		Assert.Single(await kunden.GetDebitorenKreditorenAsync(id));
		// Uploading for an unknown customer number returns false, and LastError keeps the HTTP
		// status 404.
		Assert.False(await kunden.SetDebitorenKreditorenAsync("99999", daten.DebitorenKreditoren));
		Assert.Equal(404, kunden.LastError.StatusCode);

		// master data: what SetFirmenKundeStammdaten stores, GetFirmenKundeStammdaten reads
		Assert.True(await kunden.SetFirmenKundeStammdatenAsync(new FirmenKundenStammdatenRequest { Id = id, Name = "Bäckerei Beispiel GmbH", Steuernummer = "214/5678/0001" }));
		var stamm = await kunden.GetFirmenKundeStammdatenAsync(1, "10001");
		// The master data read back carry the Id used when writing and the stored tax number.
		Assert.Equal((id, "214/5678/0001"), (stamm.Id, stamm.Steuernummer));
	}
}
