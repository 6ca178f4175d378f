/*
 * Carries login and connection settings: company number and ids, API token, URL, login and
 * password, local storage path, proxy address and port, customer id, a web-user flag and a web
 * token.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class LoginDaten
    {
        /// <summary>
        /// Initialized with null!, so this is null at runtime until it is set.
        /// </summary>
        public string FirmenNummer { get; set; } = null!;
        public long FirmenId { get; set; } = 0;
        public string ApiToken { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;
        public string Login { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string LokalerFirmenSpeicherpfad { get; set; } = string.Empty;
        public Proxy Proxy = new Proxy();
        public long FirmenKundenId { get; set; } = 0;
        public bool istWebUser { get; set; } = false;
        
        /// <summary>
        /// Each new instance gets a fresh GUID string unless the value is overwritten.
        /// </summary>
        public string WebToken { get; set; } = Guid.NewGuid().ToString();
        public long KaConnectUserId { get; set; } = 0;
    }
    public class Proxy
    {
        public string Adresse { get; set; } = string.Empty;
        public int Port { get; set; } = 0;
    }
}
