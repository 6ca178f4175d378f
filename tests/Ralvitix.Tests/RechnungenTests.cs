/*
 * Tests for the invoicing logic: the billing engines, storno, partial storno and credit notes,
 * invoice numbering, VAT lookup, the mail guard, month status, DATEV checks, invoice PDFs and
 * ZUGFeRD/XRechnung output. Some tests start an Umgebung, store price lists and counters through
 * the Api clients, read them back and bill them as a billing run does. Others run the engines
 * directly on the fixed data built by the helpers at the end of the class. Beispiel adds issuer
 * and recipient data to a computed invoice, and SeitenText reads the generated PDFs back as text.
 * The class shares the xUnit collection "TaxPilot" with the TaxPilot test classes, so their tests
 * never run in parallel with these.
 */
using System.Text;
using System.Text.Json.Nodes;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;
using Ralvitix.LogikCS.Rechnungen;
using Ralvitix.LogikCS.Rechnungen.Engine;
using Ralvitix.LogikCS.Tools.ERechnung;
using Ralvitix.LogikCS.Tools.Pdf;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.MinisterLiveSchnitte;
using s2industries.ZUGFeRD;
using Api = Ralvitix.LogikCS.RalvitixApi;

namespace Ralvitix.Tests;

/// <summary>Invoicing: engines, storno / credit note, numbers, VAT, mail guard, month status, DATEV check, invoice PDF, e-invoice.</summary>
[Collection("TaxPilot")]
public class RechnungenTests
{
	// ---- the jobs ----

	[Fact]
	public async Task Abrechnen_ZaehlerUndPreislistenAusDerApi_ErgebenPositionenUndSummen()
	{
		// The environment is disposed at the end of the test, so each test starts from its own
		// seeded API state.
		using var u = new Umgebung();
		var ergebnis = await Abrechnungslauf(u);

		// No counter may be blocked, because every topic in the counters is configured and every
		// price rule is set.
		Assert.False(ergebnis.HatBlockaden);
		var p = ergebnis.Rechnung.Rechnungspositionen;
		Assert.Equal(new[] { "1.1", "1.2", "1.3", "1.4", "2.1" }, p.Select(x => x.Position));
		// Worked totals: 620 set counts fall past the 500 tier (30) plus two started blocks of 100
		// at 5 (10), 40 receipts × 0,10 = 4, 30 payroll counts fall in the 50 tier (20), and 3
		// imports of customer 10002 × 0,05 = 0,15.
		Assert.Equal(new[] { 30m, 10m, 4m, 20m, 0.15m }, p.Select(x => x.GesamtNettobetrag));
		// The first line of a position name identifies the client and the second line is the price
		// rule label, which the flexible-price test later splits apart.
		Assert.StartsWith("Mandant: Bäckerei Beispiel (10001)" + Environment.NewLine + "Buchungssätze (Staffel bis 500)", p[0].Name);
		Assert.Contains("je angefangene 100", p[1].Name);
		Assert.All(p, x => Assert.Equal(0.19m, x.Steuersatz));
		Assert.Equal(64.15m, ergebnis.Nettobetrag);
		// 64,15 × 0,19 = 12,1885, rounded to 12,19; gross is 64,15 + 12,19 = 76,34.
		Assert.Equal(12.19m, ergebnis.Rechnung.Steuerbetrag);
		Assert.Equal(76.34m, ergebnis.Rechnung.Bruttobetrag);
		// There is one contribution per counter fed into the run, and each one records which share
		// of that counter this invoice bills.
		Assert.Equal(3, ergebnis.ZaehlerBeitraege.Count);
	}

	[Fact]
	public async Task Storno_HebtDieRechnungAuf_UndGibtDieZaehlerZurueck()
	{
		using var u = new Umgebung();
		var statistik = new Api.Statistik(u.LoginDaten);
		var ergebnis = await Abrechnungslauf(u);
		var rechnung = Beispiel(ergebnis.Rechnung);
		// Marking with the flag that an ordinary invoice sets, so all three counters leave the
		// unbilled list, as the next assertion expects.
		await ZaehlerMarkieren(statistik, ergebnis, BelegartRegel.MarkiertZaehlerAbgerechnet(BelegartRegel.Rechnung));
		Assert.Empty(await statistik.GetZaehlerDatenZeitspanne(DateTime.Today, DateTime.Today.AddDays(1), firmenId: 1, abgerechnet: false));

		// The storno is built from the finished invoice, so it copies the recipient and negates
		// the amounts.
		var storno = StornoRechnung.ErstelleStorno(rechnung, "202603000002", new DateTime(2026, 4, 2));
		Assert.True(storno.IstStorno);
		Assert.Equal(-rechnung.Bruttobetrag, storno.Bruttobetrag);
		Assert.Equal(rechnung.DatumAusstellung, storno.StornoVonDatum);
		// The payment due date of a storno is its own issue date.
		Assert.Equal(storno.DatumAusstellung, storno.DatumFrist);
		Assert.Equal(rechnung.EmpfaengerAdresse.Name, storno.EmpfaengerAdresse.Name);
		// A storno frees counters, so the negated flag writes them back as unbilled and all three
		// reappear.
		await ZaehlerMarkieren(statistik, ergebnis, !BelegartRegel.GibtZaehlerFrei(BelegartRegel.Storno));
		Assert.Equal(3, (await statistik.GetZaehlerDatenZeitspanne(DateTime.Today, DateTime.Today.AddDays(1), firmenId: 1, abgerechnet: false)).Count);
	}

