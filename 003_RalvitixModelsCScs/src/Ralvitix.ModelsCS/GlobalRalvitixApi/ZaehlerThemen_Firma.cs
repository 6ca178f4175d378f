namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Zuordnung Zählerthema zu Firma (Statistik/GetZaehlerThemenFirmen, CreateOrUpdateZaehlerThemenFirmen);
    /// Felder wie Tabelle ZaehlerThemen_Firmen
    /// </summary>
    public class ZaehlerThemen_Firma
    {
        public long Id { get; set; }
        public long ZaehlerThemenId { get; set; }
        public long FirmenId { get; set; }
    }
}
