/*
 * Holds the connection settings for one API binding as nullable strings plus two switches, with no
 * logic of its own. A binding fills only the keys it needs, and the rest stay null. Lowercase
 * names such as url and PascalCase names such as ApiUrl are separate properties, so the two can
 * hold different values.
 */
namespace Ralvitix.ModelsCS
{
    /// <summary>Verbindungsdaten einer API-Anbindung (JSON aus ParserZuFirma.Wert; Schluessel klein geschrieben).</summary>
    public class ApiClientKonfiguration
    {
        public string url { get; set; }
        public string client { get; set; }
        public string secret { get; set; }
        public string key { get; set; }
        public string token { get; set; }
        public string tenant { get; set; }
        public string shop_id { get; set; }
        public string refreshToken { get; set; }
        public string installationId { get; set; }
        public string appId { get; set; }
        public string baseAddress { get; set; }
        public string ApiBaseUrl { get; set; }
        public string ApiUrl { get; set; }
        public string ApiKey { get; set; }
        public string ApiToken { get; set; }
        public string ApiLogin { get; set; }
        public string ApiPasswort { get; set; }
        public string ApiIdEigenesUnternehmen { get; set; }
        public string ApiPaymentTypes { get; set; }
        public string Warnung { get; set; }
        /// <summary>Fehlt der Schluessel in der Konfiguration, gilt der Abruf als aktiv.</summary>
        public bool ErloeseAktiv { get; set; } = true;
        /// <summary>
        /// Starts as true, the same as ErloeseAktiv, so only an explicit false switches document
        /// fetching off.
        /// </summary>
        public bool BelegeAktiv { get; set; } = true;
    }
}
