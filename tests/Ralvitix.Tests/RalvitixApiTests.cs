/*
 * Tests the Ralvitix API client classes against a local stub service, and also the logger classes
 * and the account-revision client. Each API test builds its own Umgebung, sometimes with a seed
 * callback that adds JSON rows to the stub's starting data. It then creates a client from the
 * environment's LoginDaten, stores data, reads it back and checks LastError after a call meant to
 * fail. Calls that fail return null, false or 0 instead of throwing, and the HTTP status and
 * message stay on the client. u.ApiZustand() exposes the stub's stored state as JSON, so tests can
 * inspect what was actually sent. All three classes share the xUnit collection "TaxPilot", so
 * xUnit never runs their tests in parallel with each other.
 */
using System.Text.Json.Nodes;
using Ralvitix.LogikCS.Tools.Logger;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.MinisterLiveSchnitte;
using Api = Ralvitix.LogikCS.RalvitixApi;

namespace Ralvitix.Tests;

/// <summary>One test per client group: the real client against stubs/RalvitixApi (store, read back, error reply → LastError).</summary>
[Collection("TaxPilot")]
public class RalvitixApiTests
{
	/// <summary>
	/// Seeds two address types, and only the second has a billing short code. The billing-address
	/// lookup is expected to return the Bonn address of type 2, even though the Köln address was
	/// added first.
	/// </summary>
	[Fact]
	public async Task Firmen_AdressenUndAbrechnungsdaten_WerdenGespeichertUndGelesen()
	{
		using var u = new Umgebung(seed => seed["AdressArten"] = new JsonArray(
			new JsonObject { ["Id"] = 1, ["Name"] = "Post" }, new JsonObject { ["Id"] = 2, ["Name"] = "Rechnung", ["KuerzelRechnung"] = "RE" }));
		var firmen = new Api.Firmen(u.LoginDaten);

		// The returned id is the key for every later call on this firm in the test.
		long neu = await firmen.SetFirmaAsync(new Firmen { Name = "Neue Kanzlei", FirmenNummer = "2002", Status = true });
		Assert.Equal("Neue Kanzlei", (await firmen.GetFirmaAsync(neu)).Name);
		Assert.True(await firmen.AddFirmenAdresse(neu, new FirmenAdresse { AdressArtId = 1, Stadt = "Köln" }));
		Assert.True(await firmen.AddFirmenAdresse(neu, new FirmenAdresse { AdressArtId = 2, Stadt = "Bonn" }));
		Assert.Equal("Bonn", (await firmen.GetRechnungsadresse(neu)).Stadt);

		// no billing data yet: 204 → empty FirmaAbrechnung of that firm
		Assert.Equal(neu, (await firmen.GetAbrechnungsdatenAsync(neu)).FirmaId);
		// The second call replaces the first record instead of adding one, so the read afterwards
		// returns "K2".
		Assert.True(await firmen.SetAbrechnungsdatenAsync(new FirmaAbrechnung { FirmaId = neu, Kostenstelle1 = "K1" }));
		Assert.True(await firmen.SetAbrechnungsdatenAsync(new FirmaAbrechnung { FirmaId = neu, Kostenstelle1 = "K2" }));
		Assert.Equal("K2", (await firmen.GetAbrechnungsdatenAsync(neu)).Kostenstelle1);

		// Id 999 is not in the stub data, so the read returns null, and the 404 message names the
		// requested id.
		Assert.Null(await firmen.GetFirmaAsync(999));
		Assert.Equal(404, firmen.LastError.StatusCode);
		Assert.Contains("999", firmen.LastError.Message);
	}

	/// <summary>
	/// The customer number "10001" is expected to exist already in the stub's starting data, which
	/// is why the second insert below is rejected with 400.
	/// </summary>
	[Fact]
	public async Task FirmenKunden_KundeUndUstIdJeLand_UndDoppelterKundeWirdAbgelehnt()
	{
		using var u = new Umgebung();
		var kunden = new Api.FirmenKunden(u.LoginDaten);

		Assert.True(await kunden.SetFirmenKundeAsync(new FirmenKundenApiReturn { FirmenId = 1, KundenNummer = "10077", Kurzbezeichnung = "Neu GmbH" }));
		var kunde = await kunden.GetFirmenKundenMitKundenNummerAsync("10077");
		Assert.Equal("Neu GmbH", kunde.Kurzbezeichnung);
		// Storing a VAT id twice for the same customer and country 54 replaces the earlier value;
		// the read returns only the later one.
		Assert.True(await kunden.SetLandUstId(kunde.Id, 54, "ATU12345678"));
		Assert.True(await kunden.SetLandUstId(kunde.Id, 54, "ATU87654321"));
		Assert.Equal("ATU87654321", (await kunden.GetLandUstId(kunde.Id, 54)).UmsatzSteuerId);

		Assert.False(await kunden.SetFirmenKundeAsync(new FirmenKundenApiReturn { FirmenId = 1, KundenNummer = "10001" }));
		Assert.Equal(400, kunden.LastError.StatusCode);
	}

