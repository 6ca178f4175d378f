/*
 * Describes a mail sent through the API. MailParameter holds addresses, subject, text and two
 * attachment lists: one of file paths and one of contents already loaded. MailAnhangParameter is
 * that loaded form, and its path constructor reads the whole file while the object is built, so
 * the content travels with the object instead of the path.
 */
using System.Collections.Generic;
using System.IO;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>Parameter für den Mailversand über die Api (Mails/SendeMail).</summary>
    public class MailParameter
    {
        public string Empfaenger { get; set; } = string.Empty;
        public string Sender { get; set; } = string.Empty;
        public string Subject { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public string Passwort { get; set; } = string.Empty;
        public List<string> Anhaenge { get; set; } = new List<string>();
        public List<MailAnhangParameter> AnhaengeInhalte { get; set; } = new List<MailAnhangParameter>();
    }

    /// <summary>Ein Anhang mit Inhalt, gelesen aus der Datei.</summary>
    public class MailAnhangParameter
    {
        public string Name { get; set; } = string.Empty;
        public byte[] Inhalt { get; set; }

        /// <summary>
        /// Leaves Inhalt null, so with this constructor the content must be assigned separately.
        /// </summary>
        public MailAnhangParameter()
        {
        }

        /// <summary>
        /// Reads the file eagerly, and a missing or unreadable path makes File.ReadAllBytes throw
        /// here. Name keeps only the last path segment, so a path ending in rechnung.pdf gives Name
        /// rechnung.pdf.
        /// </summary>
        public MailAnhangParameter(string pfad)
        {
            Name = Path.GetFileName(pfad);
            Inhalt = File.ReadAllBytes(pfad);
        }
    }
}

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.MailTemplates
{
    public class MailTemplate
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public long LaenderId { get; set; }
        public string Text { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class MailTemplatePlatzhalter
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public bool Status { get; set; }
    }
}
