namespace Ralvitix.ModelsCS.Datev
{
    /// <summary>
    /// Erste Zeile (Kopf) einer DATEV-CSV-Datei, soweit die OSS-Prüfung sie liest
    /// </summary>
    public class CsvZeile1
    {
        public int Version { get; set; }
        public string Bezeichnung { get; set; } = string.Empty;
        public int SachkontenRahmen { get; set; }
    }
}
