using System.Collections.Generic;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.ModelsCS
{
    /// <summary>Eine Mail für Tools.Mails (Versand über Microsoft Graph).</summary>
    public class Mail
    {
        public string Empfaenger { get; set; } = string.Empty;
        public string Sender { get; set; } = string.Empty;
        /// <summary>Absender, wenn nicht der Standard-Account senden soll.</summary>
        public MailAccount SenderAndererAccount { get; set; }
        public string Ueberschrift { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public bool IsBodyHtml { get; set; }
        public FehlerArten FehlerArt { get; set; } = FehlerArten.Info;
        public List<string> Anhaenge { get; set; } = new List<string>();
    }

    /// <summary>Mail an einen Empfänger über eine Mails-Instanz; ohne eigenen Absender sendet deren Account.</summary>
    public class MailEmpfaenger : Mail
    {
        public MailEmpfaenger()
        {
            SenderAndererAccount = new MailAccount();
        }
    }

    public class MailAccount
    {
        public string mailAdresse { get; set; } = string.Empty;
    }
}