	/// <summary>
	/// The login matches the mail without regard to case: the user registers in lower case and logs
	/// in with an upper-case first letter. The id lookup by firm 1 and short name must find that
	/// same user.
	/// </summary>
	[Fact]
	public async Task AnwenderUndVerwaltung_RegistrierenUndAnmelden()
	{
		using var u = new Umgebung();
		var anwender = new Api.FirmenAnwender(u.LoginDaten);

		Assert.True(await anwender.RegisterNewAnwenderAsync(new FirmaAnwender { FirmenId = 1, Mail = "a@kanzlei.example", KurzName = "AB", Passwort = "geheim" }));
		var angemeldet = await anwender.AnwenderLoginAsync(new FirmaAnwender { Mail = "A@kanzlei.example", Passwort = "geheim" });
		Assert.Equal("AB", angemeldet.KurzName);
		Assert.Equal(angemeldet.Id, await anwender.GetAnwenderIdAsync(1, "AB"));
		// With a wrong password the login returns null, and the client keeps the 401 in LastError.
		Assert.Null(await anwender.AnwenderLoginAsync(new FirmaAnwender { Mail = "a@kanzlei.example", Passwort = "falsch" }));
		Assert.Equal(401, anwender.LastError.StatusCode);

		var verwaltung = new Api.Verwaltung(u.LoginDaten);
		Assert.True(await verwaltung.SetUserInitialAsync(new VerwaltungsUser { FirmenId = 1, Login = "admin", Passwort = "pw", Status = true }));
		// A successful admin login is expected to come back with LetztesLogin filled.
		Assert.NotNull((await verwaltung.LoginAsync(new VerwaltungsUser { Login = "admin", Passwort = "pw" }))?.LetztesLogin);
	}

	[Fact]
	public async Task KontenUndKontenrahmen_KomplettLoeschenEntferntAuchDieKonten()
	{
		using var u = new Umgebung();
		var rahmen = new Api.Kontenrahmen(u.LoginDaten);
		var konten = new Api.Konten(u.LoginDaten);

		// The returned chart id becomes the KontenrahmenId of the new account, which links the two
		// for the complete removal below.
		long skr = await rahmen.AsyncSetKontenrahmen(new Kontenrahmen { Name = "SKR99" });
		long konto = await konten.AsyncSetNeuesKonto(new KontenNeuAnlegen { KontenrahmenId = skr, Bezeichnung = "Kasse", Wert = 1000 });
		Assert.Equal(1000, (await konten.AsyncGetKontoById(konto)).Wert);
		Assert.Single(await konten.AsyncGetKontenZuKontenrahmen(skr));

		// Removing the chart completely also removes its accounts: the list comes back empty, and
		// the single-account read returns null with 404.
		Assert.True(await rahmen.AsyncRemoveKontenrahmenKomplett(skr));
		Assert.Empty(await konten.AsyncGetKontenZuKontenrahmen(skr));
		Assert.Null(await konten.AsyncGetKontoById(konto));
		Assert.Equal(404, konten.LastError.StatusCode);
	}

	[Fact]
	public async Task KonfigParameter_NeuAnlegenLesenUndDoppelterName()
	{
		using var u = new Umgebung();
		var konfig = new Api.KonfigParameter(u.LoginDaten);

		// An id above 0 marks success; 0 is the failure value, as the duplicate case below shows.
		long id = await konfig.SetNewConfigParameterAsync(new GlobalConfig { Name = "WorkerServiceTime", Wert = "30" });
		Assert.True(id > 0);
		Assert.Equal("30", (await konfig.GetKonfigParameter(id)).Wert);
		// The stored text "30" is returned by GetWorkerServiceTimeAsync as 30000, so the value is
		// multiplied by 1000.
		Assert.Equal(30000, await konfig.GetWorkerServiceTimeAsync());

		// Name uniqueness ignores case: the lower-case variant is rejected with 0, and the message
		// says the name already exists.
		Assert.Equal(0, await konfig.SetNewConfigParameterAsync(new GlobalConfig { Name = "workerservicetime", Wert = "1" }));
		Assert.Contains("gibt es schon", konfig.LastError.Message);
	}

