using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Eine Angabe zum Konverter in der Parser-Dokumentation (Name, Wert, z. B. "Datei-Endung" = "csv")
    /// </summary>
    public class KonverterDokuParameter
    {
        public string Name { get; set; } = string.Empty;
        public string Wert { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
    }

    /// <summary>
    /// Beispiele der Parser-Dokumentation
    /// </summary>
    public class KonverterDokuBeispiele
    {
        public string CsvHeader { get; set; } = string.Empty;
        public string Beispieldaten { get; set; } = string.Empty;
        public string JsonProtoTyp { get; set; } = string.Empty;
    }

    /// <summary>
    /// Eine Spalte (oder ein Unterobjekt) eines Importformats
    /// </summary>
    public class ImportFormatFelder
    {
        public string SpaltenName { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public string Typ { get; set; } = string.Empty;
        public bool Pflichtfeld { get; set; }
        public int MinLaenge { get; set; }
        public int MaxLaenge { get; set; }
        public string FormatString { get; set; } = string.Empty;
        public string NullWertString { get; set; } = string.Empty;
        public List<ImportFormatFelder> UnterObjekt { get; set; } = new List<ImportFormatFelder>();
    }
}
