using System.Text;
using System.Text.Json.Nodes;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Konverter;

namespace Ralvitix.Tests;

/// <summary>
/// Konverter nach DATEV: je Gruppe ein Lauf durch den echten Konstruktor (Api-Stand-in), geprüft wird der EXTF-Buchungsstapel im Ordner Fertig.
/// </summary>
[Collection("TaxPilot")]
public class KonverterTests
{
	/// <summary>Parser so, wie ihn der Warteschlangen-Dienst füllt: Datei, Encoding, Ordner, Api-Zugang (Mandant 10001).</summary>
	internal static vFirmenZuParser Parser(Umgebung u, string datei, string parserName, string trenner = ";")
	{
		string empfang = Path.Combine(u.Ordner, "Empfang");
		Directory.CreateDirectory(empfang);
		string pfad = Path.Combine(empfang, datei);
		File.Copy(Path.Combine(AppContext.BaseDirectory, "Daten", "Konverter", datei), pfad, true);
		var parser = new vFirmenZuParser
		{
			FirmenId = 1, FirmenNummer = "1001", FirmenDatenArchivierung = true, FirmenKundenId = 1, FirmenKundenKundenNummer = "10001", FirmenKundenKurzbezeichnung = "Bäckerei Beispiel",
			ParserName = parserName, ParserTrenner = trenner, ParserZeilenIgnorieren = 0, Encoding = Encoding.UTF8,
			ApiUrl = u.LoginDaten.Url, ApiLogin = u.LoginDaten.Login, ApiPasswort = u.LoginDaten.Password, ApiFirmenNummer = u.LoginDaten.FirmenNummer,
			AktuelleDatei = new Warteschlange
			{
				Id = 1, FirmenId = 1, KundenId = 1, DateiNameOriginal = datei, DateiPfad = pfad,
				FirmenKunden = new FirmenKunden { Id = 1, KundenNummer = "10001", Kurzbezeichnung = "Bäckerei Beispiel" },
			},
		};
		parser.WarteschlangenPfade.Empfang = empfang;
		parser.WarteschlangenPfade.Fertig = Path.Combine(u.Ordner, "Fertig", Path.GetFileNameWithoutExtension(datei));
		parser.WarteschlangenPfade.Archiv = Path.Combine(u.Ordner, "Archiv");
		parser.WarteschlangenPfade.AusgangsBelege = Path.Combine(u.Ordner, "Belege");
		return parser;
	}

	/// <summary>Die geschriebene EXTF-Datei: Kopfzeile und Datenzeilen (ohne Anführungszeichen).</summary>
	internal static (string[] Kopf, List<string[]> Zeilen) Extf(vFirmenZuParser parser)
	{
		string datei = Assert.Single(Directory.GetFiles(parser.WarteschlangenPfade.Fertig, "EXTF_*"));
		if (datei.EndsWith(".zip"))
		{
			string ordner = Path.Combine(Path.GetDirectoryName(datei)!, "entpackt");
			System.IO.Compression.ZipFile.ExtractToDirectory(datei, ordner);
			datei = Assert.Single(Directory.GetFiles(ordner, "EXTF_*.csv"));
		}
		string[] zeilen = File.ReadAllLines(datei, Encoding.GetEncoding(1252));
		static string[] Felder(string z) => z.Split(';').Select(f => f.Trim('"')).ToArray();
		Assert.Equal(125, Felder(zeilen[1]).Length);
		return (Felder(zeilen[0]), zeilen.Skip(2).Select(Felder).ToList());
	}

	/// <summary>Seed mit weiteren Kontoeigenschaften (in SKR03 und SKR04 dasselbe Konto), wie sie die Konverter nachschlagen.</summary>
	internal static Action<JsonObject> Konten(params (string Name, int Wert)[] konten) => seed =>
	{
		JsonArray eigenschaften = seed["KontenEigenschaften"]!.AsArray(), werte = seed["Konten"]!.AsArray();
		int id = eigenschaften.Max(e => (int)e!["Id"]!), kontoId = werte.Max(k => (int)k!["Id"]!);
		foreach (var (name, wert) in konten)
		{
			eigenschaften.Add(new JsonObject { ["Id"] = ++id, ["Name"] = name, ["KontoArtId"] = 1 });
			foreach (int rahmen in new[] { 1, 2 })
				werte.Add(new JsonObject { ["Id"] = ++kontoId, ["KontenrahmenId"] = rahmen, ["KontoEigenschaftId"] = id, ["Wert"] = wert });
		}
	};

