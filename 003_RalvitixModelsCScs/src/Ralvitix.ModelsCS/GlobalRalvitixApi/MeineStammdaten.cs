namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Eigene Stammdaten des angemeldeten Kunden (FirmenKunden/GetMeineStammdaten).
    /// Felder unbekannt: im Repo wird kein Member benutzt und es gibt keine passende Tabelle.
    /// </summary>
    public class MeineStammdatenReturn
    {
    }

    /// <summary>
    /// Eigene Stammdaten speichern (FirmenKunden/SetMeineStammdaten).
    /// Felder unbekannt: im Repo wird kein Member benutzt und es gibt keine passende Tabelle.
    /// </summary>
    public class MeineStammdatenRequest
    {
    }
}
