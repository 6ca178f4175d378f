namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Entity for an operating system with a name and a status flag, linked to monitoring entries,
    /// remote desktop accounts and remote servers. The constructor starts all three collections as
    /// empty HashSets, so they are never null on a new object.
    /// </summary>
    public class Betriebssysteme
    {
        public Betriebssysteme()
        {
            this.Monitoring = new HashSet<Monitoring>();
            this.RemoteDesktopAccounts = new HashSet<RemoteDesktopAccounts>();
            this.RemoteServer = new HashSet<RemoteServer>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Monitoring> Monitoring { get; set; }
        public virtual ICollection<RemoteDesktopAccounts> RemoteDesktopAccounts { get; set; }
        public virtual ICollection<RemoteServer> RemoteServer { get; set; }
    }
}
