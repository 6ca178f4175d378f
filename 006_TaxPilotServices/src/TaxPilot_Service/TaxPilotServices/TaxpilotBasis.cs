/*
 * Shared base for the import and master-data jobs: it holds the login data, checks through the API
 * whether the company may import directly, and writes indented log lines.
 */
using Ralvitix.LogikCS.RalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace TaxPilot_Service.TaxPilotServices;
public abstract class TaxpilotBasis
{
	protected Ralvitix.ModelsCS.GlobalRalvitixApi.LoginDaten _loginDaten;
	protected bool _isDebug;

	protected TaxpilotBasis(LoginDaten loginDaten, bool isDebug = false)
	{
		_apiLoginDaten=loginDaten;
		_loginDaten=_apiLoginDaten;
		_isDebug=isDebug;
	}


	/// <summary>
	/// Returns the company only if its status is set, direct import is enabled and its standard
	/// software id is 2; otherwise it logs a warning and returns null.
	/// </summary>
	protected Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen? InnerCheckFirma()
	{
		Ralvitix.LogikCS.RalvitixApi.Firmen firmenApi = new(_apiLoginDaten);
		Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen fm = firmenApi.GetFirmaAsync(_loginDaten.FirmenId).Result;
		if (!fm.Status)
		{
			Log("Firma (Status) nicht freigeschaltet.", FehlerArten.Warnung);
			return null;
		}
		if (!fm.DirektImport)
		{
			Log("Kein Direkt-Import freigeschaltet", FehlerArten.Warnung);
			return null;
		}
		if (fm.StandardSoftwareId != 2)
		{
			Log("Kein Addison installiert/konfiguriert?", FehlerArten.Warnung);
			return null;
		}

		return fm;
	}

	protected void Log(string text, FehlerArten thema = FehlerArten.Info)
	{
		// Since ! binds only to the first test, lines starting with "start" or "ende" get one tab
		// and all others get two; "   Ende x" begins with spaces and so gets two.
		if (!text.ToLower().StartsWith("start") ^ text.ToLower().StartsWith("ende"))
		{
			text = "\t\t" + text;
		}
		else
		{
			text = "\t" + text;
		}
		Program.LogToFile(text, thema);
	}

	private LoginDaten _apiLoginDaten;
}