	/// <summary>Führt einen Konverter über die Beispieldatei aus und gibt die Sätze kurz zurück: Umsatz|S/H|Konto|Gegenkonto|BU|Belegdatum|Belegfeld 1.</summary>
	internal static List<string> Lauf(Umgebung u, string datei, Func<vFirmenZuParser, DatevBase> konverter, Action<vFirmenZuParser>? einstellen = null)
	{
		var parser = Parser(u, datei, Path.GetFileNameWithoutExtension(datei));
		einstellen?.Invoke(parser);
		DatevBase k = konverter(parser);
		Assert.True(parser.AktuelleDatei.Verarbeitet, datei + ": " + k.Daten.Protokoll);
		return Extf(parser).Zeilen.Select(z => string.Join("|", z[0], z[1], z[6], z[7], z[8], z[9], z[10])).ToList();
	}

	[Fact]
	public void Portokasse_SchreibtBuchungsstapelInFertig_MitKopfZaehlerUndArchiv()
	{
		using var u = new Umgebung();
		var parser = Parser(u, "portokasse.csv", "Portokasse");

		new PortokasseZahlungen(parser);

		var (kopf, zeilen) = Extf(parser);
		Assert.Equal(new[] { "EXTF", "700", "21", "Buchungsstapel", "12" }, kopf[..5]);
		Assert.Equal("10001", kopf[11]);
		Assert.Equal(new[] { "20250101", "4", "20250203", "20250205" }, kopf[12..16]);
		Assert.Equal("4", kopf[26]); // SKR04 im Wirtschaftsjahr 2025
		Assert.Equal(2, zeilen.Count);
		// Umsatz, S/H, WKZ, …, Konto, Gegenkonto, BU, Belegdatum, Belegfeld 1
		Assert.Equal(new[] { "12,50", "S", "EUR" }, zeilen[0][..3]);
		Assert.Equal(new[] { "1796", "1472", "", "0302", "A-1001" }, zeilen[0][6..11]);
		Assert.Equal("", zeilen[0][100]); // Erlöskonto (Anzahlungen) bleibt leer (0 wäre ein Konto)
		Assert.Equal(new[] { "50,00", "S", "1796", "1472", "", "0502", "A-1002" }, new[] { zeilen[1][0], zeilen[1][1], zeilen[1][6], zeilen[1][7], zeilen[1][8], zeilen[1][9], zeilen[1][10] });

		Assert.True(parser.AktuelleDatei.Verarbeitet);
		Assert.False(File.Exists(parser.AktuelleDatei.DateiPfad));
		Assert.True(File.Exists(Path.Combine(parser.WarteschlangenPfade.Archiv, "portokasse.csv")));
		JsonObject zaehler = u.ApiZustand()["Zaehler"]!.AsArray().Single()!.AsObject();
		Assert.Equal(2, (int)zaehler["AnzahlImporte"]!);
		Assert.Equal("10001", (string?)zaehler["FirmenKundenNummer"]);
	}