	[Fact]
	public void Teilstorno_GibtNurDenOffenenRestZurueck()
	{
		// Of 100 imports, 40 are already cancelled, leaving 60 open; all 10 receipts are still
		// open.
		var stand = new StornoMengen.ZaehlerStand { AnteilImporte = 100, AnteilBelege = 10, StorniertImporte = 40 };
		// Returning 20 more imports raises the cancelled imports to 60, and all 10 receipts are
		// returned, but 40 imports stay billed, so the counter is not fully free.
		var teil = StornoMengen.BerechneRueckgabe(stand, 20, 10);
		Assert.Equal((60, 10, false), (teil.NeuStorniertImporte, teil.NeuStorniertBelege, teil.WirdVollFrei));
		// A full storno returns exactly the open rest (60 imports, 10 receipts), after which the
		// counter is fully free.
		var voll = StornoMengen.BerechneVollstorno(stand);
		Assert.Equal((60, 10, true), (voll.RueckgabeImporte, voll.RueckgabeBelege, voll.WirdVollFrei));
		// The return must stay within the open rest: 61 > 60 imports and 11 > 10 receipts are
		// rejected with the matching parameter name, as is a negative amount.
		Assert.Equal("rueckgabeImporte", Assert.Throws<ArgumentOutOfRangeException>(() => StornoMengen.BerechneRueckgabe(stand, 61, 0)).ParamName);
		Assert.Equal("rueckgabeBelege", Assert.Throws<ArgumentOutOfRangeException>(() => StornoMengen.BerechneRueckgabe(stand, 0, 11)).ParamName);
		Assert.Throws<ArgumentOutOfRangeException>(() => StornoMengen.BerechneRueckgabe(stand, 0, -1));

		var original = Beispiel(AbrechnungsEngine.Abrechnen(Buchungsliste(), Lohnliste(), Zaehler(), Konfiguration()).Rechnung);
		// The partial storno line reuses the name of the receipts position and carries a negative
		// unit price.
		var zurueck = new List<Rechnungsposition> { new() { Name = original.Rechnungspositionen[2].Name, Anzahl = 20, Nettopreis = -0.10m, Steuersatz = 0.19m } };
		var teilstorno = StornoRechnung.ErstelleTeilstorno(original, zurueck, "202603000003", new DateTime(2026, 4, 3));
		Assert.StartsWith("Teilstorno zu Rechnung 202603000001", teilstorno.Titel);
		// 20 × −0,10 = −2,00 net, and with 19 % VAT that is −2,38 gross.
		Assert.Equal(-2.38m, teilstorno.Bruttobetrag);
	}

	[Fact]
	public void Gutschrift_SpiegeltDieRechnung_OhneDieZaehlerFreizugeben()
	{
		var original = Beispiel(AbrechnungsEngine.Abrechnen(Buchungsliste(), Lohnliste(), Zaehler(), Konfiguration()).Rechnung);
		// The credit note refers to the invoice that Beispiel numbered 202603000001.
		var gutschrift = GutschriftRechnung.ErstelleGutschrift(original, "202604000001", new DateTime(2026, 4, 5));

		Assert.True(gutschrift.IstGutschrift);
		Assert.False(gutschrift.IstStorno);
		Assert.Equal(-original.Nettobetrag, gutschrift.Nettobetrag);
		Assert.Equal(-original.Bruttobetrag, gutschrift.Bruttobetrag);
		Assert.Equal(("202603000001", (DateTime?)original.DatumAusstellung), (gutschrift.GutschriftVonRechnungsnummer, gutschrift.GutschriftVonDatum));
		// Changing the credit note's first position must leave the original untouched.
		gutschrift.Rechnungspositionen[0].Nettopreis = 0m; // copies, not the original positions
		Assert.Equal(30m, original.Rechnungspositionen[0].Nettopreis);
		// A credit note does not release counters, unlike a storno.
		Assert.False(BelegartRegel.GibtZaehlerFrei(BelegartRegel.Gutschrift));
		// A type code outside the known document types is rejected rather than treated as no
		// release.
		Assert.Throws<ArgumentOutOfRangeException>(() => BelegartRegel.GibtZaehlerFrei(385));
	}

	[Fact]
	public async Task Rechnungsnummer_LokaleRegelUndServerVergebenGleich()
	{
		// The number is built as year, the second argument as two digits, and a six-digit serial;
		// with no reusable number, the serial after 41 is 42.
		Assert.Equal("202603000042", NaechsteRechnungsnummerRegel.NaechsteFormatiert(2026, 3, null, 41));
		// A reusable serial (7) takes precedence over the next one after 41.
		Assert.Equal("202603000007", NaechsteRechnungsnummerRegel.NaechsteFormatiert(2026, 3, 7, 41));
		// With neither a reusable nor a last serial, the count starts at 1.
		Assert.Equal("202603000001", NaechsteRechnungsnummerRegel.NaechsteFormatiert(2026, 3, null, null));

		using var u = new Umgebung();
		var nummern = new Api.Nummernkreise(u.LoginDaten);
		// The two calls draw two consecutive numbers from the server's number range.
		string erste = await nummern.GetRechnungsnummer(3, 2026), zweite = await nummern.GetRechnungsnummer(3, 2026);
		Assert.Equal((2026, 3L, 1), (RechnungsnummerHelfer.GetJahr(erste), RechnungsnummerHelfer.GetAdressArt(erste), RechnungsnummerHelfer.GetLaufendeNummer(erste)));
		// Peeking must show the number that would follow the second one without drawing it.
		Assert.Equal(NaechsteRechnungsnummerRegel.NaechsteFormatiert(2026, 3, null, RechnungsnummerHelfer.GetLaufendeNummer(zweite)), await nummern.PeekRechnungsnummer(3, 2026));
		// Releasing the first number makes its serial 1 reusable, so the next draw returns
		// 202603000001 again.
		Assert.True(await nummern.RechnungsnummerFreigeben(erste));
		Assert.Equal(NaechsteRechnungsnummerRegel.NaechsteFormatiert(2026, 3, 1, 2), await nummern.GetRechnungsnummer(3, 2026));
	}

