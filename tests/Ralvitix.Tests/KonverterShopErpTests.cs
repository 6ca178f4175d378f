using Ralvitix.LogikCS.Konverter;
using static Ralvitix.Tests.KonverterTests;

namespace Ralvitix.Tests;

/// <summary>
/// Erlös- und Zahlungskonverter der Shops und Warenwirtschaften: je Gruppe ein Lauf durch den echten Konstruktor,
/// Sätze kurz als Umsatz|S/H|Konto|Gegenkonto|BU|Belegdatum|Belegfeld 1 (Erlöskonto und Steuerschlüssel aus dem HabenErmittler).
/// </summary>
[Collection("TaxPilot")]
public class KonverterShopErpTests
{
	[Fact]
	public void Shops_EtsyShopifyShopwareWooCommerce()
	{
		using var u = new Umgebung(Konten(("SollKontoEtsy", 10120), ("BankEtsy", 1841), ("sollKontoShopify", 10080), ("Bank_Shopify", 1822), ("sollKontoPaypal", 10020),
			("sollKontoKlarna", 10040), ("SollkontoBank", 10030), ("sollKontoRechnung", 10140)));
		// Etsy (26 Spalten, Datum en-US): je Bestellung Debitor an Bank Etsy und Gebühr, am Ende die Summe der Nettobeträge an Banktransit
		Assert.Equal(new[] { "25,00|S|10120|1841||1003|3001", "1,25|S|1841|6855||1003|3001", "40,00|S|10120|1841||1203|3002", "2,00|S|1841|6855||1203|3002",
			"61,75|S|1841|1460||1203|Auszahlungsbertag" }, Lauf(u, "etsy_erloese.csv", p => new EtsyErloese(p)));
		// Shopify: Debitor je Zahlart, Steuersatz aus der Steuerzeile, Lieferung nach FR aus dem Sitzland = OSS
		Assert.Equal(new[] { "119,00|S|10080|4400|3|0503|#1001", "120,00|S|10020|4321|240|0603|#1002" }, Lauf(u, "shopify_erloese.csv", p => new ShopifyErloese(p)));
		// Shopify Payments: Gebühr ohne eigenes Konto Gebuehren_Shopify auf "Gebühren" ohne BU, Auszahlung ohne Banktransit_Shopify auf Banktransit
		Assert.Equal(new[] { "119,00|S|1822|10080||0503|#1001", "3,87|S|6855|1822||0503|#1001", "20,00|H|1822|10080||0603|#1002", "95,13|S|1460|1822||1003|Auszahlung" },
			Lauf(u, "shopify_zahlungen.csv", p => new ShopifyZahlungen(p)));
		// Shopware: Empfänger Spalte 26, Versand Spalte 27; AT aus DE = OSS (Sammelkonto), NL mit USt-IdNr. = ig. Lieferung
		Assert.Equal(new[] { "119,00|S|10020|4400|3|0703|SW-1", "60,00|S|10030|4320|240|0803|SW-2", "100,00|S|10040|4125||0903|SW-3" },
			Lauf(u, "shopware_erloese.csv", p => new ShopwareErloese(p)));
		// WooCommerce: Drittland CH mit eigenem Konto; B2B ohne USt-IdNr. bleibt Inland
		Assert.Equal(new[] { "119,00|S|10020|4400|3|1003|WC-1", "50,00|S|10140|4339||1103|R-2", "238,00|S|10000|4400|3|1103|R-3" },
			Lauf(u, "woocommerce.csv", p => new WooCommerceErloese(p)));
	}

	[Fact]
	public void Warenwirtschaften_BillbeeJtlAfterbuyPlentymarkets()
	{
		using var u = new Umgebung(Konten(("sollKontoPaypal", 10020), ("sollKontoRechnung", 10140), ("SollkontoBank", 10030)));
		// Billbee: Beleg 1 aus der Zahlungsreferenz (PayPal) bzw. Rechnungsnummer; Gutschrift mit negativem Betrag im Haben
		Assert.Equal(new[] { "119,00|S|10020|4400|3|1203|PAY-1", "60,00|S|10030|4321|240|1303|BB-R2", "30,00|H|10030|4300|2|1303|BB-G3" },
			Lauf(u, "billbee.csv", p => new BillBeeErloese(p)));
		// JTL: Debitor aus der Datei, ig. Lieferung nach NL mit USt-IdNr.; Gutschrift, Nullbeträge werden nicht gebucht
		Assert.Equal(new[] { "119,00|S|10010|4400|3|1403|JR-1", "100,00|S|10011|4125||1403|JR-2" }, Lauf(u, "jtl_rechnung.csv", p => new JtlRechnung(p)));
		Assert.Equal(new[] { "59,50|H|10010|4400|3|1503|PayPal" }, Lauf(u, "jtl_gutschrift.csv", p => new JtlGutschrift(p)));
		// Afterbuy: PayPal-Id als Beleg; Rückgabe mit Gutschriftsdatum (Spalte 67) im Haben
		Assert.Equal(new[] { "119,00|S|10020|4400|3|1603|PP-77", "21,40|H|10140|4300|2|1703|AB-2", "59,50|S|10020|4400|3|1803|PP-78" }, Lauf(u, "afterbuy.csv", p => new IxnoviaAfterbuyErloese(p)));
		// Plentymarkets (JSON): Positionen je Bestellung summiert, Storno (Status 8–11) negativ; vor 2025 und Zahlart 6050 nicht gebucht
		Assert.Equal(new[] { "119,00|S|10020|4400|3|1803|EXT-501", "30,00|H|10140|4321|240|1903|502" }, Lauf(u, "plenty.json", p => new PlentyMarketsBestellung(p)));
	}

	[Fact]
	public void RalvitixStandardCsv_ErloeseMitOssUndBelegPaket()
	{
		using var u = new Umgebung();
		var parser = Parser(u, "ralvitix_standard.csv", "RalvitixStandardCsv");
		Directory.CreateDirectory(parser.WarteschlangenPfade.AusgangsBelege);
		File.Copy(Path.Combine(AppContext.BaseDirectory, "Daten", "Konverter", "RE-1.pdf"), Path.Combine(parser.WarteschlangenPfade.AusgangsBelege, "RE-1.pdf"));

		new RalvitixStandardCsv(parser);

		var (_, zeilen) = Extf(parser);
		string[] Satz(string[] z) => new[] { z[0], z[1], z[6], z[7], z[8], z[9], z[10], z[11], z[39], z[40] };
		Assert.Equal(new[] { "119,00", "S", "10000", "4400", "3", "2003", "RS-1", "B-1", "", "" }, Satz(zeilen[0]));
		Assert.Equal(new[] { "122,00", "S", "10000", "4320", "240", "2103", "RS-2", "B-2", "IT", "22" }, Satz(zeilen[1])); // OSS nach IT
		Assert.Equal(2, zeilen.Count); // Betrag 0 wird nicht gebucht
		var index = ToolsAllgemein.ReadXmlIndexFromFile(Path.Combine(parser.WarteschlangenPfade.Fertig, "entpackt"));
		Assert.Equal(zeilen[0][19], "BEDI " + Assert.Single(index).Guid);
	}
}
