using System;

namespace Ralvitix.ModelsCS.Tools.EZB
{
    /// <summary>Kurs einer Währung zu einem Datum (EZB-Referenzkurs).</summary>
    public class Wechselkurs
    {
        public string WaehrungsCode { get; set; } = string.Empty;
        public decimal Wert { get; set; }
        public DateTime LetzteAenderung { get; set; }
    }
}
