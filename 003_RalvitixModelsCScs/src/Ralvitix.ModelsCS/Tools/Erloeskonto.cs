/*
 * Holds the outcome of an account lookup for one booking as plain strings: the revenue account and
 * sub-account, the delivery and dispatch country each with its tax value, an EU country ISO code
 * and the tax key. Every property starts as an empty string rather than null.
 */
namespace Ralvitix.ModelsCS.Tools
{
    /// <summary>
    /// Erlöskonto mit Steuerschlüssel und OSS-Angaben für eine Buchung (Ergebnis von OssFaelle.Kontoermitteln)
    /// </summary>
    public class Erlöskonto
    {
        public string Konto { get; set; } = string.Empty;
        public string Unterkonto { get; set; } = string.Empty;
        public string Lieferland { get; set; } = string.Empty;
        public string Lieferland_Steuer { get; set; } = string.Empty;
        public string VersendeLand { get; set; } = string.Empty;
        public string VersendeLand_Steuer { get; set; } = string.Empty;
        public string MOSSEULAND_ISO { get; set; } = string.Empty;
        public string Steuerschlüssel { get; set; } = string.Empty;
    }
}
