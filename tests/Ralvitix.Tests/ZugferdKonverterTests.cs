/*
 * Tests the ZUGFeRD converter end to end. A two-item invoice is rendered to a PDF, and its ZUGFeRD
 * descriptor is then embedded into that same file. The converter turns the file into an EXTF
 * booking batch, and the test checks its header and rows. The PDF must exist before the descriptor
 * is saved into it, so the two helper calls keep this order.
 */
using Ralvitix.LogikCS.Konverter;
using Ralvitix.LogikCS.Tools.ERechnung;
using Ralvitix.LogikCS.Tools.Pdf;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.Tests;

/// <summary>Konverter ZUGFeRD: E-Rechnung im PDF (mit dem echten ZugferdHelfer eingebettet) nach EXTF-Buchungsstapel.</summary>
[Collection("TaxPilot")]
public class ZugferdKonverterTests
{
	[Fact]
	public void ZUGFeRD_JePositionEinSatz_MitRechnungsnummerDatumFaelligkeitUndLaendern()
	{
		using var u = new Umgebung();
		// The parser's current file path is where the PDF is written and later read by the
		// converter.
		var parser = KonverterTests.Parser(u, "RE-1.pdf", "ZUGFeRD");
		var rechnung = new Rechnung
		{
			Rechnungsnummer = "RE-2025-17", Titel = "Wartung", DatumAusstellung = new DateTime(2025, 3, 5), DatumFrist = new DateTime(2025, 3, 19),
			AusstellerAdresse = new() { Name = "Kanzlei Muster", Strasse = "Hauptstr. 1", PLZ = "50667", Stadt = "Köln" },
			AusstellerUstId = "DE999999999", AusstellerIBAN = "DE02120300000000202051", AusstellerBIC = "BYLADEM1001",
			EmpfaengerAdresse = new() { Name = "Boulangerie Exemple", Strasse = "Rue 2", PLZ = "75001", Stadt = "Paris", Land = "FR" },
			EmpfaengerUstId = "FR12345678901",
			Rechnungspositionen =
			{
				new() { Name = "Wartung", Beschreibung = "März", Anzahl = 2, Nettopreis = 50m, Steuersatz = 0.19m },
				new() { Name = "Fachbuch", Anzahl = 1, Nettopreis = 20m, Steuersatz = 0.07m },
			},
		};
		QuestPdfHelfer.PdfDokumentErstellen(new PdfRechnung(rechnung), parser.AktuelleDatei.DateiPfad);
		ZugferdHelfer.SaveInvoiceDescriptorInPdf(ZugferdHelfer.AusRechnungErstellen(rechnung), parser.AktuelleDatei.DateiPfad);

		// The assertions follow construction directly, so the conversion runs here.
		var k = new ZUGFeRD(parser);

		// The protocol text serves as the failure message, showing why processing failed.
		Assert.True(parser.AktuelleDatei.Verarbeitet, k.Daten.Protokoll.ToString());
		var (kopf, zeilen) = KonverterTests.Extf(parser);
		Assert.Equal(new[] { "20250305", "20250305" }, kopf[14..16]);
		// There is one row per item, with net amounts: 2 × 50 gives 100,00 and 1 × 20 gives 20,00,
		// not the 119,00 that 19% tax would give.
		Assert.Equal(2, zeilen.Count);
		// Umsatz, WKZ | Belegdatum, Belegfeld 1 | Buchungstext
		Assert.Equal(new[] { "100,00", "EUR", "0503", "RE-2025-17", "Wartung : März" }, new[] { zeilen[0][0], zeilen[0][2], zeilen[0][9], zeilen[0][10], zeilen[0][13] });
		Assert.Equal(new[] { "20,00", "Fachbuch" }, new[] { zeilen[1][0], zeilen[1][13] });
		// The due date of 19 March 2025 appears in ddMMyyyy form.
		Assert.Contains("19032025", zeilen[0]);                      // Fälligkeit
		Assert.Contains("FR12345678901", zeilen[0]);                 // EU-Land u. UStID des Empfängers
		Assert.Contains("FR", zeilen[0]);                            // Empfängerland als Beleginfo
	}
}
