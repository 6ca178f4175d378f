/*
 * Reads user and group data from Active Directory over LDAP through System.DirectoryServices and
 * maps each entry to an LdapUser. Server, user and password are fixed per instance, either passed
 * in or read from three config parameters, and InnerGetSearchRoot turns them into the search root
 * for the queries. GetUser and GetUserGruppe escape their input before building a filter, GetUser
 * and getWindowsAccountName reuse GetUserListe, and GetUserGruppe binds to each group member
 * separately. Login checks credentials by binding against the current user's domain and reports
 * any failure as false.
 */
using Ralvitix.ModelsCS.LDAP;
using System;
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices;
using System.Net.NetworkInformation;
using Ralvitix.LogikCS.DataBaseLogik;

namespace Ralvitix.LogikCS.Tools
{
    public class ActiveDirectory
    {

       
        /// <summary>
        /// Empty strings mean not set: InnerGetSearchRoot and GetUserGruppe then fall back to a
        /// default binding or null credentials.
        /// </summary>
        private string _server = string.Empty,_user = string.Empty, _passwort = string.Empty;
        public ActiveDirectory(string server, string user = "", string passwort = "")
        {
            _server = server;
            _user = user;
            _passwort = passwort;
        }

        public ActiveDirectory()
        {
            Ralvitix.LogikCS.DataBaseLogik.Config config = new Config();

            _server = config.GetConfigParameter("ActiveDirectoryServer").Wert;
            _user = config.GetConfigParameter("ActiveDirectoryUser").Wert;
            _passwort = config.GetConfigParameter("ActiveDirectoryPasswort").Wert;
        }

        public LdapUser GetUser(string sAMAccountName)
        {
            // Avoid LDAP filter injection by escaping special characters
            var safeAccountName = InnerEscapeLdapFilterValue(sAMAccountName);

            string filter = "(&(objectCategory=Person)(objectClass=user)(sAMAccountName=" + safeAccountName + "))";
            var allUsers = GetUserListe(false, filter);
            // SingleOrDefault on the null-conditional gives null when GetUserListe found nothing,
            // and throws if several entries share the account name.
            return allUsers?.SingleOrDefault();
        }



        private static string InnerEscapeLdapFilterValue(string value)
        {
            // Backslash is replaced first so the backslashes added by the later replacements are
            // not escaped again; for example a*b becomes a\2ab.
            return value
                .Replace("\\", "\\5c")
                .Replace("*", "\\2a")
                .Replace("(", "\\28")
                .Replace(")", "\\29")
                .Replace("\0", "\\00");
        }

        private DirectoryEntry InnerGetSearchRoot()
        {
            // Without a server a default DirectoryEntry is used; an empty user or password becomes
            // null, so the bind uses the current security context.
            if (string.IsNullOrEmpty(_server)) return new DirectoryEntry();
            return new DirectoryEntry("LDAP://" + _server,
                string.IsNullOrEmpty(_user) ? null : _user,
                string.IsNullOrEmpty(_passwort) ? null : _passwort);
        }

        public List<LdapUser> GetUserListe(bool withShadow = false, string filterOverride = null)
        {
            // filterOverride replaces the default filter for person user objects entirely, so
            // callers must pass a complete filter.
            DirectorySearcher searcher = new DirectorySearcher
            {
                SearchRoot = InnerGetSearchRoot(),
                SearchScope = SearchScope.Subtree,
                Filter = filterOverride ?? "(&(objectCategory=Person)(objectClass=user))"
            };

            // Only the attributes listed here are returned, and each is read below only when
            // present.
            searcher.PropertiesToLoad.Add("company");
            searcher.PropertiesToLoad.Add("name");
            searcher.PropertiesToLoad.Add("mailNickname");
            searcher.PropertiesToLoad.Add("displayName");
            searcher.PropertiesToLoad.Add("homeDirectory");
            searcher.PropertiesToLoad.Add("mail");
            searcher.PropertiesToLoad.Add("homeDrive");
            searcher.PropertiesToLoad.Add("useraccountcontrol");
            searcher.PropertiesToLoad.Add("sAMAccountName");
            searcher.PropertiesToLoad.Add("msExchShadowProxyAddresses");
            searcher.PropertiesToLoad.Add("objectGUID");

            SearchResultCollection sResults = searcher.FindAll();

            // No match yields null rather than an empty list, so callers must check for null.
            if (sResults.Count > 0)
            {
                
                List<LdapUser> tmpUserList = new List<LdapUser>();

                

                foreach (SearchResult sResult in sResults)
                {


                    LdapUser tmp = new LdapUser();

                    if (sResult.Properties["company"].Count > 0) 
                        tmp.Firma = (string)sResult.Properties["company"][0];
                    if (sResult.Properties["name"].Count > 0)
                        tmp.Name = (string)sResult.Properties["name"][0];
                    if (sResult.Properties["mailNickname"].Count > 0)
                        tmp.MailNickname = (string)sResult.Properties["mailNickname"][0];
                    if (sResult.Properties["displayName"].Count > 0)
                        tmp.DisplayName = (string)sResult.Properties["displayName"][0];
                    if (sResult.Properties["homeDirectory"].Count > 0)
                        tmp.HomeDirectory = (string)sResult.Properties["homeDirectory"][0];
                    if (sResult.Properties["homeDrive"].Count > 0)
                        tmp.HomeDrive = (string)sResult.Properties["homeDrive"][0];
                    if (sResult.Properties["mail"].Count > 0)
                        tmp.EMail = (string)sResult.Properties["mail"][0];
                    if (sResult.Properties["sAMAccountName"].Count > 0)
                         tmp.KurzName = (string)sResult.Properties["sAMAccountName"][0];

                    if (sResult.Properties["useraccountcontrol"] != null && sResult.Properties["useraccountcontrol"].Count > 0)
                    {
                        // The raw userAccountControl value is kept as a string next to the
                        // converted object.
                        tmp.UserAccountControlValue = sResult.Properties["useraccountcontrol"][0].ToString();
                        tmp.UserAccountControl = InnerSetUserAccountControl(sResult.Properties["useraccountcontrol"][0]);
                    }

                    if (sResult.Properties["objectGUID"] != null && sResult.Properties["objectGUID"].Count > 0)
                    {
                        // objectGUID arrives as a byte array and is turned into a Guid.
                        byte[] guidBytes = (byte[])sResult.Properties["objectGUID"][0];
                        tmp.UserGuid = new Guid(guidBytes);
                    }
                    // The first and last space-separated tokens of name become Vorname and
                    // Nachname: A B C gives A and C, and a one-word name gives the same word for
                    // both. This needs name to be set on every entry.
                    tmp.Vorname = tmp.Name.Split(' ').First();
                    tmp.Nachname = tmp.Name.Split(' ').Last();

                    if (withShadow == true) { 
                        // Each shadow proxy address keeps only the text after its last colon, so
                        // smtp:x@y becomes x@y.
                        foreach (var shadow in sResult.Properties["msExchShadowProxyAddresses"])
                        {
                            if (shadow != null)
                            tmp.ShadowedMailAddresses.Add(shadow.ToString().Split(':').Last());
                        }
                    }
                    tmpUserList.Add(tmp);
                }

                return tmpUserList;
            }
            else
            {
                return null;
            }
        }

