using System;
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class Land
    {
        public string IsoCode2 { get; set; } = string.Empty;
        public List<LandSteuer> LaenderSteuersaetze { get; set; } = new List<LandSteuer>();
    }

    public class LandSteuer
    {
        public DateTime? DatumVon { get; set; }
        public DateTime? DatumBis { get; set; }
    }
}
