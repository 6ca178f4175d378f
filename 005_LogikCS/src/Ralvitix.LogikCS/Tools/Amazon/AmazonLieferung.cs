using System;

namespace Ralvitix.LogikCS.Tools.Amazon
{
    /// <summary>
    /// Per-file record of a delivery: file, country, status, observed date range and row count.
    /// </summary>
    public class AmazonLieferung
    {
        public string PaketName { get; set; } = string.Empty;
        
        /// <summary>Dateiname der CSV-Datei.</summary>
        public string DateiName { get; set; } = string.Empty;

        /// <summary>
        /// Landcode aus dem Dateinamen. Ein leerer Wert bedeutet: ohne Land - siehe
        /// <c>AmazonBerichtsName.OHNE_LAND</c>.
        /// </summary>
        public string Land { get; set; } = string.Empty;

        /// <summary>
        /// Unset, this holds the enum's zero member.
        /// </summary>
        public AmazonLieferStatus Status { get; set; }

        /// <summary>Kleinstes Datum in den Zeilen; sonst <c>null</c>.</summary>
        public DateTime? DatenVon { get; set; }

        /// <summary>Größtes Datum in den Zeilen; sonst <c>null</c>.</summary>
        public DateTime? DatenBis { get; set; }

        /// <summary>Anzahl der Datenzeilen (ohne Kopfzeile).</summary>
        public int? Datenzeilen { get; set; }

        /// <summary>Grund bei <see cref="AmazonLieferStatus.Fehler"/>.</summary>
        public string FehlerText { get; set; } = string.Empty;
    }
}
