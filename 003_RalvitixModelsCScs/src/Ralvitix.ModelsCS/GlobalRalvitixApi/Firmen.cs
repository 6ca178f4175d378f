/*
 * Describes a firm with its contact mails and flags, plus two nested settings objects.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class Firmen
    {
        public long Id { get; set; }
        public string FirmenNummer { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string MailRechnung { get; set; } = string.Empty;
        public string MailKontakt { get; set; } = string.Empty;
        public bool Status { get; set; }
        public bool DirektImport { get; set; }
        public int StandardSoftwareId { get; set; }
        /// <summary>
        /// Unlike the strings, StandardProgramm and DokumentSoftware have no initializer, so they
        /// stay null until assigned and callers must check them.
        /// </summary>
        public StandardProgramm StandardProgramm { get; set; }
        public DokumentSoftware DokumentSoftware { get; set; }
    }
}