	[Fact]
	public async Task Logging_GefiltertUndSeitenweise_LoeschenEinesEintrags()
	{
		using var u = new Umgebung();
		var logging = new Api.Logging(u.LoginDaten);
		// Creates three entries on consecutive days. Only the third uses another application name,
		// so the "Test" filter matches two of them.
		for (int i = 1; i <= 3; i++)
			Assert.True(await logging.SetLoggingAsync(new Logging { Anwendung = i == 3 ? "Andere" : "Test", Text = $"Eintrag {i}", Datum = new DateTime(2026, 3, i), FirmenId = 1, LoggingsThemenId = 3 }));

		// With page size 1 and page 1, the total is 2 but only one item is returned. That item is
		// "Eintrag 2", the later of the two matches, so pages list newer entries first.
		var seite = await logging.GetLoggingsGefiltert(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31), appName: "Test", pageSize: 1, pageNumber: 1);
		Assert.Equal(2, seite.TotalItemCount);
		Assert.Equal("Eintrag 2", Assert.Single(seite.Items).Text);
		// A range whose start and end are the same day returns only that day's entry.
		Assert.Equal(new[] { "Eintrag 2" }, (await logging.GetLoggings(new DateTime(2026, 3, 2), new DateTime(2026, 3, 2))).Select(l => l.Text));

