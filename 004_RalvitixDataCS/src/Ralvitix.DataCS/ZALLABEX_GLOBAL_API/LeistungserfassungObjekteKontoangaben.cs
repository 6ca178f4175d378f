namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    /// <summary>
    /// Holds one Kontoangaben row of a LeistungserfassungObjekte entry, with Name, KontoNummer, BIG
    /// and ISIN strings and a status flag.
    /// </summary>
    public class LeistungserfassungObjekteKontoangaben
    {
        public long Id { get; set; }
        public long LeistungserfassungObjekteId { get; set; }
        public string Name { get; set; }
        public string KontoNummer { get; set; }
        public string BIG { get; set; }
        public string ISIN { get; set; }
        public bool Status { get; set; }
    
        public virtual LeistungserfassungObjekte LeistungserfassungObjekte { get; set; }
    }
}
