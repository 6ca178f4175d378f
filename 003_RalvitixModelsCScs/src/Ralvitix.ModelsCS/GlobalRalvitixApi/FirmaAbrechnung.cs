/*
 * Holds one firm's billing settings as a flat record. Every value is text that starts empty, and
 * the record is tied to its firm only through FirmaId.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Abrechnungsdaten einer Firma (Firmen/GetAbrechnungsdaten, SetAbrechnungsdaten);
    /// Felder wie Tabelle FirmenAbrechnung
    /// </summary>
    public class FirmaAbrechnung
    {
        public long Id { get; set; }
        /// <summary>
        /// Refers to Firmen.Id. This model spells it FirmaId, while the other models use FirmenId.
        /// </summary>
        public long FirmaId { get; set; }
        public string Steuerschluessel { get; set; } = string.Empty;
        public string Kostenstelle1 { get; set; } = string.Empty;
        public string Kostenstelle2 { get; set; } = string.Empty;
        public string Soll { get; set; } = string.Empty;
        public string HabenBuchung { get; set; } = string.Empty;
        public string HabenLohn { get; set; } = string.Empty;
        public string HabenSonstiges { get; set; } = string.Empty;
        public string Fallart13b { get; set; } = string.Empty;
    }
}