	[Fact]
	public void RalvitixStandardErloese_ErloeskontoSteuerschluesselUndOss_JeLandUndKunde_MitBelegPaket()
	{
		using var u = new Umgebung();
		var parser = Parser(u, "ralvitix_erloese.json", "RalvitixStandardErloese");
		Directory.CreateDirectory(parser.WarteschlangenPfade.AusgangsBelege);
		File.Copy(Path.Combine(AppContext.BaseDirectory, "Daten", "Konverter", "RE-1.pdf"), Path.Combine(parser.WarteschlangenPfade.AusgangsBelege, "RE-1.pdf"));

		new RalvitixStandardErloese(parser);

		var (kopf, zeilen) = Extf(parser);
		Assert.Equal(new[] { "20250101", "4", "20250301", "20250301" }, kopf[12..16]);
		// Umsatz, S/H | Konto, Gegenkonto, BU | Belegfeld 1 | EU-Land u. UStID, EU-Steuersatz (Spalten 40/41)
		string[] Satz(string[] z) => new[] { z[0], z[1], z[6], z[7], z[8], z[10], z[39], z[40] };
		Assert.Equal(new[] { "119,00", "S", "10000", "4400", "3", "RE-1", "", "" }, Satz(zeilen[0]));          // Inland 19 %
		Assert.Equal(new[] { "120,00", "S", "10000", "4321", "240", "RE-2", "FR", "20" }, Satz(zeilen[1]));    // OSS, eigenes Konto FR
		Assert.Equal(new[] { "60,00", "S", "10000", "4320", "240", "RE-3", "AT", "20" }, Satz(zeilen[2]));     // OSS, Sammelkonto OSS_EU_B2C
		Assert.Equal(new[] { "50,00", "S", "10000", "4339", "", "RE-4", "", "" }, Satz(zeilen[3]));            // Drittland mit eigenem Konto CH
		Assert.Equal(new[] { "40,00", "S", "10000", "4120", "", "RE-5", "", "" }, Satz(zeilen[4]));            // Drittland, allgemeines Konto
		Assert.Equal(new[] { "100,00", "S", "10000", "4125", "", "RE-6", "NL123456789B01", "" }, Satz(zeilen[5])); // ig. Lieferung
		Assert.Equal(new[] { "10,70", "H", "10000", "4300", "2", "RE-7", "", "" }, Satz(zeilen[6]));           // Gutschrift 7 %
		Assert.Equal(new[] { "50,00", "H", "10000", "4339", "", "RE-8", "", "" }, Satz(zeilen[7]));            // Stornorechnung ohne Positionen

		// Beleg: Beleglink BEDI im Satz, document.xml und PDF im Paket
		string ordner = Path.Combine(parser.WarteschlangenPfade.Fertig, "entpackt");
		Assert.StartsWith("BEDI ", zeilen[0][19]);
		var index = ToolsAllgemein.ReadXmlIndexFromFile(ordner);
		Assert.Equal("RE-1.pdf", Assert.Single(index).BelegName);
		Assert.Equal(zeilen[0][19], "BEDI " + index[0].Guid);
		Assert.True(File.Exists(Path.Combine(ordner, "RE-1.pdf")));
		Assert.Equal(1, (int)u.ApiZustand()["Zaehler"]![0]!["AnzahlBelege"]!);
	}

	[Fact]
	public void OhneWirtschaftsjahr_WirdDieDateiUebersprungen_UndKontenWechselnMitDemWirtschaftsjahr()
	{
		using var u = new Umgebung(seed => seed["KontenZuweisungen"] = new JsonArray(new JsonObject
		{
			["Id"] = 1, ["KontenId"] = 7, ["FirmenId"] = 1, ["FirmenKundenId"] = 1, ["Wert"] = 8401, ["GueltigAb"] = "2024-01-01T00:00:00", ["GueltigBis"] = "2024-12-31T00:00:00",
		}));
		var ohne = Parser(u, "ralvitix_ohne_wj.json", "RalvitixStandardErloese");

		var konverter = new RalvitixStandardErloese(ohne);

		Assert.False(Directory.Exists(ohne.WarteschlangenPfade.Fertig) && Directory.GetFiles(ohne.WarteschlangenPfade.Fertig).Length > 0);
		Assert.True(File.Exists(ohne.AktuelleDatei.DateiPfad));
		Assert.False(ohne.AktuelleDatei.Verarbeitet);
		Assert.Contains("Kein Wirtschaftsjahr für das Datum 01.05.2023", konverter.Daten.Protokoll.ToString());

		// Kontenrahmen je Wirtschaftsjahr (2024 SKR03, 2025 SKR04) und Zuweisung des Kunden mit Gültigkeit (Konto 7 = DE_Erlöse_Voll SKR03)
		var ermittler = new Ralvitix.LogikCS.Tools.Kontenermittler(1, 1, u.LoginDaten);
		Assert.Equal(8401, ermittler.GetKontoByProperty("DE_Erlöse_Voll", new DateTime(2024, 6, 1)));
		Assert.Equal(4400, ermittler.GetKontoByProperty("DE_Erlöse_Voll", new DateTime(2025, 6, 1)));
		Assert.Throws<ArgumentException>(() => ermittler.GetKontoByProperty("GibtEsNicht", new DateTime(2025, 6, 1)));
		Assert.Throws<ArgumentException>(() => ermittler.GetKontoByProperty("DE_Erlöse_Voll", new DateTime(2023, 6, 1)));
	}

