using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace Ralvitix.ModelsCS.Docuware
{
    /// <summary>
    /// Ein Index-Feld eines DocuWare-Dokuments (Name/Wert)
    /// </summary>
    public class DocuWareIndexFeld
    {
        public string Name { get; set; } = string.Empty;
        public string Wert { get; set; } = string.Empty;
    }

    /// <summary>
    /// Die Indexwerte eines DocuWare-Dokuments, als JSON-Datei in das PDF eingebettet
    /// </summary>
    public class DocuWareIndexJson
    {
        public long DWDOCID { get; set; }
        public string Quelle { get; set; }
        public Dictionary<string, string> Indexwerte { get; set; } = new Dictionary<string, string>();
        public int SchemaFeldanzahl { get; set; }

        public byte[] ToJsonBytes() => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    /// <summary>
    /// Schema eines Cabinets: seine Felder und je Feld die Werte der Auswahlliste
    /// </summary>
    public class DocuWareCabinetSchema
    {
        public string Cabinet { get; set; } = string.Empty;
        public List<DocuWareCabinetFeld> Felder { get; set; } = new List<DocuWareCabinetFeld>();
        public Dictionary<string, List<string>> Werte { get; set; } = new Dictionary<string, List<string>>();
    }

    public class DocuWareCabinetFeld
    {
        public string Name { get; set; } = string.Empty;
        public string Anzeigename { get; set; } = string.Empty;
        public string Typ { get; set; } = string.Empty;
    }
}