		Assert.True(await logging.DeleteLoggingEintragAsync(seite.Items[0].Id));
		// The id was already deleted, so the second delete fails and leaves 404 in LastError.
		Assert.False(await logging.DeleteLoggingEintragAsync(seite.Items[0].Id));
		Assert.Equal(404, logging.LastError.StatusCode);
	}

	[Fact]
	public async Task Statistik_ZaehlerMarkierenUndZaehlen()
	{
		using var u = new Umgebung();
		var statistik = new Api.Statistik(u.LoginDaten);
		// Stores two counters for the same firm and customer, with 2 and 5 imports. The query from
		// today to tomorrow is expected to find both, so they carry the current date.
		foreach (int importe in new[] { 2, 5 })
			Assert.True(await statistik.SetStatistikZaehlerAsync(new Zaehler { FirmenId = 1, FirmenKundenNummer = "10001", FirmenKundenName = "Bäckerei", AnzahlImporte = importe, ZaehlerThemenId = LizenzServerZaehlThema.buchung }));

		var offen = await statistik.GetZaehlerDatenZeitspanne(DateTime.Today, DateTime.Today.AddDays(1), firmenId: 1, abgerechnet: false);
		Assert.Equal(new[] { 2, 5 }, offen.Select(z => z.AnzahlImporte));
		Assert.Equal("10001", offen[0].KundenNummer);
		// 2 + 5 = 7 for firm 1 in the current year; the per-customer total with the arguments
		// shown is expected to be 7 as well.
		Assert.Equal(7, await statistik.GetZaehlerAnzahlImporteAsync(jahr: DateTime.Today.Year, firmenId: 1));
		Assert.Equal(7, await statistik.GetImportGesamtZaehlerFuerKundeAsync("1001", "010001"));

		// Marking the first counter (2 imports) as billed and saving it leaves 7 − 2 = 5 unbilled,
		// and exactly one billed counter in the range.
		offen[0].Abgerechnet = true;
		Assert.True(await statistik.SetZaehlerDaten(offen[0]));
		Assert.Equal(5, await statistik.GetZaehlerAnzahlImporteAsync(firmenId: 1, abgerechnet: false));
		Assert.Single(await statistik.GetZaehlerDatenZeitspanne(DateTime.Today, DateTime.Today.AddDays(1), abgerechnet: true));

		// Id 99 does not exist, so saving fails with 404.
		Assert.False(await statistik.SetZaehlerDaten(new ZaehlerDatenReturn { Id = 99 }));
		Assert.Equal(404, statistik.LastError.StatusCode);
	}

	[Fact]
	public async Task Preislisten_ZuordnungSonstStandard()
	{
		using var u = new Umgebung();
		var preise = new Api.Preislisten(u.LoginDaten);
		// AddPreisliste returns a nullable id, and the ! operator assumes success. The standard
		// list has one row priced 10; the special list sets only a price per import of 0.5.
		long standard = (await preise.AddPreisliste(new Preisliste { Name = "Standard", PreislistenZeilen = { new PreislistenZeile { Anzahl = 100, Preis = 10m } } }))!.Value;
		long sonder = (await preise.AddPreisliste(new Preisliste { Name = "Sonder", PreisProImport = 0.5m }))!.Value;
		Assert.True(await preise.SetStandardPreisliste(standard, PreislistenArt.Buchungen));

		// Firm 1 has no assignment yet, so the read gives null with 404. The standard list set
		// above is still returned per PreislistenArt, and GetAlleStandardPreislisten is keyed by
		// that type.
		Assert.Null(await preise.GetPreislistenZuordnung(1, PreislistenArt.Buchungen));
		Assert.Equal(404, preise.LastError.StatusCode);
		Assert.Equal(standard, await preise.GetStandardPreisliste(PreislistenArt.Buchungen));
		Assert.Equal(10m, (await preise.GetAlleStandardPreislisten())[PreislistenArt.Buchungen].PreislistenZeilen[0].Preis);

		Assert.True(await preise.SetPreislistenZuordnung(1, sonder, PreislistenArt.Buchungen));
		long zugeordnet = (await preise.GetPreislistenZuordnung(1, PreislistenArt.Buchungen))!.Value;
		Assert.Equal(0.5m, (await preise.GetPreisliste(zugeordnet)).PreisProImport);
		// Assigning the non-existent list id 77 fails.
		Assert.False(await preise.SetPreislistenZuordnung(1, 77, PreislistenArt.Lohn));

		// Deleting the assigned list also drops firm 1's assignment, and deleting it a second time
		// fails.
		Assert.True(await preise.DeletePreisliste(sonder));
		Assert.Null(await preise.GetPreislistenZuordnung(1, PreislistenArt.Buchungen));
		Assert.False(await preise.DeletePreisliste(sonder));
	}

	/// <summary>
	/// Expected numbers are the year passed in, then "03" for address type 3, then a six-digit
	/// counter. Peek returns the next number without reserving it, so the first Get returns that
	/// same number.
	/// </summary>
	[Fact]
	public async Task Nummernkreise_FreigegebeneNummerKommtZuerst_PeekReserviertNicht()
	{
		using var u = new Umgebung(seed => seed["AdressArten"] = new JsonArray(new JsonObject { ["Id"] = 3, ["Name"] = "Rechnung" }));
		var nummern = new Api.Nummernkreise(u.LoginDaten);

		Assert.Equal("202603000001", await nummern.PeekRechnungsnummer(3, 2026));
		Assert.Equal("202603000001", await nummern.GetRechnungsnummer(3, 2026));
		Assert.Equal("202603000002", await nummern.GetRechnungsnummer(3, 2026));
		// Another year starts its own counter at 1.
		Assert.Equal("202503000001", await nummern.GetRechnungsnummer(3, 2025));
		// A released number is handed out again before the counter moves on: 000001 comes back
		// first, and after it the counter continues at 000003.
		Assert.True(await nummern.RechnungsnummerFreigeben("202603000001"));
		Assert.Equal("202603000001", await nummern.GetRechnungsnummer(3, 2026));
		Assert.Equal("202603000003", await nummern.GetRechnungsnummer(3, 2026));

		// A number that was never issued cannot be released. Address type 4 is not seeded, so the
		// Get returns null with 404.
		Assert.False(await nummern.RechnungsnummerFreigeben("202603000009"));
		Assert.Null(await nummern.GetRechnungsnummer(4, 2026));
		Assert.Equal(404, nummern.LastError.StatusCode);
	}

	[Fact]
	public async Task ERechnung_ArchivSpeichertDieRechnung_UndLiefertDieDatei()
	{
		using var u = new Umgebung();
		var eRechnung = new Api.ERechnung(u.LoginDaten);
		// One position of 3 × 1.335 at a 19 % rate gives a net 4.005, which is stored as 4.01, and
		// a gross of 4.77.
		var rechnung = new Rechnung { Rechnungsnummer = "202601000001", Rechnungspositionen = { new Rechnungsposition { Name = "Importe", Anzahl = 3, Nettopreis = 1.335m, Steuersatz = 0.19m } } };

		// With archivieren set, the created invoice is also stored in the archive. The returned
		// bytes must load as a ZUGFeRD invoice whose grand total matches the archive entry.
		byte[] datei = await eRechnung.CreateZugferdRechnungVonItAnFirma(1, rechnung, new DateTime(2026, 1, 1), archivieren: true);
		Assert.Equal(4.77m, s2industries.ZUGFeRD.InvoiceDescriptor.Load(new MemoryStream(datei)).GrandTotalAmount);

		var eintrag = Assert.Single(await eRechnung.GetArchivUebersicht(1));
		Assert.Equal(4.01m, eintrag.Nettobetrag);
		Assert.Equal(4.77m, eintrag.Bruttobetrag);
		// The month date passed to the create call is kept as AbrechnungsMonat.
		Assert.Equal(new DateTime(2026, 1, 1), eintrag.AbrechnungsMonat);
		var gelesen = await eRechnung.GetArchivRechnung(eintrag.Id);
		Assert.Equal(rechnung.Bruttobetrag, gelesen.Bruttobetrag);
		Assert.Equal("Importe", gelesen.Rechnungspositionen[0].Name);
		// After the delete, the overview without a firm filter is empty.
		Assert.True(await eRechnung.DeleteArchivRechnung(eintrag.Id));
		Assert.Empty(await eRechnung.GetArchivUebersicht());
	}

	[Fact]
	public async Task MailsUndTemplates_VersandMitAnhangUndPlatzhalterDerEmpfaengerfirma()
	{
		using var u = new Umgebung();
		// Writes a five-byte file into the environment's folder as the attachment; the stub
		// records its size, checked below as 5.
		string pdf = Path.Combine(u.Ordner, "beleg.pdf");
		File.WriteAllBytes(pdf, new byte[] { 37, 80, 68, 70, 45 });
		var mails = new Api.Mails(u.LoginDaten);

		Assert.True(await mails.SendeMailAsync(new MailParameter { Empfaenger = "kunde@beispiel.example", Subject = "Rechnung", Anhaenge = { pdf } }));
		Assert.True(await mails.SendeBelegMailAsync(new List<string> { pdf }, "belege@beispiel.example", false));
		// An empty recipient is rejected with 400 and not stored, so the outbox holds only the two
		// mails sent before.
		Assert.False(await mails.SendeMailAsync(new MailParameter { Empfaenger = "" }));
		Assert.Equal(400, mails.LastError.StatusCode);
		// The stub keeps mails in sending order: the first records the attachment's byte count,
		// and the second keeps the attachment's file name.
		var postausgang = u.ApiZustand()["Mails"]!.AsArray();
		Assert.Equal(2, postausgang.Count);
		Assert.Equal(5, (int)postausgang[0]!["Anhaenge"]![0]!["Bytes"]!);
		Assert.Equal("beleg.pdf", (string?)postausgang[1]!["Anhaenge"]![0]!["Name"]);

		var templates = new Api.MailTemplates(u.LoginDaten);
		// The template text contains {Name}. GetTemplateAnFirma fills it from the receiving firm's
		// stub data, as the expected string shows, and a template name that was never stored gives
		// null.
		Assert.True(await templates.SetMailTemplateAsync(new ModelsCS.GlobalRalvitixApi.MailTemplates.MailTemplate { FirmenId = 1, Name = "Rechnung", LaenderId = 317, Text = "Hallo {Name}" }));
		Assert.Equal("Hallo Steuerbüro Muster (Stub)", (await templates.GetTemplateAnFirma(1, 1, "Rechnung")).Text);
		Assert.Null(await templates.GetTemplate(1, "Mahnung"));
	}

	[Fact]
	public async Task LaenderSteuern_SatzWirdBeimLandGelesen()
	{
		// Country 54 is seeded with ISO code AT so that Laender.GetLand("AT") can find it; the
		// rate stored through LaenderSteuern must appear in that country's LaenderSteuersaetze.
		using var u = new Umgebung(seed => seed["Laender"] = new JsonArray(new JsonObject { ["Id"] = 54, ["LaenderName"] = "Österreich", ["IsoCode2"] = "AT", ["EuLand"] = true }));
		var steuern = new Api.LaenderSteuern(u.LoginDaten);

		long id = await steuern.SetSteuerFuerLandAsync(new LandSteuer { LaenderId = 54, DatumVon = new DateTime(2016, 1, 1), DatumBis = new DateTime(2099, 12, 31), Voll = 20m });
		Assert.True(id > 0);
		Assert.Equal(20m, Assert.Single((await new Api.Laender(u.LoginDaten).GetLand("AT")).LaenderSteuersaetze).Voll);
		// Country 9 is not seeded, so the store returns 0 with 404.
		Assert.Equal(0, await steuern.SetSteuerFuerLandAsync(new LandSteuer { LaenderId = 9 }));
		Assert.Equal(404, steuern.LastError.StatusCode);
	}

	[Fact]
	public async Task Lohn_LohnartenJeMandantUndLohnliste()
	{
		using var u = new Umgebung();
		var lohn = new Api.Lohn(u.LoginDaten);

		// Wage types are stored and read by customer number; an unknown number returns null rather
		// than an empty list.
		Assert.True(await lohn.SetLohnartenFuerFirmaAsync("10001", new List<Lohnart> { new() { Nummer = 100, Bezeichnung = "Gehalt" } }));
		Assert.Equal("Gehalt", Assert.Single(await lohn.GetLohnartenFuerFirmaKunden("10001")).Bezeichnung);
		// The existence check matches a wage list by customer id and name, so "Jahr" is not found.
		long liste = await lohn.CreateLohnlisteAsync(new LohnListeApiReturn { FirmenKundenId = 1, Name = "Monat" });
		Assert.True(liste > 0);
		Assert.True(await lohn.CheckLohnlisteVorhandenAsync(1, "Monat"));
		Assert.False(await lohn.CheckLohnlisteVorhandenAsync(1, "Jahr"));
		Assert.Null(await lohn.GetLohnartenFuerFirmaKunden("99999"));
	}

	[Fact]
	public async Task Parser_ZuweisungUndOAuthSession()
	{
		using var u = new Umgebung();
		var parser = new Api.Parser(u.LoginDaten);

		// Assigning the same parser to firm 1 twice replaces the value: only one assignment with
		// "b" remains, the parser counts one, and the first call's result already carries an id.
		long id = await parser.SetParserAsync(new ParserForUpdate { Name = "ShopifyErloese" });
		var zuweisung = await parser.SetParserZuFirmaAsync(new ParserZuFirma { ParserId = id, FirmenId = 1, Wert = "a" });
		await parser.SetParserZuFirmaAsync(new ParserZuFirma { ParserId = id, FirmenId = 1, Wert = "b" });
		Assert.Equal("b", Assert.Single(await parser.GetVorhandeneParserZuFirmenZuweisungenAsync(1)).Wert);
		Assert.Equal(1, (await parser.GetParserAsync(id)).ZuweisungenZuFirma);
		Assert.True(zuweisung.Id > 0);

		// (authUrl, state) come back in the declared order
		var (authUrl, state) = await parser.ShopifyOAuthSessionErstellenAsync("client", "secret", "laden.myshopify.example");
		// The state must appear in the authorization URL; the callback below passes the same state
		// to complete that session.
		Assert.StartsWith("https://laden.myshopify.example/", authUrl);
		Assert.Contains(state!, authUrl);

		// the shop's redirect (state, code) completes the session; the token fetch returns the token (eBay: with its lifetimes)
		using var shop = new HttpClient { BaseAddress = new Uri(u.LoginDaten.Url) };
		(await shop.GetAsync($"ShopifyOAuth/ShopifyOAuthCallback?state={state}&code=c1")).EnsureSuccessStatusCode();
		// The token is fetched by state only after the callback has completed the session.
		Assert.NotEmpty((await parser.ShopifyOAuthTokenAbholenAsync(state)).token);
		var (_, ebayState) = await parser.EbayOAuthSessionErstellenAsync("app", "cert", "ru-name", "https://api.ebay.example");
		(await shop.GetAsync($"EbayOAuth/EbayOAuthCallback?state={ebayState}&code=c2")).EnsureSuccessStatusCode();
		var (ebayToken, zugriff, refresh) = await parser.EbayOAuthTokenAbholenAsync(ebayState!);
		// Expects a non-empty token together with the access and refresh lifetimes the stub
		// reports, all compared as one tuple.
		Assert.Equal((true, 7200, 47304000), (ebayToken.Length > 0, zugriff, refresh));
	}

	[Fact]
	public async Task RemoteAccounts_SshSchluesselAendertNurDenSchluessel()
	{
		using var u = new Umgebung();
		var remote = new Api.RemoteAccounts(u.LoginDaten);

		// The account is stored and read with the same extra string "geheim". Setting the key
		// afterwards must change only SshKey, and all other fields are compared as one tuple.
		long id = await remote.SetUserAccountAsync(new RemoteAccount { SshUser = "stb", SshPasswort = "pw", StickNummer = "STICK-1", RemoteServerId = 2, Status = true }, "geheim");
		Assert.True(await remote.SetSshKeyToAccountAsync(id, "ssh-rsa AAAA"));
		var konto = Assert.Single(await remote.GetAllUserAccountsAsync("geheim"));
		Assert.Equal(("stb", "pw", "STICK-1", 2L, true, "ssh-rsa AAAA"), (konto.SshUser, konto.SshPasswort, konto.StickNummer, konto.RemoteServerId, konto.Status, konto.SshKey));
	}

	[Fact]
	public async Task KaConnect_RegistrierenAnmeldenUndMitWebTokenLesen()
	{
		// Seeds a price of 12.5 and links user 1 to service 7; the price lookup below is expected
		// to return that seeded value.
		using var u = new Umgebung(seed =>
		{
			seed["KaConnectBuchungszeiten"] = new JsonArray(new JsonObject { ["Id"] = 1, ["Name"] = "Monat", ["Wert"] = 12.5 });
			seed["KaConnectDienstZuUser"] = new JsonArray(new JsonObject { ["KaConnectUserId"] = 1, ["KaConnectDiensteId"] = 7 });
		});
		var ka = new Api.KaConnect(u.LoginDaten);

		Assert.True(await ka.RegisterNewWebUserAsync(new LoginDatenWeb { Mail = "web@kunde.example", Passwort = "pw", Vorname = "Wera", FirmenId = 1, Status = true }));
		// The same mail in different case is rejected as a duplicate registration.
		Assert.False(await ka.RegisterNewWebUserAsync(new LoginDatenWeb { Mail = "WEB@kunde.example", Passwort = "x" }));
		var login = await ka.WebLoginAsync(new LoginDaten { Login = "web@kunde.example", Password = "pw" });
		// The web token must have three dot-separated parts, the shape of a JSON Web Token.
		Assert.Equal(3, login.WebToken.Split('.').Length);

		// A client built only from the URL and the web token, without the master login, must be
		// able to read the web user.
		var alsWebUser = new Api.KaConnect(new LoginDaten { Url = u.LoginDaten.Url, WebToken = login.WebToken });
		Assert.Equal("Wera", (await alsWebUser.GetWebUserAsync(login.KaConnectUserId)).Vorname);
		Assert.Equal(12.5, await new Api.KaConnectBuchungszeiten(u.LoginDaten).GetPreisFuerUserDienstAsync(1, 7, 1));
		// A wrong password gives null and a 401 in LastError.
		Assert.Null(await ka.WebLoginAsync(new LoginDaten { Login = "web@kunde.example", Password = "falsch" }));
		Assert.Equal(401, ka.LastError.StatusCode);
	}

	[Fact]
	public async Task Hilfe_TextJeLandUndSchluessel()
	{
		// Country 317 is seeded with ISO code "DE". Help text is stored by country id and read
		// back by theme and ISO code, and the theme yields a single key.
		using var u = new Umgebung(seed => seed["Laender"] = new JsonArray(new JsonObject { ["Id"] = 317, ["IsoCode2"] = "DE" }));
		var hilfe = new Api.Hilfe(u.LoginDaten);

		Assert.True(await hilfe.SetNewHilfeAsync(new HilfeText { LaenderId = 317, Thema = "Import", Text = "So geht der Import." }));
		Assert.Equal("So geht der Import.", await hilfe.GetHilfeTextAsync("Import", "DE"));
		Assert.Single(await hilfe.GetHilfeSchluesselAsync("Import"));
	}
}