	[Fact]
	public void Zahlungsdienstleister_BuchenZahlungGebuehrUndAuszahlung()
	{
		using var u = new Umgebung(Konten(("Bank_PayPal", 1811), ("sollKontoPaypal", 10020), ("Bank_Check24", 1812), ("Concardis_Kreditkarte", 1813), ("netsease_visa", 1814),
			("netsease_gebuehren", 6856), ("SollkontoBank", 10030), ("Bank_Klarna", 1815), ("sollKontoKlarna", 10040), ("Bank_Mollie", 1816), ("SollKontoMollie", 10050),
			("Bank_Scalapay", 1817), ("sollKontoScalapay", 10060), ("Bank_Stripe", 1818), ("sollKontoStripe", 10070), ("kreditkarte", 1819), ("netsease_master", 1820), ("habenKonto", 1827), ("sollKontoCheck24", 10090)));
		// Umsatz|S/H|Konto|Gegenkonto|BU|Belegdatum|Belegfeld 1; Gebühren gegen "Gebühren" (6855), Auszahlungen gegen Banktransit (1460)
		Assert.Equal(new[] { "100,00|S|1811|10020||0302|RE-100", "2,49|H|1811|6855||0302|RE-100", "50,00|H|1811|1460||0402|TX-P2" },
			Lauf(u, "paypal.csv", p => new PaypalZahlungen(p)));
		// Check24: eine Sammelbuchung Umsatz gegen das Personenkonto und eine für die Marktgebühren gegen "Gebühren"
		Assert.Equal(new[] { "178,50|S|1812|10090", "17,85|S|6855|1812" }, Lauf(u, "check24.csv", p => new Check24Zahlungen(p)).Select(z => string.Join("|", z.Split('|')[..4])));
		Assert.Equal(new[] { "49,90|S|1814|1813||0302|B-1", "0,45|S|6856|1814||0302|B-1" }, Lauf(u, "concardis.csv", p => new ConcardisViveumZahlungen(p)));
		Assert.Equal(new[] { "250,00|S|10030|10000||1002|B-200" }, Lauf(u, "easycredit.csv", p => new EasyCreditZahlungen(p)));
		Assert.Equal(new[] { "80,00|S|1815|10040||0502|K-1", "1,20|H|1815|6855||0502|K-1", "30,00|H|1815|10040||0602|K-2", "0,50|S|1815|6855||0602|K-2" },
			Lauf(u, "klarna.csv", p => new KlarnaZahlungen(p)));
		Assert.Equal(new[] { "100,00|S|1816|10050||0702|tr_1", "20,00|S|10050|1816||0802|re_1", "2,90|H|1816|6855||0802|Gebuehren Februar",
			"100,00|H|1816|1460||1002|creditcard", "20,00|S|1816|1460||1002|refund", "2,90|S|1816|1460||1002|gebuehren" }, Lauf(u, "mollie.csv", p => new MollieZahlungen(p)));
		// ältere Mollie-Ausfuhr: Typ als Belegfeld 1, Vorzeichen bestimmt S/H, Konto aus habenKonto, Gegenkonto der Debitor aus sollKonto
		Assert.Equal(new[] { "49,90|S|1827|10000||1402|Zahlung", "10,00|H|1827|10000||1502|Erstattung" }, Lauf(u, "molli.csv", p => new MolliZahlungen(p)));
		Assert.Equal(new[] { "150,00|S|1817|10060||0902|SP-1", "4,50|H|1817|6855||0902|SP-1" }, Lauf(u, "scalapay.csv", p => new ScalapayZahlungen(p)));
		Assert.Equal(new[] { "59,00|S|1818|10070||1102|1001", "1,20|H|1818|6855||1102|1001", "57,80|H|1818|1460||1202|" }, Lauf(u, "stripe.csv", p => new StripeZahlungen(p)));
		Assert.Equal(new[] { "35,00|S|1820|1819||1302|ORD-77", "35,00|S|1819|1820||1402|ORD-78" }, Lauf(u, "viveum.csv", p => new ViveumZahlungen(p)));
	}

