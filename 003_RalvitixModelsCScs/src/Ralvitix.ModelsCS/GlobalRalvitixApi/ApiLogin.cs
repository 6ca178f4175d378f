using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Anmeldung an der Api (Firmen/GetApiToken)
    /// </summary>
    public class ApiLogin
    {
        public string Login { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string FirmenNummer { get; set; } = string.Empty;
    }

    /// <summary>
    /// Token der Api mit Ablaufdatum
    /// </summary>
    public class ApiTokenReturn
    {
        public string Token { get; set; } = string.Empty;
        public DateTime GueltigBis { get; set; }
    }
}
