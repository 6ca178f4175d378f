/*
 * Tests for the TaxPilot master data export and the booking import against a seeded Umgebung,
 * whose API state and import target are inspected after each call. The export sends clients with
 * their fiscal years and runs once per day; the import reads DATEV files from the import folder,
 * writes accounts and bookings, reports counters to the API and removes processed files. Both
 * classes share the "TaxPilot" collection, so xUnit runs them one after another and never
 * alongside the invoicing tests.
 */
using System.Text.Json.Nodes;
using TaxPilot_Service.TaxPilotServices;

namespace Ralvitix.Tests;

[Collection("TaxPilot")]
public class TaxPilotStammdatenTests
{
	[Fact]
	public void StammdatenExport_SendetMandantenMitWirtschaftsjahren_UndLaeuftNurEinmalAmTag()
	{
		using var umgebung = new Umgebung();

		// The return value is the number of clients sent: one active and one inactive.
		int anzahl = new TaxPilotStammdaten(umgebung.LoginDaten).StammdatenExport();

		Assert.Equal(2, anzahl);
		JsonObject mandanten = umgebung.ApiZustand()["Mandanten"]!.AsObject();
		JsonObject aktiv = mandanten["10001"]!.AsObject();
		Assert.Equal("MUSTERBAU", (string?)aktiv["KurzName"]);
		Assert.Equal("buchhaltung@musterbau.example", (string?)aktiv["Mail"]);
		// Fiscal years are expected newest first.
		Assert.Equal(new[] { "2026-01-01T00:00:00", "2025-01-01T00:00:00" }, aktiv["Wirtschaftsjahre"]!.AsArray().Select(w => (string?)w!["Beginn"]));
		Assert.Equal("Bernd", (string?)aktiv["AnsprechpartnerFibu"]!["Vorname"]);
		Assert.False((bool)mandanten["10002"]!["IstAktiv"]!);
		Assert.Empty(mandanten["10002"]!["Wirtschaftsjahre"]!.AsArray());

		// A second export on the same day sends nothing.
		Assert.Equal(0, new TaxPilotStammdaten(umgebung.LoginDaten).StammdatenExport());
	}

	[Fact]
	public void FirmaNichtFreigeschaltetOderOhneDirektImport_ExportiertUndImportiertNichts()
	{
		// With the firm disabled, neither export nor import may run, and the file must stay in the
		// folder.
		using (var gesperrt = new Umgebung(seed => seed["Firmen"]![0]!["Status"] = false))
		{
			gesperrt.Beispiel("EXTF_Buchungsstapel_10001.csv");
			Assert.Equal(0, new TaxPilotStammdaten(gesperrt.LoginDaten).StammdatenExport());
			Assert.Equal(0, new TaxPilotImporte(gesperrt.LoginDaten).Import());
			Assert.Empty(gesperrt.ApiZustand()["Mandanten"]!.AsObject());
			Assert.True(File.Exists(Path.Combine(gesperrt.ImportOrdner, "EXTF_Buchungsstapel_10001.csv")));
		}
		// Without direct import, the import also does nothing.
		using (var ohneDirektImport = new Umgebung(seed => seed["Firmen"]![0]!["DirektImport"] = false))
		{
			ohneDirektImport.Beispiel("EXTF_Buchungsstapel_10001.csv");
			Assert.Equal(0, new TaxPilotImporte(ohneDirektImport.LoginDaten).Import());
			Assert.True(File.Exists(Path.Combine(ohneDirektImport.ImportOrdner, "EXTF_Buchungsstapel_10001.csv")));
		}
	}

	[Fact]
	public void Import_OhneDateien_LiefertNull()
	{
		using var umgebung = new Umgebung();

		Assert.Equal(0, new TaxPilotImporte(umgebung.LoginDaten).Import());
		Assert.Empty(umgebung.AddisonImporte());
	}
}