	[Fact]
	public async Task Umsatzsteuer_SatzEinesLandesFuerDenZeitraum()
	{
		// The seed gives DE three rate periods, so the lookup has to pick a period by date.
		using var u = new Umgebung(seed =>
		{
			var de = seed["Laender"]!.AsArray().First(l => (string?)l!["IsoCode2"] == "DE")!;
			de["LaenderSteuersaetze"] = JsonNode.Parse("""
				[{"DatumVon":"2007-01-01T00:00:00","DatumBis":"2020-06-30T00:00:00","Voll":19,"Halb1":7},
				 {"DatumVon":"2020-07-01T00:00:00","DatumBis":"2020-12-31T00:00:00","Voll":16,"Halb1":5},
				 {"DatumVon":"2021-01-01T00:00:00","DatumBis":null,"Voll":19,"Halb1":7}]
				""");
		});
		var laender = new Api.Laender(u.LoginDaten);

		Assert.Equal(20m, UmsatzsteuerErmittler.GetUmsatzsteuerSatz(laender, "AT", new DateTime(2026, 1, 1), new DateTime(2026, 1, 31)).Voll);
		// August 2020 lies entirely in the second seeded period (16 %).
		Assert.Equal(16m, UmsatzsteuerErmittler.GetUmsatzsteuerSatz(laender, "DE", new DateTime(2020, 8, 1), new DateTime(2020, 8, 31)).Voll);
		Assert.Equal(19m, UmsatzsteuerErmittler.GetUmsatzsteuerSatz(laender, "CH", new DateTime(2026, 1, 1), new DateTime(2026, 1, 31)).Voll); // outside the EU: German rates
		// June to July 2020 spans two rate periods, which the lookup does not handle.
		Assert.Throws<NotImplementedException>(() => UmsatzsteuerErmittler.GetUmsatzsteuerSatz(laender, "DE", new DateTime(2020, 6, 1), new DateTime(2020, 7, 31)));
		// An unknown country code fails with a plain Exception.
		Assert.Throws<Exception>(() => UmsatzsteuerErmittler.GetUmsatzsteuerSatz(laender, "XX", new DateTime(2026, 1, 1), new DateTime(2026, 1, 31)));
	}

	[Fact]
	public async Task MailVersandSchutz_LiestDieSchluesselDerApi_UndLeitetUm()
	{
		// Only the test-recipient key is added; the release key for real sending stays unset.
		using var u = new Umgebung(seed => seed["GlobalConfig"]!.AsArray().Add(new JsonObject
			{ ["Id"] = 2, ["Name"] = MailVersandSchutz.SchluesselTestEmpfaenger, ["Wert"] = "test@kanzlei.example" }));
		var konfig = new Api.KonfigParameter(u.LoginDaten);
		// A missing key is read as an empty string, as the guard expects.
		string test = (await konfig.GetKonfigParameter(MailVersandSchutz.SchluesselTestEmpfaenger))?.Wert ?? "";
		string frei = (await konfig.GetKonfigParameter(MailVersandSchutz.SchluesselEchtversand))?.Wert ?? "";

		// With a test address and no release, mail goes to the test address while the real
		// recipient is kept for reference.
		var e = MailVersandSchutz.Entscheide("info@baeckerei.example", test, frei);
		Assert.Equal((MailVersandArt.Umgeleitet, "test@kanzlei.example", "info@baeckerei.example"), (e.Art, e.Empfaenger, e.EchterEmpfaenger));
		Assert.True(e.DarfSenden);
		Assert.False(e.GehtAnKunden);
	}

	[Fact]
	public void RechnungsPdf_MitBriefpapierUndAnhang_TraegtEmpfaengerPositionenUndSummen()
	{
		// Each run writes to a new temporary folder, so the files never collide between tests.
		string ordner = Directory.CreateTempSubdirectory("rechnung-").FullName;
		string briefpapier = Path.Combine(ordner, "briefpapier.pdf"), ziel = Path.Combine(ordner, "rechnung.pdf");
		// The letterhead is a one-page PDF whose text is later expected on every page.
		QuestPdfHelfer.PdfDokumentErstellen(new Seite("Kanzlei Muster · Briefbogen"), briefpapier);

		var rechnung = Beispiel(AbrechnungsEngine.Abrechnen(Buchungsliste(), Lohnliste(), Zaehler(), Konfiguration()).Rechnung);
		// Thirty extra rows force the table onto further pages, which checks the repeated header.
		for (int i = 1; i <= 30; i++) rechnung.Rechnungspositionen.Add(new Rechnungsposition { Name = "Beratung " + i, Anzahl = 2, Nettopreis = 12.5m, Steuersatz = 0.19m });
		// The invoice is drawn over the letterhead; AddSeite then appends an appendix page with
		// the same background.
		QuestPdfHelfer.PdfDokumentErstellen(new PdfRechnung(rechnung), ziel, briefpapier);
		QuestPdfHelfer.AddSeite(ziel, new Seite("Anlage: Zählerübersicht"), briefpapier);

		var seiten = SeitenText(ziel);
		// The count is at least 3 because the table overflows the first page and the appendix adds
		// a page of its own.
		Assert.True(seiten.Count >= 3, "Seiten: " + seiten.Count);
		Assert.All(seiten, s => Assert.Contains("Kanzlei Muster · Briefbogen", s));
		Assert.Contains("Bäckerei Beispiel GmbH", seiten[0]);
		Assert.Contains("Rechnungsnummer:", seiten[0]);
		Assert.Contains("202603000001", seiten[0]);
		Assert.Contains("620 Buchungssätze", seiten[0]);            // position description (names wrap in the narrow column)
		Assert.DoesNotContain("Bäckerei Beispiel GmbH", seiten[1]); // the letter head shows once
		Assert.Contains("Bezeichnung", seiten[1]);                   // the table header repeats
		string alles = string.Join("\n", seiten);
		Assert.Contains("Beratung 30", alles);
		Assert.Contains("Nettobetrag", alles);
		Assert.Contains("814,15", alles);   // 64,15 + 30 × 25,00
		// 814,15 × 1,19 = 968,8385, rounded to 968,84.
		Assert.Contains("968,84", alles);   // gross
		Assert.Contains("Anlage: Zählerübersicht", seiten[^1]);
	}