/// <summary>Logger rules: time stamp and ignored kinds, buffering and flush, fan-out, API/mail loggers through the clients.</summary>
[Collection("TaxPilot")]
public class LoggerTests
{
	/// <summary>
	/// The expected line is the time stamp in the given format, ": ", the kind in brackets, the
	/// message and a line break. The Debug message is in the ignored kinds and writes nothing.
	/// </summary>
	[Fact]
	public void Konfiguration_ZeitstempelFehlerartUndIgnorierteArten()
	{
		var logger = new StringBuilderLogger
		{
			Configuration = new LoggerConfiguration { IncludeTimeStamp = true, TimeStampFormat = "yyyy", IncludeFehlerArt = true, IgnoredFehlerArten = { FehlerArten.Debug } },
		};
		logger.Log("sichtbar", FehlerArten.Fehler);
		logger.Log("unsichtbar", FehlerArten.Debug);

		Assert.Equal($"{DateTime.Now:yyyy}: [{FehlerArten.Fehler}] sichtbar{Environment.NewLine}", logger.GetLogText());
	}

	/// <summary>
	/// Nothing reaches the target before Flush. The expected text holds both lines plus one more
	/// line break, and the second Flush adds nothing further.
	/// </summary>
	[Fact]
	public void Gepuffert_ErstFlushGibtWeiter_UndNurEinmal()
	{
		var ziel = new StringBuilderLogger();
		var puffer = new BufferedLoggingWrapper(ziel);
		puffer.Log("eins", FehlerArten.Info);
		puffer.Log("zwei", FehlerArten.Warnung);
		Assert.Equal("", ziel.GetLogText());

		puffer.Flush();
		puffer.Flush();
		Assert.Equal($"eins{Environment.NewLine}zwei{Environment.NewLine}{Environment.NewLine}", ziel.GetLogText());
	}

