/*
 * Describes a country with its tax rates, where each LandSteuer links back through LaenderId and
 * covers DatumVon to DatumBis.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class Land
    {
        public long Id { get; set; }
        public string LaenderName { get; set; } = string.Empty;
        public string IsoCode2 { get; set; } = string.Empty;
        /// <summary>
        /// Nullable, so besides true and false a country's EU membership can be left unset.
        /// </summary>
        public bool? EuLand { get; set; }
        public List<LandSteuer> LaenderSteuersaetze { get; set; } = new List<LandSteuer>();
    }

    public class LandSteuer
    {
        public long Id { get; set; }
        public long LaenderId { get; set; }
        public DateTime? DatumVon { get; set; }
        public DateTime? DatumBis { get; set; }
        public decimal Voll { get; set; }
        public decimal Halb1 { get; set; }
    }
}
