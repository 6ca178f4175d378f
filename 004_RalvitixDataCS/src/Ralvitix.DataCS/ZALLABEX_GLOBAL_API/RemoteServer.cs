/*
 * One server of a Firmen row with a display name, Adresse, base URL for a user API, int Port,
 * operating system id and SSH login fields. It gathers the RemoteClients and RemoteDesktopAccounts
 * that refer to it.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public partial class RemoteServer
    {
        /// <summary>
        /// Both sets start empty, so clients and accounts can be added at once.
        /// </summary>
        public RemoteServer()
        {
            this.RemoteClients = new HashSet<RemoteClients>();
            this.RemoteDesktopAccounts = new HashSet<RemoteDesktopAccounts>();
        }
    
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string DisplayName { get; set; }
        public string Beschreibung { get; set; }
        public string Adresse { get; set; }
        public string BasisUrlUserApi { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Spelled BetriebssystemeId here but BetriebssystemId in RemoteDesktopAccounts, so a query
        /// touching both must use each spelling as written.
        /// </summary>
        public long BetriebssystemeId { get; set; }
        public bool Status { get; set; }
        public string SshUser { get; set; }
        public string SshPasswort { get; set; }
        public string SshKey { get; set; }
    
        public virtual Betriebssysteme Betriebssysteme { get; set; }
        public virtual Firmen Firmen { get; set; }
        public virtual ICollection<RemoteClients> RemoteClients { get; set; }
        public virtual ICollection<RemoteDesktopAccounts> RemoteDesktopAccounts { get; set; }
    }
}