	/// <summary>
	/// MultiLogger passes each message to all its loggers, and each applies its own configuration,
	/// so b drops the Info line. GetLogger returns the first logger of the type (a), and
	/// GetAllLogger finds both StringBuilderLoggers but not the NullLogger.
	/// </summary>
	[Fact]
	public void MultiLogger_VerteiltAufAlle_UndFindetNachTyp()
	{
		var a = new StringBuilderLogger();
		var b = new StringBuilderLogger { Configuration = new LoggerConfiguration { IgnoredFehlerArten = { FehlerArten.Info } } };
		var multi = new MultiLogger(a, new NullLogger(), b);

		multi.Log("hallo", FehlerArten.Info);
		multi.Log("achtung", FehlerArten.Warnung);

		Assert.Equal($"hallo{Environment.NewLine}achtung{Environment.NewLine}", a.GetLogText());
		Assert.Equal($"achtung{Environment.NewLine}", b.GetLogText());
		Assert.Same(a, multi.GetLogger<StringBuilderLogger>());
		Assert.Equal(2, multi.GetAllLogger<StringBuilderLogger>().Count);
	}

	/// <summary>
	/// Messages go through the logging API into the stub. The ignored Debug message and the
	/// whitespace-only message create no entry, and the kind's numeric value is stored as
	/// LoggingsThemenId.
	/// </summary>
	[Fact]
	public void ApiLogger_SchreibtUeberLoggingApi_MitFehlerartAlsThema()
	{
		using var u = new Umgebung();
		var logger = new ApiLogger(u.LoginDaten) { Anwendung = "Test", FirmenId = 1, Configuration = new LoggerConfiguration { IgnoredFehlerArten = { FehlerArten.Debug } } };

		logger.Log("Import fehlgeschlagen", FehlerArten.Fehler);
		logger.Log("nur Debug", FehlerArten.Debug);
		logger.Log("  ", FehlerArten.Fehler);

		var eintrag = Assert.Single(u.ApiZustand()["Loggings"]!.AsArray());
		Assert.Equal("Import fehlgeschlagen", (string?)eintrag!["Text"]);
		Assert.Equal((int)FehlerArten.Fehler, (int)eintrag["LoggingsThemenId"]!);
	}

