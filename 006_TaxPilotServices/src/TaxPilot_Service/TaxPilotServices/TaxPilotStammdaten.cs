/*
 * Sends the client master data to the API at most once per day. After the daily check and the
 * company check, a Container with the company and login data is handed to Stammdaten, which fills
 * container.Stammdaten. Each Mandant is then posted separately, and the update date is set
 * afterwards.
 */
using Ralvitix.LogikCS.Konverter;
using Ralvitix.LogikCS.RalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.LogikCS.KlientSoftware.Addison;

namespace TaxPilot_Service.TaxPilotServices;
internal class TaxPilotStammdaten(LoginDaten loginDaten, bool isDebug = false) : TaxpilotBasis(loginDaten, isDebug)
{
	public int StammdatenExport()
	{
		Log("Start StammdatenExport()", FehlerArten.Info);
		Ralvitix.LogikCS.RalvitixApi.Firmen firmen = new(_stammLoginDaten);
		// Returns 0 without doing anything else when the API reports that the update has already
		// run today.
		if (firmen.CheckUpdateDatumAsync(DateTime.Now).Result)
		{
			Log($"   Update der Firmen-Daten heute bereits gelaufen", FehlerArten.Info);
			Log("   Ende StammdatenExport()", FehlerArten.Info);
			return 0;
		}
		Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen? fm = InnerCheckFirma();
		if (fm == null)
		{
			return 0;
		}

		Container container = new()
		{
			Anwender = new()
			{
				Debug = _debug,
				Firma = fm,
				LoginDaten = _stammLoginDaten
			}
		};


		Stammdaten stammdaten = new(container);
		List<Mandant> mandanten = container.Stammdaten;

		if (mandanten.Count > 0)
		{
			Ralvitix.LogikCS.RalvitixApi.Firmen firmenApi = new(_stammLoginDaten);
			Log("Start: " + DateTime.Now.ToShortTimeString(), FehlerArten.Info);
			foreach (Mandant mandant in mandanten)
			{
				try
				{
					// A failing client is logged and skipped, so the remaining clients are still
					// sent and the update date is set anyway.
					_ = firmenApi.SetFirmenStammdatenAsync(mandant).Result;
				}
				catch (Exception)
				{
					Log($"Fehler beim Exportieren eines Mandanten, Nummer {mandant.KundenNummer}, Api: {firmenApi.LastError.Message}, Status-Code: {firmenApi.LastError.StatusCode}", FehlerArten.Fehler);
				}
			}
			Log("   Update-Datum setzen", FehlerArten.Info);
			_ = firmen.SetUpdateDatumAsync(DateTime.Now).Result;
			Log("   Update-Datum setzen Ende", FehlerArten.Info);
			Log("Ende: " + DateTime.Now.ToShortTimeString(), FehlerArten.Info);
		}
		Log("Ende StammdatenExport()", FehlerArten.Info);
		// The count includes clients whose upload failed.
		return mandanten.Count;
	}

	private LoginDaten _stammLoginDaten = loginDaten;
	private bool _debug = false;
}
