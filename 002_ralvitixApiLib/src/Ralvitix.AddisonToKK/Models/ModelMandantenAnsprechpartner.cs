/*
 * Plain holder for a client's contact person: client id and name, first and last name, and two
 * combined name forms.
 */
using Ralvitix.AddisonToKK.Models.Enumerations;

namespace Ralvitix.AddisonToKK.Models
{
    public class MandantAnsprechpartner
    {
        public int MandantId { get; set; } = 0;
        public string MandantName { get; set; } = string.Empty;
        public string Vorname { get; set; } = string.Empty;
        public string Nachname { get; set; } = string.Empty;
        public string VornameNachname { get; set; } = string.Empty;
        public string VornameNachnameClean { get; set; } = string.Empty;
        /// <summary>
        /// Stores the enum member name as text, starting with MandantFachbereich.ohne.
        /// </summary>
        public string Fachbereich { get; set; } = MandantFachbereich.ohne.ToString();
    }
}