	[Fact]
	public void Rechnungsprogramme_EasybillUndSevDesk_ErloeseUndZahlungen()
	{
		using var u = new Umgebung(Konten(("Bank_PayPal", 1811), ("sollKontoPaypal", 10020), ("Bank_SevDesk", 1821), ("Bank_Shopify", 1822), ("sollKontoShopify", 10080)));
		// Erlöse: Debitor an Erlöskonto mit Steuerschlüssel aus Satz und Ländern (Rückgabe "return" im Text → Haben; FR→FR im anderen EU-Land steuerbar)
		Assert.Equal(new[] { "119,00|S|10020|4400|3|1003|PP-9", "60,00|H|10000|4331|241|1103|EB-2" }, Lauf(u, "easybill_erloese.csv", p => new EasyBillErloese(p)));
		Assert.Equal(new[] { "119,00|S|10020|1811||0803|PP-1", "59,50|S|10000|1822||0903|MAN-1" }, Lauf(u, "easybill_zahlungen.csv", p => new EasyBillZahlungen(p)));
		// SevDesk: Steuersatz aus Netto/Steuer zurückgerechnet (19 % / 7 %), Datum auch ISO mit Zeitzone
		Assert.Equal(new[] { "119,00|S|10000|4400|3|0403|SD-1", "53,50|S|10000|4300|2|0503|SD-2" }, Lauf(u, "sevdesk_erloese.csv", p => new SevDeskErloese(p)));
		// Zahlungen: Vorzeichen bestimmt die Richtung Bank/Debitor
		Assert.Equal(new[] { "119,00|S|1821|10000||0603|T1", "20,00|S|10000|1821||0703|T2" }, Lauf(u, "sevdesk_zahlungen.csv", p => new SevDeskZahlungen(p)));
	}