[Collection("TaxPilot")]
public class TaxPilotImportTests
{
	[Fact]
	public void Import_BuchungsstapelUndDebitorenKreditoren_LandenInAddison_ZaehlerAnDerApi_DateienWeg()
	{
		using var umgebung = new Umgebung();
		foreach (string name in new[] { "EXTF_Buchungsstapel_10001.csv", "EXTF_Buchungsstapel_10001.xml", "RE-2025-001.pdf", "EXTF_DebitorenKreditoren_10001.csv" })
			umgebung.Beispiel(name);
		// The copy has a name that matches only the document number, which tests the second way of
		// finding a receipt.
		File.Copy(Path.Combine(umgebung.ImportOrdner, "RE-2025-001.pdf"), Path.Combine(umgebung.ImportOrdner, "ER-77.pdf")); // Beleg nur über die Belegnummer gefunden

		int anzahl = new TaxPilotImporte(umgebung.LoginDaten).Import();

		JsonArray importe = umgebung.AddisonImporte();
		var konten = importe.Where(i => (string?)i!["Art"] == "KONTO").ToList();
		var buchungen = importe.Where(i => (string?)i!["Art"] == "BUCHUNG").ToList();
		Assert.Equal(new[] { "10000", "70000" }, konten.Select(k => (string?)k!["Felder"]!["KONTO"]));
		Assert.Equal(("München", "DE111111111"), ((string?)konten[0]!["Felder"]!["ORT"], (string?)konten[0]!["Felder"]!["USTID"])); // EU-Land und EU-UStID
		Assert.Equal(3, buchungen.Count);
		JsonNode erste = buchungen[0]!["Felder"]!;
		Assert.Equal("RE-2025-001", (string?)erste["BELEGNR"]);
		Assert.Equal("119,00", (string?)erste["BETRAG"]);
		Assert.Equal("8400", (string?)erste["GEGENKONTO"]);
		Assert.Equal("3f2504e04f8911d39a0c0305e82c3301.pdf", (string?)erste["BELEGLINK"]);
		// A credit entry arrives as a negative amount.
		Assert.Equal("-23,80", (string?)buchungen[2]!["Felder"]!["BETRAG"]);
		Assert.Equal("ER-77.pdf", (string?)buchungen[2]!["Felder"]!["BELEGLINK"]);
		Assert.Equal(3 + 1, anzahl);

		JsonArray zaehler = umgebung.ApiZustand()["Zaehler"]!.AsArray();
		Assert.Equal(new[] { 1, 3 }, zaehler.Select(z => (int)z!["AnzahlImporte"]!).OrderBy(x => x));
		// All counters are reported under topic 14.
		Assert.All(zaehler, z => Assert.Equal(14, (int)z!["ZaehlerThemenId"]!));
		// Processed CSV files are removed from the import folder.
		Assert.Empty(Directory.GetFiles(umgebung.ImportOrdner, "*.csv"));
	}

	[Fact]
	public void Import_BuchungenInZweiWirtschaftsjahren_JedeZeileEinmal()
	{
		using var umgebung = new Umgebung();
		string datei = Path.Combine(umgebung.ImportOrdner, "EXTF_Buchungsstapel_10001.csv");
		umgebung.Beispiel("EXTF_Buchungsstapel_10001.csv");
		var enc = System.Text.Encoding.GetEncoding(1252);
		string[] zeilen = File.ReadAllLines(datei, enc);
		// The header's fiscal year and date range are moved so that the file spans December 2025
		// to January 2026.
		zeilen[0] = zeilen[0].Replace(";20250101;4;20250101;20250131;", ";20250701;4;20251201;20260131;");
		// The second record's date becomes 1512, so one booking falls in each fiscal year.
		zeilen[2] = zeilen[2].Replace(";1501;", ";1512;");
		// Header, column titles and two records are kept.
		File.WriteAllLines(datei, zeilen.Take(4), enc);

		new TaxPilotImporte(umgebung.LoginDaten).Import();

		var daten = umgebung.AddisonImporte().Where(i => (string?)i!["Art"] == "BUCHUNG").Select(i => (string?)i!["Felder"]!["BELEGDATUM"]).ToList();
		Assert.Equal(2, daten.Count);
		Assert.Single(daten, d => d!.Contains("2025"));
		Assert.Single(daten, d => d!.Contains("2026"));
	}

	[Fact]
	public void Import_DateiOhneImportierteSaetze_BleibtLiegen()
	{
		using var umgebung = new Umgebung();
		string datei = Path.Combine(umgebung.ImportOrdner, "EXTF_Buchungsstapel_10001.csv");
		umgebung.Beispiel("EXTF_Buchungsstapel_10001.csv");
		var enc = System.Text.Encoding.GetEncoding(1252);
		// A file without records yields no bookings and is left in place.
		File.WriteAllLines(datei, File.ReadAllLines(datei, enc).Take(2), enc); // nur Kopf und Überschriften

		Assert.Equal(0, new TaxPilotImporte(umgebung.LoginDaten).Import());
		Assert.True(File.Exists(datei));
	}

	[Fact]
	public void Import_EncodingNichtVonDerApi_NimmtStandardUndLoggtAnDieApi()
	{
		// Without a global encoding in the API, the import must fall back to a default, still read
		// umlauts correctly, and log the 404 response to the API.
		using var umgebung = new Umgebung(seed => seed.Remove("GlobalEncoding"));
		umgebung.Beispiel("EXTF_DebitorenKreditoren_10001.csv");

		new TaxPilotImporte(umgebung.LoginDaten).Import();

		JsonNode eintrag = Assert.Single(umgebung.ApiZustand()["Loggings"]!.AsArray())!;
		Assert.Equal(3, (int)eintrag["LoggingsThemenId"]!);
		Assert.Equal("1001", (string?)eintrag["Anwender"]);
		Assert.Contains("Kein globales Encoding", (string?)eintrag["Text"]);
		Assert.Contains("404", (string?)eintrag["Text"]);
		Assert.Equal("München", (string?)umgebung.AddisonImporte().First()!["Felder"]!["ORT"]);
	}
}
