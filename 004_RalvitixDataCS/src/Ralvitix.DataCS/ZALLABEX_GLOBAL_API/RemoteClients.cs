/*
 * One client under a RemoteServer, with a Name, an Adresse and an int Port, plus the
 * RemoteDesktopAccounts that refer to it through RemoteClientsId.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public partial class RemoteClients
    {
        /// <summary>
        /// Starts the account set empty, so accounts can be added without a null check.
        /// </summary>
        public RemoteClients()
        {
            this.RemoteDesktopAccounts = new HashSet<RemoteDesktopAccounts>();
        }
    
        public long Id { get; set; }
        public long RemoteServerId { get; set; }
        public string Name { get; set; }
        public string Adresse { get; set; }
        public int Port { get; set; }
    
        public virtual RemoteServer RemoteServer { get; set; }
        public virtual ICollection<RemoteDesktopAccounts> RemoteDesktopAccounts { get; set; }
    }
}