	[Fact]
	public void Branchenloesungen_KasseMarktplatzAutohausKlinikLohn()
	{
		using var u = new Umgebung(Konten(("Bank_KlinikOS", 1823), ("KlinikOS_Verrechnungsstelle", 1824), ("Erloese_KlinikOS_Heilbehandlung_stfr", 4185), ("Erloesminderung_KlinikOS", 4730),
			("Aufwand_KlinikOS_Abrechnungsgebuehr", 6857), ("sollKontoKlinikOS", 10090), ("Erloese_KlinikOS_19", 4401), ("Baum_Sollkonto", 1825), ("Baum_HabenForderung", 1826),
			("Baum_HabenAbZusetzungen", 1827), ("Baum_HabenVerrechnungen", 1828), ("Baum_HabenGebuehren", 6858)));
		List<string[]> Datei(DatevBase k, string praefix) => File.ReadAllLines(k.ErgebnisDateien.Single(d => Path.GetFileName(d).StartsWith(praefix)), Encoding.GetEncoding(1252))
			.Select(z => z.Split(';').Select(f => f.Trim('"')).ToArray()).ToList();
		// Lightspeed nur mit Kontenvorgabe der Firma 7
		Assert.Equal(new[] { "500,00|S|1462|4400||1403|LS-1", "7,50|S|6855|1462||1403|LS-1" }, Lauf(u, "lightspeed.csv", p => new LightspeedKasse(p), p => p.FirmenNummer = "7"));
		// ManoMano: Zahlung und Gebühr je Bestellung, Monatsausgleich der Gebühren und Bankübertrag zum Überweisungsdatum
		Assert.Equal(new[] { "80,00|H|60600|1760||1603|M-1", "9,60|H|1465|1760||1603|M-1", "9,60|H|90100|1465||2003|", "70,40|S|1466|1760||2003|" }, Lauf(u, "manomano.csv", p => new ManoManoZahlungen(p)));
		// Keyloop (|-getrennt, ohne Kopf): Steuerschlüssel aus VAT-Code/-Gruppe, 7-stellige Konten gekürzt, gegen Hilfskonto 1367
		Assert.Equal(new[] { "119,00|S|10010|1367|3|0403|4711", "119,00|H|8400|1367||0403|4711" }, Lauf(u, "keyloop_buchungen.csv", p => new KeyloopBuchungen(p)));
		// Klinik OS: steuerfrei / 19 % aus Netto und Steuer, Angebote nicht gebucht; Abrechnung der Verrechnungsstelle aufgeteilt
		Assert.Equal(new[] { "200,00|S|10090|4185|1|1703|R-1", "119,00|S|10090|4401|3|1803|R-2" }, Lauf(u, "klinikos_rechnungen.csv", p => new KlinikOSRechnungen(p)));
		Assert.Equal(new[] { "926,20|S|1823|1824|1|1503|A-1", "1000,00|S|1824|4185|1|1503|A-1", "50,00|S|4730|1824|1|1503|A-1", "23,80|S|6857|1824|9|1503|A-1", "1500,00|S|1823|1824|1|1603|A-2", "1500,00|S|1824|4185|1|1603|A-2" },
			Lauf(u, "klinikos_verrechnung.csv", p => new KlinikOSVerrechnungsstelle(p)));
		// Baum: Nachweise vor 2026 bleiben liegen
		Assert.Equal(new[] { "1500,00|S|1825|1826||1501|2026/01", "20,00|H|1825|1827||1501|2026/01", "35,70|S|1825|6858||1501|2026/01", "1500,00|S|1825|1826||3101|2026/02" }, Lauf(u, "baum.csv", p => new BaumAbrechnungsnachweise(p)));
		// MileTor: Konten aus der Datei, Storno mit umgekehrtem Vorzeichen
		Assert.Equal(new[] { "238,00|S|10010|8400||1903|MT-1", "238,00|H|10010|8400||2003|MT-1" }, Lauf(u, "miletor_buchungen.csv", p => new MileTorBuchungen(p)));
		Assert.Equal(new[] { "45,50|H|70010|4760||2103|PR-1" }, Lauf(u, "miletor_provisionen.csv", p => new MileTorProvisionen(p))); // PR-2 ohne Betrag: keine 0-Buchung

		// Stammdaten als EXTF Debitoren/Kreditoren: Unternehmen (Adressatentyp 2) und Person (1)
		var kunden = Datei(new MileTorKunden(Parser(u, "miletor_kunden.csv", "MileTorKunden")), "EXTF_DebKred_");
		Assert.Equal(new[] { "EXTF", "700", "16", "Debitoren/Kreditoren" }, kunden[0][..4]);
		Assert.Equal(new[] { "10010", "Autohaus Beispiel GmbH", "2" }, new[] { kunden[2][0], kunden[2][1], kunden[2][6] });
		Assert.Equal(new[] { "10011", "Huber", "Franz", "1", "Wien", "AT" }, new[] { kunden[3][0], kunden[3][3], kunden[3][4], kunden[3][6], kunden[3][18], kunden[3][19] });
		var keyloop = Datei(new KeyloopKunden(Parser(u, "keyloop_kunden.csv", "KeyloopKunden")), "EXTF_DebKred_");
		Assert.Equal(new[] { "10010", "Autohaus Beispiel GmbH", "10115", "Berlin", "info@autohaus.example" }, new[] { keyloop[2][0], keyloop[2][1], keyloop[2][17], keyloop[2][18], keyloop[2][32] });
		// USt-IdNr. in EU-Land und EU-UStID, erste Bankverbindung in IBAN-Nr. 1 und SWIFT-Code 1
		Assert.Equal(new[] { "DE", "123456789", "DE89370400440532013000", "COBADEFFXXX" }, new[] { keyloop[2][8], keyloop[2][9], keyloop[2][44], keyloop[2][46] });
		Assert.Equal(3, keyloop.Count);
		// Lohn im Ralvitix-Lohnformat (Personalnummer "1.050" → 1050)
		Assert.Equal(new[] { "1001;1050;200;10;;;01.03.2025;;;20;160,50;3250,00", "1001;1051;200;10;;;01.03.2025;;;20;7,50;12,34" },
			Datei(new GeoConLohn(Parser(u, "geocon_lohn.csv", "GeoConLohn")), "Lohn_").Select(z => string.Join(";", z)));
	}

