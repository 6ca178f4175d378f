/*
 * Imports the EXTF_*.csv files in the company's local storage folder once the base class company
 * check passes. Each file is read with an encoding fetched from the API into a Container with its
 * header, body, matching XML index and user data. The containers are sorted by format category and
 * handed one by one to two types loaded by name from Ralvitix.LogikCS.dll, which report back
 * through the container's counters. Imported files get statistics posted and are deleted, and the
 * total count is returned, or 0 on failure.
 */
using Ralvitix.LogikCS.Konverter;
using Ralvitix.LogikCS.RalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System.Reflection;
using System.Runtime.Remoting;
using System.Text;

namespace TaxPilot_Service.TaxPilotServices;
internal class TaxPilotImporte(LoginDaten loginDaten, bool isDebug = false) : TaxpilotBasis(loginDaten, isDebug)
{
	public int Import()
	{
		string sPath = _loginDaten.LokalerFirmenSpeicherpfad;
		Log($"Start Import() vom Speicherort {sPath}", FehlerArten.Info);

		Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen? fm = InnerCheckFirma();
		if (fm == null)
		{
			return 0;
		}
		int lMenge = 0;
		string[] srcFilesCsv = Directory.GetFiles(sPath, "EXTF_*.csv");
		if (srcFilesCsv.Length == 0)
		{
			Log("Keine Csv-Dateien vorhanden", FehlerArten.Info);
			Log($"Ende Import() vom Speicherort {sPath}\"", FehlerArten.Info);
			return 0;
		}
		List<Container> lstContainer = [];
		KonfigParameter kParameter = new(_loginDaten);
		string globalEncoding = kParameter.GetGlobalEncodingAsStringAync().Result;
		// Registering the code-pages provider before GetEncoding lets legacy Windows code page
		// names resolve; without it only the built-in encodings are found.
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		Encoding encoding = Encoding.GetEncoding(globalEncoding);
		// An API error does not stop the import: it is logged to file and to the API log, and the
		// encoding already resolved is used.
		if (kParameter.LastError.Message != string.Empty)
		{
			Log($"{kParameter.LastError}: Encoding wurde nicht korrekt durch die Api gesetzt, Encoding default jetzt: {encoding.EncodingName}", FehlerArten.Info);
			Ralvitix.LogikCS.RalvitixApi.Logging logApi = new(_loginDaten);
			_ = logApi.SetLoggingAsync(new()
			{
				Anwender = _importLoginDaten.FirmenNummer,
				Anwendung = GetType().Name,
				Datum = DateTime.Now,
				FirmenId = _importLoginDaten.FirmenId,
				LoggingsThemenId = (int)FehlerArten.Fehler,
				Text = $"{kParameter.LastError.Message}: {kParameter.LastError.StatusCode}, Default: {encoding.BodyName}/{encoding.EncodingName}",
			}).Result;
		}
		foreach (string srcPath in srcFilesCsv)
		{
			FileInfo fi = new(srcPath);
			string[] zeilen = File.ReadAllLines(Path.Combine(sPath, fi.FullName), encoding);

			// The header is parsed from the file separately, so the first two lines are dropped
			// from the body; the XML index is looked up under the same name ending in .xml, e.g.
			// EXTF_a.csv gives EXTF_a.xml.
			Container container = new()
			{
				DatevHeader = ToolsAllgemein.ReadDatevHeaderFromFile(srcPath, encoding),
				DateiInhalt = string.Join('\n', zeilen.Skip(2)),
				DateiInfo = fi,
				Anwender = new() { Firma = fm, LoginDaten = _loginDaten },
				DatevDateiUrsprung = DateiUrsprung.Belegprogramm,
				Encoding = encoding,
				XmlBelegIndex = ToolsAllgemein.ReadXmlIndexFromFile(sPath, fi.Name.Replace(".csv", ".xml"))
			};

			// A description starting with "ai " in any case marks the batch, and its second
			// space-separated word becomes the kind, e.g. "AI Rechnung x" gives "Rechnung".
			container.IstAmaInvoiceStapel = container.DatevHeader.Bezeichnung.StartsWith("ai ", StringComparison.CurrentCultureIgnoreCase);
			if (container.IstAmaInvoiceStapel)
			{
				container.IstAmaInvoiceArt = container.DatevHeader.Bezeichnung.Split(" ")[1];
			}
			lstContainer.Add(container);
		}
		lstContainer = [.. lstContainer.OrderBy(x => x.DatevHeader.Formatkategorie)]; //Listen Fakturaheader und -Daten ans Ende der Reihe schieben
		// Importe nach Typ sortiert
		string filePathKernel = AppDomain.CurrentDomain.BaseDirectory + "Ralvitix.LogikCS.dll";
		if (!File.Exists(filePathKernel))
		{
			Log($"{filePathKernel} wurde nicht gefunden.", FehlerArten.Fehler);
		}
		try
		{
			AssemblyName assemblyName = AssemblyName.GetAssemblyName(filePathKernel);
			if (assemblyName != null)
			{
				foreach (Container container in lstContainer)
				{
					// Both type names come from the header, e.g.
					// Konverter.DatevToAddison.<Formatkategorie>, and each gets the container as
					// its only constructor argument; the handles are not read, so the result comes
					// back through container.ImportCounter.
					ObjectHandle? handleKernel = Activator.CreateInstanceFrom(filePathKernel, $"{assemblyName.Name}.Konverter.DatevToAddison.{container.DatevHeader.Formatkategorie}", true, System.Reflection.BindingFlags.Default, null, [container], null, null);
					ObjectHandle? handleProgramm = Activator.CreateInstanceFrom(filePathKernel, $"{assemblyName.Name}.KlientSoftware.{fm.StandardProgramm.Name}.{container.DatevHeader.Formatname}", true, System.Reflection.BindingFlags.Default, null, [container], null, null);
					// Only files that produced imports are counted in the server statistics and
					// removed; the others stay in the folder.
					if (container.ImportCounter > 0)
					{
						FirmenKundenApiReturn fkNumber = new FirmenKunden(_importLoginDaten).GetFirmenKundenMitKundenNummerAsync(container.DatevHeader.Mandantennummer).Result;
						Statistik statistikApi = new(_importLoginDaten);
						_ = statistikApi.SetStatistikZaehlerAsync(new Zaehler
						{
							AnzahlBelege = container.ImportCounterBelege,
							AnzahlImporte = container.ImportCounter,
							FirmenId = fm.Id,
							FirmenKundenName = fkNumber.Kurzbezeichnung,
							FirmenKundenNummer = container.DatevHeader.Mandantennummer,
							Parser = $"{GetType().Name}:{container.DatevHeader.Formatkategorie}",
							Quelle = container.DateiInfo.Name,
							ZaehlerThemenId = LizenzServerZaehlThema.Importe
						}).Result;
						File.Delete(container.DateiInfo.FullName);
					}
					if (container.ImportCounter > 0) container.DateiInfo.Delete();

				}
			}
			// Any exception above skips this sum and returns 0, even when earlier containers were
			// already imported and their files deleted.
			lMenge = lstContainer.Select(x => x.ImportCounter).Sum();
		}
		catch (Exception ex)
		{
			string fehlertext = $"{GetType().Namespace}.{GetType().Name}: {ex.Message}";
			if (ex.InnerException != null)
			{
				fehlertext += ", Inner-Ex: " + ex.InnerException.Message;
			}
			fehlertext += ex.StackTrace;
			Log(fehlertext, FehlerArten.Fehler);
			return 0;
		}
		Log($"Ende Import() vom Speicherort {sPath}\"", FehlerArten.Info);

		return lMenge;
	}

	private LoginDaten _importLoginDaten = loginDaten;
}
