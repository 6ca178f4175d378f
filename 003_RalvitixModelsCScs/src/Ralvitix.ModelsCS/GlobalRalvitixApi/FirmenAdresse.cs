namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Adresse einer Firma (Firmen/GetFirmenAdressen, GetRechnungsadresse, AddFirmenAdresse, RemoveFirmenAdresse);
    /// Felder wie Tabelle FirmenAdressen
    /// </summary>
    public class FirmenAdresse
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long AdressArtId { get; set; }
        public long LandId { get; set; }
        public string Strasse { get; set; } = string.Empty;
        public string PLZ { get; set; } = string.Empty;
        public string Stadt { get; set; } = string.Empty;
    }
}
