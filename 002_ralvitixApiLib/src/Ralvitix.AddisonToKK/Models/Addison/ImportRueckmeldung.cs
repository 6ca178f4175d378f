/*
 * One import feedback entry, tying a message and its severity (INFO by default) to a line number.
 */
using Ralvitix.AddisonToKK.Models.Enumerations;

namespace Ralvitix.AddisonToKK.Models.Addison
{
    public class ImportRueckmeldung
    {
        public int Zeilennummer { get; set; } = 0;
        public FehlerArten Art { get; set; } = FehlerArten.INFO;
        public string Rueckmeldung { get; set; } = string.Empty;
    }
}