	[Fact]
	public async Task ERechnung_ErstelltGespeichertInsPdfEingebettetUndZurueckgelesen()
	{
		string ordner = Directory.CreateTempSubdirectory("erechnung-").FullName;
		string xml = Path.Combine(ordner, "rechnung.xml"), pdf = Path.Combine(ordner, "rechnung.pdf"), hybrid = Path.Combine(ordner, "hybrid.pdf");
		var rechnung = Beispiel(AbrechnungsEngine.Abrechnen(Buchungsliste(), Lohnliste(), Zaehler(), Konfiguration()).Rechnung);
		// 3 × 1,335 = 4,005, which commercial rounding makes 4,01; this is the line that checks
		// the rounding in the e-invoice.
		rechnung.Rechnungspositionen.Add(new Rechnungsposition { Name = "Importe", Anzahl = 3, Nettopreis = 1.335m, Steuersatz = 0.19m });

		var inv = ZugferdHelfer.AusRechnungErstellen(rechnung);
		Assert.Equal(inv.LineTotalAmount, inv.GetTradeLineItems().Sum(p => p.LineTotalAmount)); // BR-CO-10: line totals are the rounded ones
		ZugferdHelfer.AlsZugferdSpeichern(inv, xml);
		// The saved XML must load back as the Comfort profile.
		using (var s = File.OpenRead(xml)) Assert.Equal(Profile.Comfort, InvoiceDescriptor.Load(s).Profile);

		QuestPdfHelfer.PdfDokumentErstellen(new PdfRechnung(rechnung), pdf);
		// A plain invoice PDF has no embedded invoice yet, so validation fails until the
		// descriptor is embedded in the next step.
		Assert.False(ZugferdHelfer.ValidiereDatei(pdf));
		ZugferdHelfer.SaveInvoiceDescriptorInPdf(inv, pdf);
		var gelesen = ZugferdHelfer.GetInvoiceDescriptorAusPdf(pdf);
		// Net 64,15 + 4,01 = 68,16, and VAT 68,16 × 0,19 = 12,9504, rounded to 12,95, giving 81,11
		// gross.
		Assert.Equal((rechnung.Rechnungsnummer, 68.16m, 12.95m, 81.11m), (gelesen.InvoiceNo, gelesen.TaxBasisAmount!.Value, gelesen.TaxTotalAmount!.Value, gelesen.GrandTotalAmount!.Value));
		Assert.Equal(rechnung.Bruttobetrag, gelesen.GrandTotalAmount);
		Assert.Equal(("Bäckerei Beispiel GmbH", (CountryCodes?)CountryCodes.DE), (gelesen.Buyer.Name, gelesen.Buyer.Country));
		Assert.Equal("DE999999999", gelesen.GetSellerTaxRegistration().Single().No);
		Assert.Equal(new DateTime(2026, 4, 15), gelesen.GetTradePaymentTerms().Single().DueDate);
		// Five computed positions plus the added imports line.
		Assert.Equal(6, gelesen.GetTradeLineItems().Count);
		Assert.Equal(4.01m, gelesen.GetTradeLineItems()[^1].LineTotalAmount);

		// hybrid PDF in one go (QuestPDF attachment), read back through the Spire path
		QuestPdfHelfer.ZugferdRechnungErstellen(hybrid, new PdfRechnung(rechnung), inv);
		// The hybrid file, written in one step, must give back the same gross amount as the
		// embedded one.
		Assert.Equal(rechnung.Bruttobetrag, ZugferdHelfer.GetInvoiceDescriptorAusPdf(hybrid).GrandTotalAmount);

		// a storno is a correction (384) referring to the original
		var storno = ZugferdHelfer.AusRechnungErstellen(StornoRechnung.ErstelleStorno(rechnung, "202603000002", new DateTime(2026, 4, 2)));
		// The storno's e-invoice type equals the numeric storno code of BelegartRegel.
		Assert.Equal(BelegartRegel.Storno, (int)storno.Type);
		Assert.Equal("202603000001", storno.GetInvoiceReferencedDocuments().Single().ID);

		// the server builds the XRechnung of the same invoice
		using var u = new Umgebung();
		// The server receives the same invoice and returns the XRechnung as bytes, which are
		// loaded back with the same library.
		byte[] datei = await new Api.ERechnung(u.LoginDaten).CreateXRechnung(rechnung);
		var server = InvoiceDescriptor.Load(new MemoryStream(datei));
		Assert.Equal((Profile.XRechnung, 81.11m), (server.Profile, server.GrandTotalAmount!.Value));
	}

