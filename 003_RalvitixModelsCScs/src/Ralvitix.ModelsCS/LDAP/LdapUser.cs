/*
 * Holds one Active Directory user. Unlike most models here, the strings have no initializer and
 * stay null when unset; only ShadowedMailAddresses starts as an empty list.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.LDAP
{
    /// <summary>
    /// Benutzer aus dem Active Directory
    /// </summary>
    public class LdapUser
    {
        public string Name { get; set; }
        public string EMail { get; set; }
        public string KurzName { get; set; }
        public string Vorname { get; set; }
        public string Nachname { get; set; }
        public string MailNickname { get; set; }
        public string DisplayName { get; set; }
        public string HomeDirectory { get; set; }
        public string HomeDrive { get; set; }
        public string Firma { get; set; }
        /// <summary>
        /// Keeps the raw userAccountControl value as text next to the UserAccountControl object,
        /// whose class has no members.
        /// </summary>
        public string UserAccountControlValue { get; set; }
        public UserAccountControl UserAccountControl { get; set; }
        public Guid UserGuid { get; set; }
        public List<string> ShadowedMailAddresses { get; set; } = new List<string>();
    }

    /// <summary>
    /// Kontosteuerung (userAccountControl) eines Active-Directory-Benutzers
    /// </summary>
    public class UserAccountControl
    {
    }
}
