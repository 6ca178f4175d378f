using System;

namespace Ralvitix.ModelsCS
{
    /// <summary>
    /// Zugang zu einem Web-Dienst (DocuWare, NextCloud): Server, Benutzer, Passwort, Anwendung/Organisation, Ablage
    /// </summary>
    public class WebClientKonfiguration
    {
        public Uri ServerUrl { get; set; }
        public string User { get; set; } = string.Empty;
        public string Passwort { get; set; } = string.Empty;
        public string AnwendungsName { get; set; } = string.Empty;
        public string DocuWareSpeichername { get; set; } = string.Empty;
    }
}