	// ---- engine rules ----

	[Theory]
	[InlineData(1, 10, 0)]      // smallest tier
	[InlineData(100, 10, 0)]    // exactly a tier
	[InlineData(101, 30, 0)]    // between tiers: the larger one
	[InlineData(600, 30, 5)]    // one started block of 100
	[InlineData(601, 30, 10)]   // two started blocks
	public void Staffel_UndUeberhangbloecke(int menge, decimal staffel, decimal ueberhang)
	{
		// A single customer on topic 5 with only set counts, so the first position is the tier and
		// any further positions are overhang.
		var z = new List<ZaehlerDatenReturn> { Z(1, "1", "A", 5, menge, 0) };
		var p = AbrechnungsEngine.Abrechnen(Buchungsliste(), Lohnliste(), z, Konfiguration()).Rechnung.Rechnungspositionen;
		Assert.Equal(staffel, p[0].GesamtNettobetrag);
		// Overhang positions are summed, so the test holds whether there are none or several.
		Assert.Equal(ueberhang, p.Skip(1).Sum(x => x.GesamtNettobetrag));
	}

	[Fact]
	public void Staffel_OhneUeberhangmodell_MeldetDenUnberechnetenRest()
	{
		var liste = Buchungsliste();
		// A step size of 0 turns the overhang model off.
		liste.UeberhangSchrittgroesse = 0;
		var e = AbrechnungsEngine.Abrechnen(liste, Lohnliste(), new List<ZaehlerDatenReturn> { Z(1, "1", "A", 5, 750, 0) }, Konfiguration());
		// 750 counts get the 500 tier (30) only; the 250 above it are reported, not billed.
		Assert.Equal(30m, e.Nettobetrag);
		var a = Assert.Single(e.Ausnahmen);
		// The unbilled rest does not block the customer and is reported against the tier position.
		Assert.Equal((AusnahmeGrund.UeberhangOhneRegel, 250m, false, (Zielposition?)Zielposition.Staffel), (a.Grund, a.Menge, a.Blockierend, a.Zielposition));
	}

	[Fact]
	public void Mandant_OhnePreisregelOderKonfiguration_WirdGesperrt_DieAnderenNicht()
	{
		var liste = Buchungsliste();
		// Without a price per receipt, customer 7 with 3 receipts has no price rule.
		liste.PreisProBeleg = 0m;
		// Customer 7 lacks a receipt price and customer 8 has topic 42, which is not configured;
		// only customer 9 can be billed.
		var z = new List<ZaehlerDatenReturn> { Z(1, "7", "Ohne Belegpreis", 5, 10, 3), Z(2, "8", "Unbekanntes Thema", 42, 1, 0), Z(3, "9", "Gut", 9, 4, 0) };
		var e = AbrechnungsEngine.Abrechnen(liste, Lohnliste(), z, Konfiguration());

		// Both customers with a problem are blocked whole, so not even the tier of customer 7 is
		// billed.
		Assert.Equal(new[] { "7", "8" }, e.BlockierteKunden);
		Assert.All(e.Rechnung.Rechnungspositionen, p => Assert.Contains("(9)", p.Name));
		// Customer 9 has 4 set counts and no receipts, so its only position is the 100 tier.
		Assert.Equal("1.1", e.Rechnung.Rechnungspositionen.Single().Position);
		Assert.Contains(e.Ausnahmen, a => a.Grund == AusnahmeGrund.PreisregelFehlt && a.Blockierend && a.Zielposition == Zielposition.Belege);
		Assert.Contains(e.Ausnahmen, a => a.Grund == AusnahmeGrund.MandantBlockiertUnberechnet && a.KundenNummer == "7" && a.Zielposition == Zielposition.Staffel);
		Assert.Contains(e.Ausnahmen, a => a.Grund == AusnahmeGrund.ZaehlerthemaUnkonfiguriert && a.ZaehlerThemenId == 42);
		// Blocked customers contribute no counter shares, so their counters stay open.
		Assert.DoesNotContain(e.ZaehlerBeitraege, b => b.KundenNummer != "9");
	}

