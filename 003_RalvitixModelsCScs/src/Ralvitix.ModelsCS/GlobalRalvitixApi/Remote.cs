/*
 * Holds data shapes for remote access: servers, clients and accounts that carry a RemoteServerId,
 * and login data. RemoteLoginAccountDatenReturn extends the login data with an Id and a LoginOk
 * flag, so one reply carries the user, password and stick number together with the result.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class RemoteServer
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string DisplayName { get; set; } = string.Empty;
        public string Adresse { get; set; } = string.Empty;
        public string BasisUrlUserApi { get; set; } = string.Empty;
        /// <summary>
        /// A plain int with no range check; an unset port stays 0.
        /// </summary>
        public int Port { get; set; }
        public string SshUser { get; set; } = string.Empty;
        public string SshPasswort { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class RemoteClient
    {
        public long Id { get; set; }
        public long RemoteServerId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Adresse { get; set; } = string.Empty;
        public int Port { get; set; }
    }

    public class RemoteAccount
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long RemoteServerId { get; set; }
        public string SshUser { get; set; } = string.Empty;
        public string SshPasswort { get; set; } = string.Empty;
        public string SshKey { get; set; } = string.Empty;
        public string StickNummer { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class RemoteLoginAccountDaten
    {
        public string SshUser { get; set; } = string.Empty;
        public string SshPasswort { get; set; } = string.Empty;
        public string StickNummer { get; set; } = string.Empty;
    }

    /// <summary>
    /// Inherits all three login fields, so code that accepts RemoteLoginAccountDaten also accepts
    /// this return type.
    /// </summary>
    public class RemoteLoginAccountDatenReturn : RemoteLoginAccountDaten
    {
        public long Id { get; set; }
        public bool LoginOk { get; set; }
    }
}