	[Fact]
	public void MailLogger_SammeltUndVersendetBeimFlush_MitErneuertemToken()
	{
		// tokens live 1 s: the second flush only works if the logger renews its client
		using var u = new Umgebung(seed => seed["TokenLaufzeitSekunden"] = 1);
		// Each Flush sends the lines collected so far as one mail, and Dispose sends what was
		// logged since the last flush. The result is two mails with one line each, both using the
		// Betreff as subject.
		var logger = new MailLogger(u.LoginDaten, "master") { Empfaenger = "admin@kanzlei.example", Betreff = "Protokoll" };

		logger.Log("Zeile 1", FehlerArten.Info);
		logger.Flush();
		// Waits 1.5 s, longer than the 1 s token lifetime, so the mail sent by Dispose needs a
		// fresh token.
		Thread.Sleep(1500);
		logger.Log("Zeile 2", FehlerArten.Info);
		logger.Dispose();

		var mails = u.ApiZustand()["Mails"]!.AsArray();
		Assert.Equal(new[] { $"Zeile 1{Environment.NewLine}", $"Zeile 2{Environment.NewLine}" }, mails.Select(m => (string?)m!["Text"]));
		Assert.Equal("Protokoll", (string?)mails[1]!["Subject"]);
	}
}

/// <summary>Kontenrevision: the account-sheet rows of one account go to the API, the reply is plain text.</summary>
[Collection("TaxPilot")]
public class KontenrevisionTests
{
	/// <summary>
	/// Bruttobertag turns the net 100 into 119, adding 19 %. The reply gives the row count, the
	/// balance as the sum of amounts (100 − 40.5 = 59.50) and an open count of 1, which matches the
	/// one row without Ausgeziffert in each call. After both calls the stub holds only the row of
	/// the latest call, RE-2.
	/// </summary>
	[Fact]
	public async Task Kontenrevisionen_SendetKontoblattZeilen_UndErhaeltTextantwort()
	{
		using var u = new Umgebung();
		var revision = new Api.Kontenrevision(u.LoginDaten);
		var zeilen = new List<LogikCS.Addison.KontoblattZeile>
		{
			new() { Kontonummer = "3272", Betrag = 100m, Belegnummer_1 = "RE-1", Ausgeziffert = "A1" },
			new() { Kontonummer = "3272", Betrag = -40.5m, Belegnummer_1 = "RE-2" },
		};
		Assert.Equal(119m, zeilen[0].Bruttobertag());

		Assert.Equal("Konto 3272: 2 Buchungen, Saldo 59.50, offen 1", await revision.Kontenrevisionen(10001, "2025", 3272, zeilen));
		Assert.Equal("Konto 3272: 1 Buchungen, Saldo -40.50, offen 1", await revision.Kontenrevisionen(10001, "2025", 3272, zeilen.Skip(1).ToList()));
		Assert.Equal("RE-2", (string?)Assert.Single(u.ApiZustand()["Kontenrevision"]!.AsArray())!["Belegnummer_1"]);
	}
}