	[Fact]
	public void FlexiblePreise_StueckpreisPauschaleUndFehlenderUeberhangpreis()
	{
		// Position 3 has an empty key and a flat fee, which ignores quantity.
		var positionen = new List<Preisposition>
		{
			new(1, "staffel", "Buchungssätze", PreisRegelTyp.Staffel, 1), new(2, "belege", "Belege", PreisRegelTyp.Stueckpreis, 2),
			new(3, "", "Grundgebühr", PreisRegelTyp.Pauschale, 0),
		};
		var preise = new Dictionary<long, PreispositionPreis>
		{
			[1] = new(ueberhangSchrittgroesse: 100, staffelzeilen: Buchungsliste().PreislistenZeilen), [2] = new(0.12m), [3] = new(15m),
		};
		var konfig = new List<ThemaPositionZuordnung>
		{
			new(5, 1, Mengenfeld.AnzahlImporte, true), new(5, 2, Mengenfeld.AnzahlBelege, true), new(5, 3, Mengenfeld.AnzahlImporte, true),
			new(4, null, Mengenfeld.Keine, false, "Belegzähler läuft über Thema 5"),
		};
		// The customer with number 2 has 90 set counts and 25 receipts on topic 5 plus a topic-4
		// counter; the customer with number 1 has 501 set counts.
		var z = new List<ZaehlerDatenReturn> { Z(1, "2", "Klein", 5, 90, 25), Z(2, "2", "Klein", 4, 0, 25), Z(3, "1", "Gross", 5, 501, 0) };
		var e = FlexiblePreisEngine.Abrechnen(positionen, preise, konfig, z);

		var p = e.Rechnung.Rechnungspositionen;
		// Worked values: flat fee 15, 90 counts within the 100 tier at 10, and 25 receipts × 0,12
		// = 3.
		Assert.Equal(new[] { "1.1 Grundgebühr 15", "1.2 Buchungssätze (Staffel bis 100) 10", "1.3 Belege 3" },
			p.Select(x => $"{x.Position} {x.Name.Split(Environment.NewLine)[1]} {x.GesamtNettobetrag:0.##}"));
		Assert.Equal(new[] { "1" }, e.BlockierteKunden); // 501 > 500 with a step size but no overhang price: "Gross" is not billed
		Assert.Contains(e.Ausnahmen, a => a.Grund == AusnahmeGrund.RegelFehlt && a.KundenNummer == "1" && a.Zielposition == Zielposition.Staffel);
		Assert.Contains(e.Ausnahmen, a => a.Grund == AusnahmeGrund.NichtAbrechnungsrelevant && a.Text == "Belegzähler läuft über Thema 5");
		// The result is not empty because one customer was billed despite the blocked one.
		Assert.False(AbrechnungsErgebnisRegel.IstLeer(e));
	}

	[Fact]
	public void AltePreislistenAbrechnung_FesteThemen()
	{
		// The older calculation takes the same lists and counters but no topic configuration.
		var p = AbrechnungNachPreisliste.Abrechnung(Buchungsliste(), Lohnliste(), Zaehler());
		Assert.Equal(new[] { "1.1", "1.2", "1.3", "1.4", "2.1" }, p.Select(x => x.Position));
		Assert.EndsWith("620 Buchungssätze", p[0].Name);
		Assert.Equal(new[] { 40m, 31m, 4m, 20m, 0.15m }, p.Select(x => x.GesamtNettobetrag)); // imports: topics 4/5/9 (620 × 0,05)
	}

	[Fact]
	public void Rundung_KaufmaennischUndPositionOhneNachrunden()
	{
		// 0,125 rounds half away from zero to 0,13.
		Assert.Equal(0.13m, Rundung.Kaufmaennisch(0.125m));
		var pos = Rundung.BauePosition("x", 5, 0.025m); // 0,125: bankers' rounding would give 0,12
		Assert.Equal(0.13m, pos.GesamtNettobetrag);
		// The unit price is adjusted so that quantity × price equals the rounded total exactly,
		// with no rounding afterwards.
		Assert.Equal(5 * pos.Nettopreis, pos.GesamtNettobetrag);
		// 4 × 0,0125 = 0,05.
		Assert.Equal(0.05m, new UnitPriceRegel(0.0125m, "x").Berechne(4)!.Gesamtbetrag);
		// A quantity of zero yields no position at all, not a zero line.
		Assert.Null(new PauschalRegel(9m, "x").Berechne(0));
		// A unit price of zero is rejected when the rule is built.
		Assert.Throws<ArgumentException>(() => new UnitPriceRegel(0m, "x"));
	}

	// ---- other rules ----

	[Theory]
	[InlineData("", "test@x.de", "ja", MailVersandArt.Blockiert)]            // no recipient
	[InlineData("k@kunde.de", "kein-mail", "ja", MailVersandArt.Blockiert)]  // broken test address never falls back to the customer
	[InlineData("k@kunde.de", "test@localhost", "ja", MailVersandArt.Blockiert)]
	[InlineData("k@kunde.de", "", "", MailVersandArt.Blockiert)]             // nothing configured
	[InlineData("k@kunde.de", "", "nein", MailVersandArt.Blockiert)]
	[InlineData("k@kunde.de", " ", " JA ", MailVersandArt.Echtversand)]
	[InlineData("k@kunde.de", "", "1", MailVersandArt.Echtversand)]
	public void MailVersandSchutz_Regeln(string echter, string test, string freigabe, MailVersandArt art)
	{
		// Each row expects that only real sending keeps the customer address; every blocked case
		// leaves the recipient empty.
		var e = MailVersandSchutz.Entscheide(echter, test, freigabe);
		Assert.Equal(art, e.Art);
		Assert.Equal(art == MailVersandArt.Echtversand ? "k@kunde.de" : "", e.Empfaenger);
	}

	[Theory]
	[InlineData(5, 0, 2, 384, false, false, AbrechnungMonatStatus.Storniert)]
	[InlineData(5, 0, 2, 380, true, true, AbrechnungMonatStatus.RechnungMitOffenenZaehlern)]
	[InlineData(0, 3, 2, 380, false, false, AbrechnungMonatStatus.RechnungErstellt)]
	[InlineData(5, 0, 1, null, true, false, AbrechnungMonatStatus.Entwurf)]
	[InlineData(5, 0, null, null, true, true, AbrechnungMonatStatus.Fehler)]
	[InlineData(5, 0, null, null, false, true, AbrechnungMonatStatus.PruefungErforderlich)]
	[InlineData(5, 2, null, null, false, false, AbrechnungMonatStatus.NichtAbgerechnet)]
	[InlineData(0, 2, null, null, false, false, AbrechnungMonatStatus.BereitsAbgerechnetAltsystem)]
	[InlineData(0, 0, null, null, false, false, AbrechnungMonatStatus.KeineAktivitaet)]
	public void MonatStatus_Rangfolge(int offen, int abgerechnet, int? status, int? belegart, bool fehler, bool blockiert, AbrechnungMonatStatus erwartet)
		=> Assert.Equal(erwartet, MonatFirmaStatusRegel.Ableiten(offen, abgerechnet, status, belegart, fehler, blockiert));

