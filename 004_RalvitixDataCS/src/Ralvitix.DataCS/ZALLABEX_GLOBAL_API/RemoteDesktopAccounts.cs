/*
 * One account for a Firmen row, tied by ids to a RemoteServer, a RemoteClients row and a
 * Betriebssysteme row. It holds SSH login fields, a Windows user name, an external mail address
 * and flags for the clipboard, local printers and local drives.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public partial class RemoteDesktopAccounts
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long RemoteServerId { get; set; }
        /// <summary>
        /// The id is spelled RemoteClientsId and BetriebssystemId is singular, while their
        /// navigation properties are RemoteClients and Betriebssysteme; all four ids are required.
        /// </summary>
        public long RemoteClientsId { get; set; }
        public string SshUser { get; set; }
        public string SshPasswort { get; set; }
        public string SshKey { get; set; }
        public string StickNummer { get; set; }
        public long BetriebssystemId { get; set; }
        public string MailExtern { get; set; }
        public string WindowsUser { get; set; }
        public bool ClipboardErlauben { get; set; }
        public bool LokaleDruckerErlauben { get; set; }
        public bool LokaleFestplattenErlauben { get; set; }
        public bool Status { get; set; }
    
        public virtual Betriebssysteme Betriebssysteme { get; set; }
        public virtual Firmen Firmen { get; set; }
        public virtual RemoteClients RemoteClients { get; set; }
        public virtual RemoteServer RemoteServer { get; set; }
    }
}
