namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Antwortzeile von Statistik/GetParserZaehlerKostenUebersichten/{firmenId}.
    /// Felder unbekannt: im Repo wird kein Member benutzt und es gibt keine passende Tabelle.
    /// </summary>
    public class ParserAbrechnungsDaten
    {
    }
}
