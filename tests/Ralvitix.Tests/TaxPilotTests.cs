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

		int anzahl = new TaxPilotStammdaten(umgebung.LoginDaten).StammdatenExport();

		Assert.Equal(2, anzahl);
		JsonObject mandanten = umgebung.ApiZustand()["Mandanten"]!.AsObject();
		JsonObject aktiv = mandanten["10001"]!.AsObject();
		Assert.Equal("MUSTERBAU", (string?)aktiv["KurzName"]);
		Assert.Equal("buchhaltung@musterbau.example", (string?)aktiv["Mail"]);
		Assert.Equal(new[] { "2026-01-01T00:00:00", "2025-01-01T00:00:00" }, aktiv["Wirtschaftsjahre"]!.AsArray().Select(w => (string?)w!["Beginn"]));
		Assert.Equal("Bernd", (string?)aktiv["AnsprechpartnerFibu"]!["Vorname"]);
		Assert.False((bool)mandanten["10002"]!["IstAktiv"]!);
		Assert.Empty(mandanten["10002"]!["Wirtschaftsjahre"]!.AsArray());

		Assert.Equal(0, new TaxPilotStammdaten(umgebung.LoginDaten).StammdatenExport());
	}

	[Fact]
	public void FirmaNichtFreigeschaltetOderOhneDirektImport_ExportiertUndImportiertNichts()
	{
		using (var gesperrt = new Umgebung(seed => seed["Firmen"]![0]!["Status"] = false))
		{
			gesperrt.Beispiel("EXTF_Buchungsstapel_10001.csv");
			Assert.Equal(0, new TaxPilotStammdaten(gesperrt.LoginDaten).StammdatenExport());
			Assert.Equal(0, new TaxPilotImporte(gesperrt.LoginDaten).Import());
			Assert.Empty(gesperrt.ApiZustand()["Mandanten"]!.AsObject());
			Assert.True(File.Exists(Path.Combine(gesperrt.ImportOrdner, "EXTF_Buchungsstapel_10001.csv")));
		}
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
