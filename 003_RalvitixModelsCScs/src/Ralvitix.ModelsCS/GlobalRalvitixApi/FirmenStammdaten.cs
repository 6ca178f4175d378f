/*
 * Holds a company's master data. Only Name defaults to empty; the other strings stay null until
 * set, and SitzlandId is nullable.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class FirmenStammdaten
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string FirmenNummer { get; set; }
        /// <summary>
        /// MailRechnung and MailKontakt match the two string arguments of
        /// RechnungsMailHelfer.Ermittle.
        /// </summary>
        public string MailRechnung { get; set; }
        public string Debitor { get; set; }
        public string BeraternummerDatev { get; set; }
        public long? SitzlandId { get; set; }
        public string Notizen { get; set; }
        public string MailKontakt { get; set; }
    }
}
