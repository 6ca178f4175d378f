/*
 * Carries an update job for a company service (target version, SHA-256 hash, size in bytes) and
 * the status report sent back for it.
 */
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class FirmenServiceUpdateAuftrag
    {
        public long Id { get; set; }
        public string ZielVersion { get; set; } = string.Empty;
        public string Sha256 { get; set; } = string.Empty;
        public long GroesseBytes { get; set; }
    }

    public class FirmenServiceUpdateStatusRequest
    {
        /// <summary>
        /// Required rejects empty and whitespace strings by default, so the empty default fails
        /// validation until a status is set.
        /// </summary>
        [Required]
        public string Status { get; set; } = string.Empty;
        public string Fehlertext { get; set; } = string.Empty;
    }
}
