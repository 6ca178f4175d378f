/*
 * Carries the outcome of a JTL Cloud token request, whether success or failure, in one object;
 * Erfolg tells which case applies before AccessToken is used.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>Ergebnis der JTL-Cloud-Tokenanfrage (OAuth2 Client-Credentials).</summary>
    public sealed class JtlTokenErgebnis
    {
        public bool Erfolg { get; set; }
        public int StatusCode { get; set; }
        public string FehlerBody { get; set; } = string.Empty;
        public string AccessToken { get; set; } = string.Empty;
        /// <summary>
        /// Lifetime in seconds, as the OAuth2 expires_in value; 0 when not set.
        /// </summary>
        public int ExpiresIn { get; set; }
        public string Scope { get; set; } = string.Empty;
        /// <summary>"basic" oder "post" (Zugangsdaten im Body).</summary>
        public string AuthMethode { get; set; } = string.Empty;
    }
}