	/// <summary>
	/// The two row settings " JA " and "1" show that the release value is trimmed and compared
	/// without regard to case.
	/// </summary>
	[Fact]
	public void DatevPruefung_MeldetJedeAbweichung()
	{
		// Local factory for a booking line; the defaults match the example invoice number, debit
		// side and 19 %.
		Buchungsstapel Satz(decimal umsatz, decimal satz = 0.19m, string konto = "10001") => new()
			{ Konto = konto, Gegenkonto = "8400", Belegfeld1 = "202603000001", SollHabenKennzeichen = DatevSollHabenKennzeichen.S, Steuersatz = satz, Umsatz = umsatz };
		// 50 + 26,34 = 76,34 equals the gross amount, so no messages are produced.
		Assert.Empty(DatevValidierung.Pruefe(new() { Satz(50m), Satz(26.34m) }, DatevSollHabenKennzeichen.S, 76.34m));

		// The list holds a 16 % rate, a line without an account and a null entry, checked against
		// credit side H while the lines use S.
		var fehler = DatevValidierung.Pruefe(new() { Satz(50m, 0.16m), Satz(20m, konto: ""), null! }, DatevSollHabenKennzeichen.H, 76.34m);
		Assert.Contains("Zeile 1: unplausibler Steuersatz 0,16 (erwartet als Faktor: 0; 0,07 oder 0,19).", fehler);
		Assert.Contains("Zeile 2: Konto fehlt.", fehler);
		Assert.Contains("Zeile 3: leerer Buchungssatz.", fehler);
		// The null line gets only the empty-line message, so two lines report the wrong
		// debit/credit flag.
		Assert.Equal(2, fehler.Count(f => f.Contains("Soll-/Haben-Kennzeichen ist S, erwartet wird H")));
		// The sum 50 + 20 = 70 is compared with 76,34, giving a difference of −6,34.
		Assert.Contains(fehler, f => f.StartsWith("Summenprobe: Summe der Umsätze 70,00 € weicht vom Rechnungsbrutto 76,34 € ab (Differenz -6,34 €)"));
		// An empty list yields exactly one message and no sum check.
		Assert.Equal("Keine Buchungssätze vorhanden — es gibt nichts zu exportieren.", Assert.Single(DatevValidierung.Pruefe(new(), DatevSollHabenKennzeichen.S, 0m)));
	}

	// ---- data and helpers ----

	private static Preisliste Buchungsliste() => new()
	{
		Name = "Buchungen", PreislistenZeilen = { new() { Anzahl = 100, Preis = 10m }, new() { Anzahl = 500, Preis = 30m } },
		UeberhangSchrittgroesse = 100, UeberhangPreis = 5m, PreisProImport = 0.05m, PreisProBeleg = 0.10m,
	};

	/// <summary>
	/// Payroll list with a single 50 tier at 20 and no per-unit prices.
	/// </summary>
	private static Preisliste Lohnliste() => new() { Name = "Lohn", PreislistenZeilen = { new() { Anzahl = 50, Preis = 20m } } };

	/// <summary>Buchungen (5): set count → Staffel, receipts → Belege; local DATEV import (9) → Importe; Lohn (3) → Lohn.</summary>
	private static List<ZaehlerThemaAbrechnung> Konfiguration() => new()
	{
		new(5, Zielposition.Staffel, Mengenfeld.AnzahlImporte, true), new(5, Zielposition.Belege, Mengenfeld.AnzahlBelege, true),
		new(9, Zielposition.Importe, Mengenfeld.AnzahlImporte, true), new(3, Zielposition.Lohn, Mengenfeld.AnzahlImporte, true),
	};

	/// <summary>
	/// Counter factory: topic, set counts (imports) and receipts are the values the engines read.
	/// </summary>
	private static ZaehlerDatenReturn Z(long id, string nr, string name, int thema, int importe, int belege) =>
		new() { Id = id, KundenNummer = nr, Kurzbezeichnung = name, ZaehlerThemenId = thema, AnzahlImporte = importe, AnzahlBelege = belege };

	/// <summary>
	/// Customer 10002 has 3 imports on topic 9; customer 10001 has 620 set counts and 40 receipts
	/// on topic 5 and 30 payroll counts on topic 3.
	/// </summary>
	private static List<ZaehlerDatenReturn> Zaehler() => new()
		{ Z(1, "10002", "Malerbetrieb Probe", 9, 3, 0), Z(2, "10001", "Bäckerei Beispiel", 5, 620, 40), Z(3, "10001", "Bäckerei Beispiel", 3, 30, 0) };

