/*
 * Tests helper code against real counterparts: SFTP transfers against an sshd started once per
 * test class, zip, ini, csv and log-book file tools, Amazon report names, headers and completeness
 * texts, OSS account and posting-key logic, versioned password encryption, URL checks against a
 * local HttpListener, and a parser documentation PDF fetched through Umgebung. Three Fact
 * attributes turn tests into skips when the platform or the sshd binary does not fit. Classes that
 * implement IDisposable get a temp folder per test, because xUnit creates a new instance for each
 * test and disposes it afterwards.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json.Nodes;
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.DataBaseLogik;
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.LogikCS.Tools;
using Ralvitix.LogikCS.Tools.Amazon;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Renci.SshNet.Common;
using Land = Ralvitix.DataCS.ZALLABEX.Laender;
using MandantDb = Ralvitix.DataCS.ZALLABEX.Mandanten;
using LaenderListe = Ralvitix.ModelsCS.GlobalRalvitixApi.Tools.Laender;

namespace Ralvitix.Tests;

/// <summary>
/// Skip is set in the constructor. xUnit reads it during discovery, so on other systems the test is
/// reported as skipped instead of failed.
/// </summary>
public sealed class NurWindowsFactAttribute : FactAttribute
{
	public NurWindowsFactAttribute() { if (!OperatingSystem.IsWindows()) Skip = "nur unter Windows (System.Drawing, DPAPI)"; }
}

public sealed class NurLinuxFactAttribute : FactAttribute
{
	public NurLinuxFactAttribute() { if (!OperatingSystem.IsLinux()) Skip = "prüft das Verhalten unter Linux"; }
}

/// <summary>Fact gegen einen echten SFTP-Server: das sshd von Debians openssh-server (.ci/run installiert es).</summary>
public sealed class SftpFactAttribute : FactAttribute
{
	/// <summary>
	/// This uses the same check as the SftpServer constructor, which returns early without the
	/// binary. The fixture can still be built, and the tests are then skipped.
	/// </summary>
	public SftpFactAttribute() { if (!File.Exists(SftpServer.Sshd)) Skip = "openssh-server fehlt (" + SftpServer.Sshd + ")"; }
}

/// <summary>
/// Startet ein eigenes sshd (Subsystem sftp) auf 127.0.0.1 und einem freien Port, Anmeldung des aktuellen Benutzers
/// per Schlüssel (einer ohne, einer mit Passphrase); Host- und Benutzerschlüssel entstehen mit ssh-keygen im Temp-Ordner.
/// </summary>
public sealed class SftpServer : IDisposable
{
	public const string Sshd = "/usr/sbin/sshd";
	public const string Passphrase = "Kanzlei-2024";
	public string Ordner { get; } = Directory.CreateTempSubdirectory("ralvitix-sftp-").FullName;
	public int Port { get; }
	public string Benutzer { get; } = Environment.UserName;
	public string Schluessel => Path.Combine(Ordner, "benutzer");
	public string SchluesselMitPassphrase => Path.Combine(Ordner, "benutzer2");
	/// <summary>
	/// This stays null when sshd is missing, which is why Dispose uses null-conditional calls.
	/// </summary>
	private readonly Process? _sshd;

	public SftpServer()
	{
		if (!File.Exists(Sshd)) return;
		// Creates three ed25519 keys: a host key, a user key with an empty passphrase, and a user
		// key protected by Passphrase. Programm throws if ssh-keygen exits with a nonzero code.
		Programm("ssh-keygen", "-q", "-t", "ed25519", "-N", "", "-f", Path.Combine(Ordner, "host"));
		Programm("ssh-keygen", "-q", "-t", "ed25519", "-N", "", "-f", Schluessel);
		Programm("ssh-keygen", "-q", "-t", "ed25519", "-N", Passphrase, "-f", SchluesselMitPassphrase);
		// Both public keys go into one authorized_keys file, so either private key authenticates
		// the current user.
		File.WriteAllText(Path.Combine(Ordner, "authorized_keys"), File.ReadAllText(Schluessel + ".pub") + File.ReadAllText(SchluesselMitPassphrase + ".pub"));
		// The listener is disposed before sshd starts, which frees the OS-chosen port for sshd to
		// bind.
		using (var l = new TcpListener(IPAddress.Loopback, 0)) { l.Start(); Port = ((IPEndPoint)l.LocalEndpoint).Port; }
		// Everything sshd needs lives in the temp folder. StrictModes no skips the permission
		// checks on that folder, and internal-sftp serves SFTP without an external sftp-server
		// binary.
		File.WriteAllText(Path.Combine(Ordner, "sshd_config"), string.Join("\n",
			"ListenAddress 127.0.0.1", $"Port {Port}", $"HostKey {Ordner}/host", $"PidFile {Ordner}/sshd.pid",
			$"AuthorizedKeysFile {Ordner}/authorized_keys", "StrictModes no", "UsePAM no", "PasswordAuthentication yes",
			"KbdInteractiveAuthentication no", "Subsystem sftp internal-sftp") + "\n");
		// When running as root, sshd expects the /run/sshd directory to exist.
		if (Environment.UserName == "root") Directory.CreateDirectory("/run/sshd");
		var start = new ProcessStartInfo(Sshd) { RedirectStandardError = true };
		// -D keeps sshd in the foreground, so the Process handle is the server itself and Kill
		// stops it. -e writes its log to stderr, which is read if it exits early.
		foreach (string a in new[] { "-D", "-e", "-f", Path.Combine(Ordner, "sshd_config") }) start.ArgumentList.Add(a);
		_sshd = Process.Start(start)!;
		// The loop has no bound of its own. Once i reaches 100, the exception filter no longer
		// catches SocketException, so after roughly 10 seconds the connection error propagates.
		for (int i = 0; ; i++)
		{
			if (_sshd.HasExited) throw new InvalidOperationException("sshd beendet: " + _sshd.StandardError.ReadToEnd());
			try { using var c = new TcpClient("127.0.0.1", Port); return; }
			catch (SocketException) when (i < 100) { Thread.Sleep(100); }
		}
	}

	private static void Programm(string datei, params string[] argumente)
	{
		// Stdout is redirected and not read. The method waits for the process to exit and reports
		// any nonzero exit code as an exception.
		var start = new ProcessStartInfo(datei) { RedirectStandardOutput = true };
		foreach (string a in argumente) start.ArgumentList.Add(a);
		using var p = Process.Start(start)!;
		p.WaitForExit();
		if (p.ExitCode != 0) throw new InvalidOperationException(datei + " Exitcode " + p.ExitCode);
	}

	public void Dispose()
	{
		try { _sshd?.Kill(true); } catch (InvalidOperationException) { }
		_sshd?.Dispose();
		// An IOException while deleting is ignored, so Dispose does not fail after the server has
		// already been stopped.
		try { Directory.Delete(Ordner, true); } catch (IOException) { }
	}
}

/// <summary>
/// IClassFixture shares one SftpServer across all tests of this class, while _lokal is created and
/// deleted for each test instance.
/// </summary>
public sealed class SftpTests : IClassFixture<SftpServer>, IDisposable
{
	private readonly SftpServer _server;
	private readonly string _lokal = Directory.CreateTempSubdirectory("ralvitix-sftp-lokal-").FullName;

	public SftpTests(SftpServer server) => _server = server;
	public void Dispose() => Directory.Delete(_lokal, true);

	/// <summary>
	/// sshd runs as the current user on this machine, so remote paths are ordinary folders under
	/// the server's temp folder and the results can be checked with File APIs.
	/// </summary>
	private string RemoteOrdner(string name) => Directory.CreateDirectory(Path.Combine(_server.Ordner, name)).FullName;

	[SftpFact]
	public async Task Datei_hoch_und_wieder_herunter_mit_Hashpruefung()
	{
		byte[] inhalt = new byte[200_000];
		// A fixed seed makes the 200,000 bytes reproducible across runs.
		new Random(7).NextBytes(inhalt);
		string lokal = Path.Combine(_lokal, "beleg.pdf");
		File.WriteAllBytes(lokal, inhalt);
		string remote = Path.Combine(RemoteOrdner("ablage"), "beleg.pdf");
		// The remote file already exists with different content, so the assertion below shows that
		// the upload overwrites it.
		File.WriteAllText(remote, "alte Fassung");

		using var client = SftpHelfer.CreateSftpClient("127.0.0.1", _server.Benutzer, _server.Schluessel, (long)_server.Port);
		Assert.True(await SftpHelfer.KopiereFileToSftpAsync(lokal, client, remote));
		Assert.Equal(inhalt, File.ReadAllBytes(remote));

		string zurueck = Path.Combine(_lokal, "zurueck.pdf");
		Assert.True(await SftpHelfer.KopiereFileFromSftpAsync(client, remote, zurueck));
		Assert.Equal(inhalt, File.ReadAllBytes(zurueck));
	}

	[SftpFact]
	public async Task Ordner_kopieren_und_verschieben_zwischen_zwei_Verbindungen()
	{
		string quelle = RemoteOrdner("quelle"), kopie = RemoteOrdner("kopie"), ziel = RemoteOrdner("ziel");
		File.WriteAllText(Path.Combine(quelle, "a.csv"), "1;2");
		File.WriteAllText(Path.Combine(quelle, "b.csv"), "3;4");
		Directory.CreateDirectory(Path.Combine(quelle, "unterordner"));
		// The old remote a.csv is longer than the new content, so expecting exactly "1;2" shows
		// that the copy truncates instead of leaving the old tail.
		File.WriteAllText(Path.Combine(kopie, "a.csv"), "alte, laengere Fassung");

		using var q = SftpHelfer.CreateSftpClient("127.0.0.1", _server.Benutzer, _server.Schluessel, (long)_server.Port);
		// This second connection logs in with the passphrase-protected key through the overload
		// with a passphrase and an int port, while the first uses the overload with a long port.
		using var z = SftpHelfer.CreateSftpClient("127.0.0.1", _server.Benutzer, _server.SchluesselMitPassphrase, SftpServer.Passphrase, _server.Port);

		Assert.True(await SftpHelfer.FilesKopieren(q, z, quelle + "/", kopie + "/"));
		Assert.Equal(new[] { "a.csv", "b.csv" }, Directory.GetFiles(kopie).Select(Path.GetFileName).Order());
		Assert.Equal("1;2", File.ReadAllText(Path.Combine(kopie, "a.csv")));
		// Copying leaves both source files in place. The move below empties the source of files
		// but keeps the subfolder.
		Assert.Equal(2, Directory.GetFiles(quelle).Length);

		Assert.True(await SftpHelfer.FilesVerschieben(q, z, quelle + "/", ziel + "/"));
		Assert.Equal("3;4", File.ReadAllText(Path.Combine(ziel, "b.csv")));
		Assert.Empty(Directory.GetFiles(quelle));
		Assert.True(Directory.Exists(Path.Combine(quelle, "unterordner")));
	}

	[SftpFact]
	public async Task Fehlende_Datei_und_falsches_Passwort()
	{
		// This client is built with credentials that cannot log in. The first assertion expects
		// the missing local file to be reported as FileNotFoundException, so the local check comes
		// before any authentication error.
		using var client = SftpHelfer.CreateSftpClient("127.0.0.1", _server.Benutzer, "falsch", _server.Port);
		await Assert.ThrowsAsync<FileNotFoundException>(() => SftpHelfer.KopiereFileToSftpAsync(Path.Combine(_lokal, "fehlt.pdf"), client, "/tmp/x"));
		string lokal = Path.Combine(_lokal, "da.txt");
		File.WriteAllText(lokal, "x");
		await Assert.ThrowsAsync<SshAuthenticationException>(() => SftpHelfer.KopiereFileToSftpAsync(lokal, client, Path.Combine(_server.Ordner, "da.txt")));
	}
}

public sealed class DateiWerkzeugeTests : IDisposable
{
	/// <summary>
	/// This is a fresh folder per test, deleted in Dispose.
	/// </summary>
	private readonly string _ordner = Directory.CreateTempSubdirectory("ralvitix-werkzeuge-").FullName;
	public void Dispose() => Directory.Delete(_ordner, true);

	private string Datei(string name, string inhalt = "x")
	{
		string pfad = Path.Combine(_ordner, name);
		Directory.CreateDirectory(Path.GetDirectoryName(pfad)!);
		File.WriteAllText(pfad, inhalt);
		return pfad;
	}

	[Fact]
	public void Zip_anlegen_lesen_und_entpacken()
	{
		string zip = Path.Combine(_ordner, "paket.zip");
		string[] dateien = { Datei("EXTF_Buchungsstapel.csv", "EXTF;700"), Datei("document.xml", "<archive/>") };
		Assert.True(ZipTools.ZipAnlegen(zip, dateien));
		// ZipAnlegen is expected to remove the input files once they are archived.
		Assert.All(dateien, d => Assert.False(File.Exists(d)));
		Assert.Equal(new[] { "EXTF_Buchungsstapel.csv" }, ZipTools.GetDatevDateiNameFromZipFile(zip));
		Assert.True(ZipTools.GetDatevDocumentXmlExist(zip));

		string aussen = Path.Combine(_ordner, "aussen.zip");
		Assert.True(ZipTools.ZipAnlegen(aussen, new[] { zip, Datei("liesmich.txt") }));
		string ausgabe = Directory.CreateDirectory(Path.Combine(_ordner, "aus")).FullName;
		// The outer archive holds two entries. With the last argument true, the inner paket.zip is
		// also unpacked into a folder named "paket", which the next assertion reads.
		Assert.Equal(2, ZipTools.ZipEntpacken(aussen, ausgabe, true));
		Assert.Equal("EXTF;700", File.ReadAllText(Path.Combine(ausgabe, "paket", "EXTF_Buchungsstapel.csv")));
	}

	[Fact]
	public void Zip_Fehlerfaelle()
	{
		Assert.False(ZipTools.ZipAnlegen(Path.Combine(_ordner, "f.zip"), new[] { Path.Combine(_ordner, "fehlt.csv") }, false));
		string bleibt = Datei("bleibt.csv");
		// A missing input makes the call fail, and the existing input file must stay on disk.
		Assert.False(ZipTools.ZipAnlegen(Path.Combine(_ordner, "g.zip"), new[] { bleibt, Path.Combine(_ordner, "fehlt.csv") }));
		Assert.True(File.Exists(bleibt));
		Assert.False(ZipTools.ZipAnlegen(Path.Combine(_ordner, "leer.zip"), Array.Empty<string>()));

		string zwei = Path.Combine(_ordner, "zwei.zip");
		ZipTools.ZipAnlegen(zwei, new[] { Datei("EXTF_a.csv"), Datei("EXTF_b.csv") });
		// Two EXTF_ entries in one archive are ambiguous, so an exception is expected.
		Assert.Throws<ZipToolsException>(() => ZipTools.GetDatevDateiNameFromZipFile(zwei));

		string ohne = Path.Combine(_ordner, "ohne.zip");
		ZipTools.ZipAnlegen(ohne, new[] { Datei("umsatz.csv"), Datei("info.txt") });
		// Without an EXTF_ entry, the single .csv entry is returned. A missing zip file yields
		// null, not an exception.
		Assert.Equal(new[] { "umsatz.csv" }, ZipTools.GetDatevDateiNameFromZipFile(ohne));
		Assert.False(ZipTools.GetDatevDocumentXmlExist(ohne));
		Assert.Null(ZipTools.GetDatevDateiNameFromZipFile(Path.Combine(_ordner, "gibtsnicht.zip")));
	}

	[Fact]
	public void Ini_Abschnitte_werden_nur_an_ihrer_Kopfzeile_erkannt()
	{
		// The [Pfade] section contains a key named Datenbank, and a later section has the same
		// name. Only the bracketed header line may start a section, so [Pfade] must not be
		// mistaken for it.
		string ini = Datei("einstellungen.ini", "[Pfade]\nDatenbank=/daten/db\nExport=/export\n[Datenbank]\nServer=db1\n");
		var leser = new IniReader(ini);
		Assert.Equal(new[] { "Pfade", "Datenbank" }, leser.GetSections());
		// The lookup uses "datenbank" in lower case, so section names are expected to match
		// case-insensitively.
		Assert.Equal(new Dictionary<string, string> { ["Server"] = "db1" }, leser.GetSection("datenbank"));

		Assert.True(leser.CreateSectionValue("Datenbank", new KeyValuePair<string, string>("Port", "5432")));
		Assert.Equal("5432", leser.GetSection("Datenbank")["Port"]);
		Assert.False(leser.GetSection("Pfade").ContainsKey("Port"));
		// Creating a section that already exists returns false.
		Assert.False(leser.CreateSection("Pfade"));

		// An empty ini file is treated like a missing one and throws FileNotFoundException.
		Assert.Throws<FileNotFoundException>(() => new IniReader(Datei("leer.ini", "")));
	}

	[Fact]
	public void Ini_Abschnitt_liest_alle_nummerierten_Eintraege()
	{
		// KONTO holds 1 and 2, then Name=x, a blank line and 3=9999. Only "1200" and "1360" are
		// expected, so entries after the non-numbered key are not returned. A section that is
		// absent yields an empty result.
		string ini = Datei("addison.ini", "[FORMAT]\n1=A\n[KONTO]\n1=1200\n2=1360\nName=x\n\n3=9999\n");
		Assert.Equal(new[] { "1200", "1360" }, OrdnerUndDateien.GetIniFileAndReadSection(ini, IniSections.KONTO).Cast<string>());
		Assert.Empty(OrdnerUndDateien.GetIniFileAndReadSection(ini, IniSections.ZAHLSL));
	}

	public sealed class Umsatz
	{
		/// <summary>
		/// The CsvHeader attribute replaces the property name as the column title.
		/// </summary>
		[CsvHeader("Beleg-Nr")] public string Beleg { get; set; } = string.Empty;
		public decimal Betrag { get; set; }
		public DateTime Datum { get; set; }
	}

	[Fact]
	public async Task Csv_mit_Spaltennamen_aus_dem_CsvHeader_Attribut()
	{
		var zeilen = new List<Umsatz> { new() { Beleg = "R1||R2", Betrag = 12.5m, Datum = new DateTime(2024, 3, 1) }, new() { Beleg = "R3" } };
		string pfad = Path.Combine(_ordner, "a.csv");
		// With "||" as separator, the value "R1||R2" has the separator replaced by a space.
		// Decimals use a point ("12.5"), dates are written year-month-day, and the default
		// DateTime becomes an empty field.
		Assert.True(await CsvTools.SchreibeCsvAsync(zeilen.Cast<object>().ToList(), pfad, true, "||", true));
		Assert.Equal(new[] { "Beleg-Nr||Betrag||Datum", "R1 R2||12.5||2024-03-01", "R3||0||" }, File.ReadAllLines(pfad));

		Assert.True(await CsvTools.SchreibeCsv(zeilen, pfad));
		// The two-argument overload uses ";" with German decimals ("12,5") and upper-cases titles
		// without an attribute (BETRAG). "||" stays in the value because it is not the separator
		// here.
		Assert.Equal(new[] { "Beleg-Nr;BETRAG;DATUM", "R1||R2;12,5;2024-03-01", "R3;0;" }, File.ReadAllLines(pfad));

		// An empty list returns false and creates no file.
		Assert.False(await CsvTools.SchreibeCsv(new List<Umsatz>(), Path.Combine(_ordner, "leer.csv")));
		Assert.False(File.Exists(Path.Combine(_ordner, "leer.csv")));
	}

	[Fact]
	public void CsvSchreiber_schreibt_ueber_den_Dateifinder()
	{
		// The placeholder "{kunde}" in the path is replaced from the dictionary, which gives
		// 10001.csv.
		var ziel = new Dateifinder(Path.Combine(_ordner, "{kunde}.csv"), Encoding.UTF8, new Dictionary<string, string> { ["{kunde}"] = "10001" });
		var schreiber = new CsvSchreiber(";", "\"") { TrennzeichenFeldtrennerEntfernen = true };
		schreiber.SchreibeInDatei(ziel, new[] { new Umsatz { Beleg = "R\"1;", Betrag = 3m } });
		// Every field is quoted, and the quote and separator characters are removed from values
		// ("R\"1;" becomes R1). Titles come from property names rather than CsvHeader, and the
		// default DateTime is formatted in the de-DE culture set by the module initializer.
		Assert.Equal(new[] { "\"Beleg\";\"Betrag\";\"Datum\"", "\"R1\";\"3\";\"01.01.0001 00:00:00\"" }, File.ReadAllLines(Path.Combine(_ordner, "10001.csv")));
	}

	[Fact]
	public void Logbuchdatei_liegt_im_Ablageordner()
	{
		string ablage = Path.Combine(_ordner, "protokolle");
		var log = new StringBuilder("3 Dateien verarbeitet");
		string name = ProtokolleUndReporte.GeneriereLogbuchDatei(new Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen { Name = "Steuerbüro Muster" }, ablage, log, GlobalApiFirmenProtokollArt.VERARBEITUNG);
		// The returned name is only the file name, ending in "_Logbuch_" plus the protocol type,
		// and it is combined with the storage folder to read the file.
		Assert.EndsWith("_Logbuch_VERARBEITUNG.txt", name);
		string text = File.ReadAllText(Path.Combine(ablage, name));
		Assert.Contains("Firma: Steuerbüro Muster", text);
		Assert.Contains("3 Dateien verarbeitet", text);
	}
}

public sealed class AmazonBerichtTests
{
	[Fact]
	public void Berichtsnamen_und_Paketnamen_zerlegen()
	{
		var n = AmazonBerichtsName.Zerlege(@"C:\Import\12345_2024FebMonthlyTransaction_de.csv");
		Assert.True(n.Erkannt);
		// From the prefix before "_" come the customer number, year, English month abbreviation
		// and optional country suffix. The country is upper-cased ("de" becomes "DE"), and
		// Schluessel joins year-month and country.
		Assert.Equal((2024, 2, "DE", "12345", "2024-02/DE"), (n.Jahr, n.Monat, n.Land, n.KundenNummer, n.Schluessel));
		// MonatsEnde is the last day of the month, which here includes the leap-year February.
		Assert.Equal(new DateTime(2024, 2, 29), n.MonatsEnde);

		var ohneLand = AmazonBerichtsName.Zerlege("/daten/2023DecMonthlyTransaction.zip");
		// Without a country suffix, LandOderStandard falls back to OHNE_LAND.
		Assert.Equal((12, AmazonBerichtsName.OHNE_LAND), (ohneLand.Monat, ohneLand.LandOderStandard));

		Assert.False(AmazonBerichtsName.Zerlege("2024XyzMonthlyTransaction.csv").Erkannt);
		Assert.False(AmazonBerichtsName.Zerlege("Umsatzbericht.csv").Erkannt);

		// A package name is recognised with an EXTF_ prefix and a trailing number. A name without
		// the report pattern is not.
		var paket = AmazonBerichtsName.ZerlegePaketName("EXTF_2024MarMonthlyTransaction_FR_20240405");
		Assert.Equal((3, "FR"), (paket.Monat, paket.Land));
		Assert.False(AmazonBerichtsName.ZerlegePaketName("EXTF_Buchungsstapel_1234").Erkannt);
	}

	private static readonly string Kopf = "\"date/time\",\"settlement id\",\"type\",\"order id\",\"sku\",\"description\",\"quantity\",\"marketplace\",\"fulfillment\",\"order city\",\"total\"";

	[Fact]
	public void Kopfzeile_in_der_Toleranz_finden_und_leere_Berichte_erkennen()
	{
		// The report starts with a BOM line, a date-range line and five empty lines, so the header
		// sits at index 7. The test expects it to be found with 4 but not with 13, and not when
		// ";" is used as separator.
		var zeilen = new List<string> { "\uFEFFIncludes Amazon Marketplace", "Date range: Feb 1 2024 - Feb 29 2024", "", "", "", "", "", Kopf, "01.02.2024,1,Order,..,,,,,,,12.00" };
		Assert.Equal(7, AmazonKopfzeile.Finde(zeilen.ToArray(), 4, ","));
		Assert.Equal(-1, AmazonKopfzeile.Finde(zeilen.ToArray(), 13, ","));
		Assert.Equal(-1, AmazonKopfzeile.Finde(zeilen.ToArray(), 7, ";"));
		Assert.False(AmazonKopfzeile.IstLeererBericht(zeilen.ToArray(), 7, ","));

		zeilen[8] = "  ";
		// After the header, only a whitespace line remains, so the report counts as empty. A
		// single line without header columns does not.
		Assert.True(AmazonKopfzeile.IstLeererBericht(zeilen.ToArray(), 7, ","));
		Assert.False(AmazonKopfzeile.IstLeererBericht(new[] { "Datum ohne Spalten" }, 0, ","));
	}

	[Fact]
	public void Vollstaendigkeit_nur_ohne_Fehlerbefund()
	{
		var ergebnis = new AmazonVollstaendigkeitsErgebnis { Jahr = 2024, Monat = 2, KundenNummer = "12345", ErwarteteLaender = { "DE", "FR" }, FertigeLaender = { "DE" } };
		ergebnis.Befunde.Add(new AmazonBefund { Land = "FR", Art = AmazonBefundArt.Warnung, Text = "spät geliefert" });
		// FR is expected but not finished, and there is a warning, yet the text still says
		// complete: only findings of type Fehler make the result incomplete.
		Assert.StartsWith("Amazon-Vollständigkeitsprüfung 2024-02 / Kunde 12345: vollständig", ergebnis.AlsText());

		ergebnis.Befunde.Add(new AmazonBefund { Art = AmazonBefundArt.Fehler, Text = "Bericht fehlt" });
		string text = ergebnis.AlsText();
		Assert.Contains("UNVOLLSTÄNDIG", text);
		Assert.Contains("  [WARNUNG] FR: spät geliefert", text);
		// Each finding is listed with its type tag, and the country prefix appears only when Land
		// is set.
		Assert.Contains("  [FEHLER] Bericht fehlt", text);
		Assert.Contains("Fertig:   1 Land/Länder (DE)", text);
	}
}

public sealed class SteuerlogikTests
{
	/// <summary>
	/// Builds a country with one tax-rate period that covers the test day. The "83" or "43" plus
	/// ISO sub-account numbers make the chosen chart visible in the assertions.
	/// </summary>
	private static Land Land(string iso, bool eu, int? oss03 = null, int? oss04 = null, decimal voll = 20m, decimal halb1 = 5.5m, decimal? halb2 = 10m)
	{
		var land = new Land { Iso = iso, EuLand = eu, OssSKR03 = oss03, OssSKR04 = oss04, AddUnterKontoNummerSkr3 = "83" + iso, AddUnterKontoNummerSkr4 = "43" + iso };
		land.LaenderSteuersaetze.Add(new LaenderSteuersaetze { DatumVon = new DateTime(2021, 1, 1), DatumBis = new DateTime(2099, 12, 31), voll = voll, halb1 = halb1, halb2 = halb2 });
		return land;
	}

	private static MandantDb Mandant(long addisonKontenrahmen) => new() { Kontenrahmen = new Ralvitix.DataCS.ZALLABEX.Kontenrahmen { AddisonId = addisonKontenrahmen } };

	private static readonly DateTime Tag = new(2024, 5, 2);

	[Fact]
	public void Erloeskonto_im_Inland_je_Kontenrahmen_und_Steuersatz()
	{
		Land de = Land("DE", true);
		Assert.Equal(("8400", "0"), Konto(OssFaelle.Kontoermitteln(de, de, Geschaeftsvorfall.Inland, Mandant(3), Steuersatz.Voll, "", Tag)));
		Assert.Equal("4400", OssFaelle.Kontoermitteln(de, de, Geschaeftsvorfall.Inland, Mandant(4), Steuersatz.Voll, "", Tag).Konto);
		Assert.Equal("4200", OssFaelle.Kontoermitteln(de, de, Geschaeftsvorfall.Inland, Mandant(40), Steuersatz.Keine, "", Tag).Konto);
		Assert.Equal("8300", OssFaelle.Kontoermitteln(de, de, Geschaeftsvorfall.Inland, Mandant(3), Steuersatz.Halb, "", Tag).Konto);
		Assert.Equal("8120", OssFaelle.Kontoermitteln(Land("CH", false), de, Geschaeftsvorfall.Drittland, Mandant(3), Steuersatz.Voll, "", Tag).Konto);

		var igl = OssFaelle.Kontoermitteln(Land("FR", true), de, Geschaeftsvorfall.InnergemeinschaftlicheLieferung, Mandant(4), Steuersatz.Voll, "FR123", Tag);
		Assert.Equal(("4125", "0", "FR123"), (igl.Konto, igl.Steuerschlüssel, igl.Lieferland));
	}

	private static (string, string) Konto(Ralvitix.ModelsCS.Tools.Erlöskonto k) => (k.Konto, k.Steuerschlüssel);

	[Fact]
	public void Erloeskonto_bei_OSS_mit_Steuersatz_des_Lieferlands()
	{
		// The ISO codes are lower case. The assertions expect Lieferland upper-cased ("FR"), while
		// Unterkonto keeps "43de" as built.
		Land fr = Land("fr", true, 8331, 4331), de = Land("de", true), pl = Land("pl", true, 8332, 4332, voll: 23m);

		var ausDe = OssFaelle.Kontoermitteln(fr, de, Geschaeftsvorfall.OssAusDeutschland, Mandant(4), Steuersatz.Voll, "", Tag);
		Assert.Equal(("4331", "43de", "240", "FR", "20"), (ausDe.Konto, ausDe.Unterkonto, ausDe.Steuerschlüssel, ausDe.Lieferland, ausDe.Lieferland_Steuer));
		// Reduziert yields the halb2 rate (10) and Reduziert2 yields halb1 (5.5). Rates are
		// rendered in German culture, so 5.5 becomes "5,5".
		Assert.Equal("10", OssFaelle.Kontoermitteln(fr, de, Geschaeftsvorfall.OssAusDeutschland, Mandant(4), Steuersatz.Reduziert, "", Tag).Lieferland_Steuer);
		Assert.Equal("5,5", OssFaelle.Kontoermitteln(fr, de, Geschaeftsvorfall.OssAusDeutschland, Mandant(4), Steuersatz.Reduziert2, "", Tag).Lieferland_Steuer);

		var nachDe = OssFaelle.Kontoermitteln(de, pl, Geschaeftsvorfall.OssNachDeutschland, Mandant(3), Steuersatz.Voll, "", Tag);
		Assert.Equal(("285", "DE", "PL"), (nachDe.Steuerschlüssel, nachDe.Lieferland, nachDe.VersendeLand));
		// The shipping-country rate comes from pl's full rate, 23.
		Assert.Equal("23", nachDe.VersendeLand_Steuer);

		var euAusland = OssFaelle.Kontoermitteln(fr, pl, Geschaeftsvorfall.OssEuAusland, Mandant(3), Steuersatz.Keine, "", Tag);
		// With Steuersatz.Keine both rates are "0". With Voll, the rates of fr (20) and pl (23)
		// appear.
		Assert.Equal(("8331", "83pl", "241", "0", "0"), (euAusland.Konto, euAusland.Unterkonto, euAusland.Steuerschlüssel, euAusland.Lieferland_Steuer, euAusland.VersendeLand_Steuer));
		var euAuslandVoll = OssFaelle.Kontoermitteln(fr, pl, Geschaeftsvorfall.OssEuAusland, Mandant(3), Steuersatz.Voll, "", Tag);
		Assert.Equal(("20", "23"), (euAuslandVoll.Lieferland_Steuer, euAuslandVoll.VersendeLand_Steuer));

		var lokal = OssFaelle.Kontoermitteln(fr, fr, Geschaeftsvorfall.AuslandLokal, Mandant(3), Steuersatz.Voll, "", Tag);
		// For a local sale abroad, fr's OSS account 8331 appears as Unterkonto under Konto 8320.
		Assert.Equal(("8320", "8331", "10", "FR"), (lokal.Konto, lokal.Unterkonto, lokal.Steuerschlüssel, lokal.MOSSEULAND_ISO));

		Assert.Throws<NotImplementedException>(() => OssFaelle.Kontoermitteln(fr, de, Geschaeftsvorfall.Unklar, Mandant(3), Steuersatz.Voll, "", Tag));
	}

	private static Ralvitix.ModelsCS.GlobalRalvitixApi.Land L(string iso, bool eu) => new() { IsoCode2 = iso, EuLand = eu };

	/// <summary>
	/// The helper fixes the merchant country to DE and uses the recipient as delivery country, so
	/// only the warehouse, recipient, VAT ID and rate vary.
	/// </summary>
	private static int Schluessel(string lager, bool lagerEu, string empfaenger, bool empfaengerEu, string? ustId = null, Steuersatz satz = Steuersatz.Voll) =>
		new LogikCS.BuchungsschluesselUndKonten.Buchungsschluessel(new LaenderListe { HaendlerLand = L("DE", true), Lagerland = L(lager, lagerEu), EmpfaengerLand = L(empfaenger, empfaengerEu), LieferLand = L(empfaenger, empfaengerEu) })
			.GetBuchungsschluessel(Tag, ustId, satz);

	[Fact]
	public void Buchungsschluessel_nach_Lager_Empfaenger_und_UStId()
	{
		Assert.Equal(240, Schluessel("DE", true, "FR", true));
		Assert.Equal(0, Schluessel("DE", true, "FR", true, "FR123456789"));
		Assert.Equal(241, Schluessel("PL", true, "FR", true));
		Assert.Equal(286, Schluessel("PL", true, "DE", true));
		Assert.Equal(285, Schluessel("PL", true, "DE", true, null, Steuersatz.Halb));
		Assert.Equal(0, Schluessel("DE", true, "DE", true));
		Assert.Equal(0, Schluessel("DE", true, "CH", false));
		// Lager außerhalb der EU: kein innergemeinschaftlicher Handel, auch wenn das Lieferland in der EU liegt
		Assert.Equal(0, Schluessel("CN", false, "FR", true));
	}

	[Fact]
	public void Krypto_v1_lesen_und_Versionen_erkennen()
	{
		// The legacy password is a private const, so reflection with GetRawConstantValue reads it
		// to produce a v1 cipher text for the test.
		string v1Passwort = (string)typeof(KryptoVersionen).GetField("V1_LegacyMasterPasswort", BindingFlags.NonPublic | BindingFlags.Static)!.GetRawConstantValue()!;
		string alt = Encryption.EncryptString("Mandantenpasswort äöü", v1Passwort);
		Assert.Equal("v1", KryptoVersionen.ErkenneVersion(alt));
		Assert.Equal("Mandantenpasswort äöü", KryptoVersionen.Decrypt(alt));
		Assert.Equal("v2", KryptoVersionen.ErkenneVersion("v2:AAAA"));
		Assert.Equal("unbekannt", KryptoVersionen.ErkenneVersion(""));
		Assert.Null(KryptoVersionen.Decrypt(null));
		// A v2 prefix followed by data that cannot be decrypted must raise InvalidDataException
		// rather than return text.
		Assert.Throws<InvalidDataException>(() => KryptoVersionen.Decrypt("v2:" + Convert.ToBase64String(new byte[8])));
	}

	[NurWindowsFact]
	public void Krypto_v2_mit_Maschinenschluessel()
	{
		string v2 = KryptoVersionen.EncryptAktuell("geheim");
		Assert.StartsWith("v2:", v2);
		// Two encryptions of the same text differ, yet each must decrypt back to the original.
		Assert.NotEqual(v2, KryptoVersionen.EncryptAktuell("geheim"));
		Assert.Equal("geheim", KryptoVersionen.Decrypt(v2));
	}
}

public sealed class NetzwerkTests : IDisposable
{
	private readonly HttpListener _listener = new();
	private readonly string _url;

	public NetzwerkTests()
	{
		// The TcpListener is disposed right away, so its OS-chosen port is free for the
		// HttpListener prefix.
		using (var l = new TcpListener(IPAddress.Loopback, 0)) { l.Start(); _url = $"http://127.0.0.1:{((IPEndPoint)l.LocalEndpoint).Port}/"; }
		_listener.Prefixes.Add(_url);
		_listener.Start();
		// The background loop answers "/ok" with 200 and every other path with 500. An exception,
		// such as the one after Stop or Close, ends the loop.
		_ = Task.Run(async () =>
		{
			while (_listener.IsListening)
			{
				try
				{
					var k = await _listener.GetContextAsync();
					k.Response.StatusCode = k.Request.Url!.AbsolutePath == "/ok" ? 200 : 500;
					k.Response.Close();
				}
				catch (Exception) { return; }
			}
		});
	}

	public void Dispose() => _listener.Close();

	[Fact]
	public async Task Url_pruefen()
	{
		Assert.True(await NetzwerkUndComputer.CheckUrlAsync(_url + "ok", 5000));
		Assert.False(await NetzwerkUndComputer.CheckUrlAsync(_url + "fehler", 5000));
		Assert.True(NetzwerkUndComputer.CheckUrl(_url + "ok", 5000));
		Assert.False(NetzwerkUndComputer.CheckUrl(_url + "fehler", 5000));
		_listener.Stop();
		// Once the listener has stopped, the check is expected to return false within the 2000 ms
		// limit instead of throwing.
		Assert.False(await NetzwerkUndComputer.CheckUrlAsync(_url + "ok", 2000));
	}

	[NurLinuxFact]
	public void Windows_Anmeldungen_schlagen_unter_Linux_fehl()
	{
		// On Linux, both the share login and the LDAP logins are expected to report failure rather
		// than throw.
		using var freigabe = new LinuxImpersonator("fileserver", "kanzlei\\import", "pw");
		Assert.False(freigabe.IsLogin);
		Assert.False(new ActiveDirectory("ldap.kanzlei.local", "u", "p").Login("import", "pw"));
		Assert.False(new ActiveDirectory("ldap.kanzlei.local").Login("import", ""));
	}
}

[Collection("TaxPilot")]
public sealed class ParserDokuTests
{
	[NurWindowsFact]
	public void Parserdoku_als_Pdf_aus_der_Api()
	{
		// The seed gets one parser documentation entry with id 7, which the export below requests.
		// The environment is disposed at the end of the test.
		using var umgebung = new Umgebung(seed => seed["ParserDokumentation"] = JsonNode.Parse("""
			[{ "ParserId": 7, "Name": "Amazon", "Parser": [ { "Name": "Amazon-Umsätze", "Beschreibung": "Monatsbericht" }, { "Name": "Datei-Endung", "Wert": "csv" } ],
			   "Felder": [ { "SpaltenName": "date/time", "Beschreibung": "Datum", "Typ": "Datum", "Pflichtfeld": true, "UnterObjekt": [ { "SpaltenName": "zeit", "Typ": "Text" } ] } ],
			   "Beispiele": { "CsvHeader": "date/time,total", "Beispieldaten": "01.02.2024,12.00" } }]
			"""));
		string datei = Path.Combine(umgebung.Ordner, "doku.pdf");
		Assert.True(ParserDokuExport.SetPdfToFile(umgebung.LoginDaten, 7, datei));
		// The export must return true and write a file that starts with the PDF signature.
		Assert.StartsWith("%PDF", File.ReadAllText(datei));
	}
}

/// <summary>OSS-Prüfungen mit den OSS-Parametern und Ländern aus der Datenbank (SQLite aus den Schema-Skripten von 004).</summary>
[Collection("TaxPilot")]
public sealed class OssDatenbankTests : FrischeDatenbank
{

	[DatenbankFact]
	public void Oss_Relevanz_Steuerschluessel_und_Geschaeftsvorfall()
	{
		// Seeds the three countries that the Laender lookup below reads back.
		using (var db = new ZALLABEX_Entities())
		{
			db.Laender.Add(new Land { Name = "Deutschland", Iso = "DE", EuLand = true });
			db.Laender.Add(new Land { Name = "Frankreich", Iso = "FR", EuLand = true });
			db.Laender.Add(new Land { Name = "Schweiz", Iso = "CH", EuLand = false });
			db.SaveChanges();
		}
		// The B2C start lies before the test day, while the B2B start lies after it. The list
		// names the posting keys that count as OSS.
		var config = new Config();
		config.UpdateConfigParameter("ossStartDatumB2C", "01.07.2021");
		config.UpdateConfigParameter("ossStartDatumB2B", "01.01.2030");
		config.UpdateConfigParameter("ossSteuerschluesselRelevanz", "240;241;285;286");

		var laender = new LogikCS.DataBaseLogik.Laender();
		Land de = laender.GetLand("DE", ""), fr = laender.GetLand("FR", ""), ch = laender.GetLand("CH", "");
		var oss = new OssFaelle();
		Assert.True(oss.IstOssRelevant(new DateTime(2024, 1, 5), de, fr));
		Assert.False(oss.IstOssRelevant(new DateTime(2021, 6, 30), de, fr));
		// A sale with a VAT ID falls under the B2B start, which has not been reached, so it is not
		// OSS-relevant. A domestic sale and a sale to a non-EU country are not relevant either.
		Assert.False(oss.IstOssRelevant(new DateTime(2024, 1, 5), de, fr, "FR123"));
		Assert.False(oss.IstOssRelevant(new DateTime(2024, 1, 5), de, de));
		Assert.False(oss.IstOssRelevant(new DateTime(2024, 1, 5), de, ch));

		Assert.Equal(240, oss.GetSteuerschluessel(de, fr, de));
		Assert.Equal(286, oss.GetSteuerschluessel(fr, de, de));
		Assert.Equal(0, oss.GetSteuerschluessel(de, ch, de));
		Assert.True(oss.PruefeBuchungsschluesselAufOss("241"));
		Assert.False(oss.PruefeBuchungsschluesselAufOss("3"));

		// Without a VAT ID, DE to FR is OSS from Germany and FR to FR is local abroad. With a VAT
		// ID it becomes an intra-community supply, and CH counts as a third country.
		Assert.Equal(Geschaeftsvorfall.OssAusDeutschland, OssFaelle.GeschaeftsvorfallErmittler(Laender_ISO.DE, Laender_ISO.FR, ""));
		Assert.Equal(Geschaeftsvorfall.AuslandLokal, OssFaelle.GeschaeftsvorfallErmittler(Laender_ISO.FR, Laender_ISO.FR, ""));
		Assert.Equal(Geschaeftsvorfall.InnergemeinschaftlicheLieferung, OssFaelle.GeschaeftsvorfallErmittler(Laender_ISO.DE, Laender_ISO.FR, "FR123"));
		Assert.Equal(Geschaeftsvorfall.Drittland, OssFaelle.GeschaeftsvorfallErmittler(Laender_ISO.DE, Laender_ISO.CH, ""));
	}
}
