using Newtonsoft.Json;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using TaxPilot_Service.TaxPilotServices;

namespace TaxPilot_Service;

internal static class Program
{
	/// <summary>
	/// Liest die Einstellungen (LoginDaten) aus TaxPilot_Service.json neben der Anwendung oder aus dem übergebenen Pfad,
	/// exportiert die Stammdaten und importiert die DATEV-Dateien.
	/// </summary>
	internal static int Main(string[] args)
	{
		string einstellungen = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "TaxPilot_Service.json");
		LoginDaten loginDaten = JsonConvert.DeserializeObject<LoginDaten>(File.ReadAllText(einstellungen))!;
		int fehler = 0;
		try
		{
			Console.WriteLine($"StammdatenExport: {new TaxPilotStammdaten(loginDaten).StammdatenExport()} Mandanten exportiert");
		}
		catch (Exception ex)
		{
			fehler++;
			LogToFile($"StammdatenExport: {ex}", FehlerArten.Fehler);
			Console.WriteLine($"StammdatenExport: Fehler {ex.Message}");
		}
		try
		{
			Console.WriteLine($"Import: {new TaxPilotImporte(loginDaten).Import()} Sätze importiert");
		}
		catch (Exception ex)
		{
			fehler++;
			LogToFile($"Import: {ex}", FehlerArten.Fehler);
			Console.WriteLine($"Import: Fehler {ex.Message}");
		}
		return fehler;
	}

	/// <summary>
	/// Schreibt in die tagesbezogene Log-Datei Logs/{yyyyMMdd}_Logging.txt neben der Anwendung.
	/// </summary>
	internal static void LogToFile(string text, FehlerArten thema)
	{
		string logDir = Path.Combine(AppContext.BaseDirectory, "Logs");
		Directory.CreateDirectory(logDir);
		File.AppendAllText(Path.Combine(logDir, $"{DateTime.Now:yyyyMMdd}_Logging.txt"), $"{DateTime.Now} {thema}: {text}{Environment.NewLine}");
	}
}