	/// <summary>Counters and price lists stored in the API stand-in, read back and billed as a billing run would.</summary>
	private static async Task<AbrechnungsErgebnis> Abrechnungslauf(Umgebung u)
	{
		// The bookings list is stored and assigned to firm 1; the payroll list is stored only as
		// the default list.
		var preise = new Api.Preislisten(u.LoginDaten);
		long buchungen = (await preise.AddPreisliste(Buchungsliste()))!.Value;
		Assert.True(await preise.SetPreislistenZuordnung(1, buchungen, PreislistenArt.Buchungen));
		Assert.True(await preise.SetStandardPreisliste((await preise.AddPreisliste(Lohnliste()))!.Value, PreislistenArt.Lohn));
		var statistik = new Api.Statistik(u.LoginDaten);
		// Each counter is stored for firm 1, so the period query below finds all three as
		// unbilled.
		foreach (var z in Zaehler())
			Assert.True(await statistik.SetStatistikZaehlerAsync(new Zaehler { FirmenId = 1, FirmenKundenNummer = z.KundenNummer, FirmenKundenName = z.Kurzbezeichnung,
				ZaehlerThemenId = (LizenzServerZaehlThema)z.ZaehlerThemenId, AnzahlImporte = z.AnzahlImporte, AnzahlBelege = z.AnzahlBelege }));

		// Today to tomorrow covers the counters just written.
		var offen = await statistik.GetZaehlerDatenZeitspanne(DateTime.Today, DateTime.Today.AddDays(1), firmenId: 1, abgerechnet: false);
		// The firm has no payroll assignment, so the lookup falls back to the default payroll
		// list.
		long lohn = await preise.GetPreislistenZuordnung(1, PreislistenArt.Lohn) ?? (await preise.GetStandardPreisliste(PreislistenArt.Lohn))!.Value;
		// The lists come back from the API, so the billing also checks that they survive storing.
		return AbrechnungsEngine.Abrechnen(await preise.GetPreisliste(buchungen), await preise.GetPreisliste(lohn), offen, Konfiguration());
	}

	private static async Task ZaehlerMarkieren(Api.Statistik statistik, AbrechnungsErgebnis ergebnis, bool abgerechnet)
	{
		// Writes each billed share back with the given billed flag; the storno test calls this
		// once per direction.
		foreach (var b in ergebnis.ZaehlerBeitraege)
			Assert.True(await statistik.SetZaehlerDaten(new ZaehlerDatenReturn { Id = b.ZaehlerId, AnzahlImporte = b.AnteilImporte, AnzahlBelege = b.AnteilBelege, Abgerechnet = abgerechnet }));
	}

	/// <summary>Issuer and recipient data around the computed positions.</summary>
	private static Rechnung Beispiel(Rechnung r)
	{
		// Fixed header data; the e-invoice and PDF tests compare against these values.
		r.Rechnungsnummer = "202603000001";
		r.Titel = "Abrechnung März 2026";
		r.DatumAusstellung = new DateTime(2026, 4, 1);
		r.DatumFrist = new DateTime(2026, 4, 15);
		r.SteuerBezeichnung = "USt";
		r.Zahlungshinweis = "Bitte überweisen Sie den Betrag bis zum 15.04.2026.";
		r.AusstellerAdresse = new() { Name = "Kanzlei Muster", Strasse = "Hauptstr. 1", PLZ = "50667", Stadt = "Köln" };
		r.AusstellerKontakt = new() { Name = "Erika Muster", Email = "rechnung@kanzlei.example" };
		r.AusstellerUstId = "DE999999999";
		r.AusstellerIBAN = "DE02120300000000202051";
		r.AusstellerBIC = "BYLADEM1001";
		r.EmpfaengerAdresse = new() { Name = "Bäckerei Beispiel GmbH", Strasse = "Backweg 2", PLZ = "53111", Stadt = "Bonn" };
		// The customer number is derived from an empty first value and the client number 10001.
		r.EmpfaengerKundennummer = KundennummerRegel.FuerRechnung("", "10001");
		return r;
	}

	/// <summary>
	/// A page with a single text line, used for the letterhead and the appendix.
	/// </summary>
	private sealed class Seite(string text) : IPdfSeite
	{
		public void Compose(IContainer container) => container.Text(text).FontSize(14);
	}

	/// <summary>Text of each page (content stream and its form XObjects, e.g. an underlaid letterhead), read with PDFsharp.</summary>
	private static List<string> SeitenText(string pfad)
	{
		// Import mode is enough here, because the pages are only read.
		using var doc = PdfReader.Open(pfad, PdfDocumentOpenMode.Import);
		return doc.Pages.Cast<PdfPage>().Select(seite =>
		{
			var sb = new StringBuilder();
			Sammeln(ContentReader.ReadContent(seite), sb);
			// Text drawn inside form XObjects, such as the letterhead placed under the page, is
			// collected as well as the page stream.
			if (seite.Resources.Elements.GetDictionary("/XObject") is PdfDictionary formen)
				foreach (var f in formen.Elements.Values.Select(v => (v as PdfSharp.Pdf.Advanced.PdfReference)?.Value as PdfDictionary))
					if (f?.Stream != null) Sammeln(ContentReader.ReadContent(f.Stream.UnfilteredValue), sb);
			return sb.ToString();
		}).ToList();

		// Walks the content recursively and writes each text operator's strings as one line.
		static void Sammeln(CSequence folge, StringBuilder sb)
		{
			foreach (CObject o in folge)
				if (o is COperator op && op.OpCode.Name is "Tj" or "TJ") { foreach (CObject x in op.Operands) Text(x, sb); sb.Append('\n'); }
				else if (o is CSequence s) Sammeln(s, sb);
		}
		// Strings are decoded as code page 1252 byte by byte so umlauts compare correctly; TJ
		// arrays are unpacked element by element.
		static void Text(CObject x, StringBuilder sb)
		{
			if (x is CString s) sb.Append(Encoding.GetEncoding(1252).GetString(s.Value.Select(c => (byte)c).ToArray()));
			else if (x is CArray a) foreach (CObject y in a) Text(y, sb);
		}
	}
}
