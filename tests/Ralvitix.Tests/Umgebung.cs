/*
 * Builds an isolated environment per test: a new temp folder receives the seed JSON (optionally
 * changed by the caller), an import folder and a copy of the Addison data, and then the API from
 * stubs/RalvitixApi starts as its own dotnet process on a free loopback port. The constructor
 * blocks until that port accepts connections, and only then fills LoginDaten with a URL pointing
 * at it. Tests read back what was written through ApiZustand and AddisonImporte, and Dispose kills
 * the process tree. A module initializer sets German culture for the whole test assembly.
 */
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.Tests;

/// <summary>
/// Startet den Stand-in der Ralvitix-Api (stubs/RalvitixApi) als eigenen Prozess auf 127.0.0.1 und
/// legt für den ADDISON-Stand-in (stubs/Addison) einen eigenen Datenordner an.
/// </summary>
public sealed class Umgebung : IDisposable
{
	/// <summary>
	/// Each instance creates a fresh temp folder, so seed, state and import files are never shared
	/// between environments.
	/// </summary>
	public string Ordner { get; } = Directory.CreateTempSubdirectory("ralvitix-test-").FullName;
	public string ImportOrdner => Path.Combine(Ordner, "import");
	public LoginDaten LoginDaten { get; }
	private readonly Process _api;

	/// <summary>
	/// Runs once when the assembly loads, before any test. Setting both the default thread culture
	/// and the current culture makes formatting German everywhere, so 12.5m prints as "12,5". The
	/// provider registration makes legacy code pages available.
	/// </summary>
	[ModuleInitializer]
	internal static void KulturDeutsch()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("de-DE");
		CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
		System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
	}

	public Umgebung(Action<JsonObject>? seedAendern = null)
	{
		string wurzel = Wurzel();
		// Derives the build configuration from the test output path. For example, BaseDirectory
		// ".../bin/Debug/net10.0/" loses its trailing separator, its parent is "Debug", and the
		// API DLL is then looked up under the same configuration.
		string konfiguration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent!.Name;
		string stubOrdner = Path.Combine(wurzel, "stubs", "RalvitixApi", "bin", konfiguration, "net10.0");

		JsonObject seed = JsonNode.Parse(File.ReadAllText(Path.Combine(wurzel, "stubs", "RalvitixApi", "seed.json")))!.AsObject();
		// The callback edits the parsed seed in memory, and the result is written into the temp
		// folder, so the seed.json in the repository stays unchanged.
		seedAendern?.Invoke(seed);
		string seedDatei = Path.Combine(Ordner, "seed.json");
		File.WriteAllText(seedDatei, seed.ToJsonString());

		Directory.CreateDirectory(ImportOrdner);
		Directory.CreateDirectory(Path.Combine(Ordner, "addison"));
		File.Copy(Path.Combine(wurzel, "stubs", "Addison", "addison-daten", "addison.json"), Path.Combine(Ordner, "addison", "addison.json"));
		// This variable is set for the whole test process. ProcessStartInfo copies the current
		// environment, so the API started below inherits it.
		Environment.SetEnvironmentVariable("ADDISON_STUB_DATA", Path.Combine(Ordner, "addison"));

		int port = FreierPort();
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
		// ArgumentList passes each value as a separate argument, so paths containing spaces need
		// no quoting.
		foreach (string arg in new[] { Path.Combine(stubOrdner, "RalvitixApi.Stub.dll"), "--port", port.ToString(), "--seed", seedDatei, "--data", Ordner })
			start.ArgumentList.Add(arg);
		start.Environment["RALVITIX_STUB_ADDISON_PFAD"] = AppContext.BaseDirectory;
		_api = Process.Start(start)!;
		// Stdout is redirected, so it is drained asynchronously with an empty handler; otherwise
		// the child could block once the pipe buffer fills.
		_api.OutputDataReceived += (_, _) => { };
		_api.BeginOutputReadLine();
		// LoginDaten is only built after the API accepts connections, so a constructed Umgebung
		// always points at a listening server.
		WarteAufPort(port);

		LoginDaten = new LoginDaten
		{
			Url = $"http://127.0.0.1:{port}/",
			Login = "taxpilot",
			Password = "taxpilot",
			FirmenId = 1,
			FirmenNummer = "1001",
			LokalerFirmenSpeicherpfad = ImportOrdner,
		};
	}

	/// <summary>Was die Api gespeichert hat (state.json des Stand-ins).</summary>
	public JsonObject ApiZustand() => JsonNode.Parse(File.ReadAllText(Path.Combine(Ordner, "state.json")))!.AsObject();

	/// <summary>Was ADDISON importiert hat (importe.json des Stand-ins).</summary>
	public JsonArray AddisonImporte()
	{
		string datei = Path.Combine(Ordner, "addison", "importe.json");
		// A missing importe.json means nothing was imported yet, which yields an empty array
		// rather than an exception.
		return File.Exists(datei) ? JsonNode.Parse(File.ReadAllText(datei))!.AsArray() : new JsonArray();
	}

	/// <summary>Kopiert eine Beispieldatei aus 006_TaxPilotServices/Beispiel in den Import-Ordner.</summary>
	public void Beispiel(string name) => File.Copy(Path.Combine(Wurzel(), "006_TaxPilotServices", "Beispiel", name), Path.Combine(ImportOrdner, name));

	public void Dispose()
	{
		// Kill(true) ends the whole process tree. The InvalidOperationException that Kill throws
		// for an already exited process is ignored, so Dispose still releases the handle.
		try { _api.Kill(true); } catch (InvalidOperationException) { }
		_api.Dispose();
	}

	private static string Wurzel()
	{
		// Walks upward from the output directory until it reaches the folder that holds
		// Ralvitix.sln, which serves as the root for stubs and sample files.
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "Ralvitix.sln"))) dir = dir.Parent!;
		return dir.FullName;
	}

	private static int FreierPort()
	{
		// Port 0 makes the OS pick a free port. The assigned port is read and the listener is
		// stopped, so the API process can bind that port afterwards.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	private void WarteAufPort(int port)
	{
		// Makes 200 attempts 100 ms apart, about 20 seconds in total. If the process has exited,
		// the method fails at once and includes its stderr in the message.
		for (int i = 0; i < 200; i++)
		{
			if (_api.HasExited) throw new InvalidOperationException("Api-Stand-in beendet: " + _api.StandardError.ReadToEnd());
			try { using var client = new TcpClient("127.0.0.1", port); return; }
			catch (SocketException) { Thread.Sleep(100); }
		}
		throw new TimeoutException("Api-Stand-in antwortet nicht");
	}
}

/// <summary>
/// With parallelization disabled, tests in the "TaxPilot" collection never run at the same time as
/// other collections. This matters because Umgebung sets ADDISON_STUB_DATA for the whole process.
/// </summary>
[CollectionDefinition("TaxPilot", DisableParallelization = true)]
public class TaxPilotSammlung { }