	[Fact]
	public void Amazon_AbrechnungMitGebuehrenUndUebertrag()
	{
		using var u = new Umgebung(Konten(("Bank_AmazonDE", 1830), ("sollKontoAmazon", 10100), ("Amazonbank", 1831)));
		// Bestellung: Gebühren an "Gebühren", Umsatz gegen Debitor Amazon; Übertrag an Banktransit (Vorspann vor der Kopfzeile wird übersprungen)
		Assert.Equal(new[] { "7,49|H|1830|6855||0304|303-1", "49,90|H|10100|1830||0304|303-1", "42,41|H|1830|1460||0404|ABR-1" }, Lauf(u, "amazon.csv", p => new AmazonTransaktion(p)));
		// alte Abrechnung (Typ in Spalte 3): Gebühren- und Umsatzteil je Bestellung, Servicegebühr, Übertrag
		Assert.Equal(new[] { "3,00|H|1831|6855||0504|304-1", "20,00|S|1831|6855||0504|304-1", "39,00|H|1831|6855||0604|ABR-2", "17,00|H|1831|1460||0704|ABR-2" }, Lauf(u, "amazon_be.csv", p => new AmazonTransaktionBE(p)));
	}

	[Fact]
	public void Marktplaetze_EbayEtsyOtto()
	{
		using var u = new Umgebung(Konten(("Bank_ebay", 1840), ("sollKontoEbay", 10110), ("BankEtsy", 1841), ("SollKontoEtsy", 10120), ("Bank_OTTO", 1842), ("sollKontoOtto", 10130)));
		Assert.Equal(new[] { "6,50|H|1840|6855||2204|TX-E1", "50,00|S|1840|10110||2204|01-111", "20,00|H|1840|10110||2304|01-112" }, Lauf(u, "ebay.csv", p => new EbayZahlungen(p)));
		// Etsy-Auszug: Beträge mit Punkt, Bestellnummer aus "#1234"
		Assert.Equal(new[] { "30,00|H|10120|1841||2504|1234", "1,95|H|1841|6855||2504|Tasse" }, Lauf(u, "etsy_zahlungen.csv", p => new EtsyZahlungen(p)));
		Assert.Equal(new[] { "119,00|S|1842|10130||2404|OB-1", "17,85|H|1842|6855||2404|OB-1" }, Lauf(u, "otto_zahlungen.csv", p => new OttoZahlungen(p)));
		// Otto-Erlöse: Provision an Bank Otto, Nettopreis mit Steuersatz der Provision auf das Erlöskonto
		Assert.Equal(new[] { "15,00|H|1842|6855||2304|O-1", "100,00|S|10130|4400|3|2304|O-1" }, Lauf(u, "otto_erloese.csv", p => new OttoErloese(p)));
	}

	[Fact]
	public void DatevDateien_BuchungsstapelEinlesenUndErloeseErgaenzen()
	{
		using var u = new Umgebung();
		// echter EXTF-Stapel: Belegdatum TTMM mit dem Jahr des Kopfes; Personenkonto im Gegenkonto wird nach vorn getauscht
		Assert.Equal(new[] { "119,00|S|10010|4400|3|0304|RE-1", "50,00|S|10011|4300|2|0404|GS-1" }, Lauf(u, "EXTF_Buchungsstapel_pro.csv", p => new DatevProErloese(p)));
		// DATEV-ähnliche Erlösliste: erste Datenzeile nach Kopf und Überschriften wird gebucht, Erlöskonto aus Steuersatz (Spalte 41);
		// Bestimmungsland aus "EU-Land u. UStID" (Spalte 40): Lieferung an eine Firma in FR ist innergemeinschaftlich
		Assert.Equal(new[] { "119,00|S|10010|4400|3|0304|RE-1", "53,50|H|10011|4300|2|0404|GS-1", "100,00|S|10012|4125||0504|RE-2" }, Lauf(u, "datev_erloese.csv", p => new DatevErloese(p)));
	}
}