        public object getWindowsAccountName(string vorname, string nachname)
        {
            // Loads all users; the first whose name tokens match both arguments, ignoring case,
            // wins, and its KurzName is returned, otherwise null.
            var allLdapUsers = this.GetUserListe();
            foreach (var ldapUser in allLdapUsers)
            {
                if (ldapUser.Vorname.ToLower() == vorname.ToLower() && ldapUser.Nachname.ToLower() == nachname.ToLower())
                    return ldapUser.KurzName;
            }
            return null;
        }

        public List<LdapUser> GetUserGruppe(string gruppenName)
        {


            // The group name is escaped before it goes into the filter; a null name gives an empty
            // cn value.
            DirectorySearcher directorySearcher = new DirectorySearcher
            {
                SearchRoot = InnerGetSearchRoot(),
                SearchScope = SearchScope.Subtree,
                Filter = string.Format(
                    "(&(objectClass=group)(cn={0}))",
                    gruppenName == null ? null : InnerEscapeLdapFilterValue(gruppenName))
            };
            var _userGruppe = new List<LdapUser>();


            // FindAll may return several groups with that cn, and the members of each are
            // collected.
            foreach (SearchResult entry in directorySearcher.FindAll())
            {
                foreach (var member in entry.Properties["member"])
                {
                    // Each member value is a distinguished name and is bound directly, on the
                    // configured server and with the same credentials when a server is set.
                    DirectoryEntry memberEntry = string.IsNullOrEmpty(_server) ? new DirectoryEntry(string.Format("LDAP://{0}", member))
                        : new DirectoryEntry(string.Format("LDAP://{0}/{1}", _server, member), string.IsNullOrEmpty(_user) ? null : _user, string.IsNullOrEmpty(_passwort) ? null : _passwort);
                    LdapUser tmp = new LdapUser();

                    // name and sAMAccountName are read without a presence check, so every member
                    // needs both; the other attributes are optional.
                    tmp.Name = memberEntry.Properties["name"][0].ToString();
                    if (memberEntry.Properties["displayname"].Value != null) tmp.DisplayName = memberEntry.Properties["displayname"][0].ToString();
                    if (memberEntry.Properties["mailNickname"].Value != null) tmp.MailNickname = memberEntry.Properties["mailNickname"].Value.ToString();
                    if (memberEntry.Properties["homeDirectory"].Value != null) tmp.HomeDirectory = memberEntry.Properties["homeDirectory"][0].ToString();
                    if (memberEntry.Properties["mail"].Value != null) tmp.EMail = memberEntry.Properties["mail"][0].ToString();
                    if (memberEntry.Properties["homeDrive"].Value != null) tmp.HomeDrive = memberEntry.Properties["homeDrive"][0].ToString();
                    tmp.KurzName = memberEntry.Properties["sAMAccountName"][0].ToString();
                    tmp.Vorname = memberEntry.Properties["name"][0].ToString().Split(' ').First();
                    tmp.Nachname = memberEntry.Properties["name"][0].ToString().Split(' ').Last();

                    // Only members with a mail value containing exactly one @ are returned.
                    if (tmp.EMail != null && tmp.EMail.Split('@').Count() == 2)
                    {
                        _userGruppe.Add(tmp);
                    }

                }
            }

            return _userGruppe;

        }

        private UserAccountControl InnerSetUserAccountControl(object uacObj)
        {
            UserAccountControl uacFlags = new UserAccountControl();
            
            return uacFlags;
        }

        public bool Login(string userName, string passwort)
        {
            // An empty password returns false before any directory contact.
            if (string.IsNullOrEmpty(passwort)) return false;

            try
            {



                // Binds against the current user's domain, not the configured server. The bind
                // happens when FindOne runs, so wrong credentials surface there as an exception.
                DirectoryEntry entry = new DirectoryEntry("LDAP://" + Environment.UserDomainName, userName, passwort);
                DirectorySearcher search = new DirectorySearcher(entry);

                SearchResult result = search.FindOne();



                return true;
            }
            catch (DirectoryServicesCOMException directoryServicesCOMException)
            {
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
