namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Anfrage für Statistik/GetZaehlerDaten/{firmenId}.
    /// Felder unbekannt: im Repo wird kein Member benutzt und es gibt keine passende Tabelle.
    /// </summary>
    public class ZaehlerDatenAbfrage
    {
    }
}
