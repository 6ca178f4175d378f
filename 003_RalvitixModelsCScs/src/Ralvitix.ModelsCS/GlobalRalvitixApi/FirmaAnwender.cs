/*
 * Describes one user of a firm, tied to the firm by FirmenId. The text fields start empty and
 * AddisonMitarbeiterNr starts at 0.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class FirmaAnwender
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Passwort { get; set; } = string.Empty;
        public int AddisonMitarbeiterNr { get; set; }
        public string KurzName { get; set; } = string.Empty;
        public string Vorname { get; set; } = string.Empty;
        public string Nachname { get; set; } = string.Empty;
        public string Mail { get; set; } = string.Empty;
    }
}
