using Ralvitix.AddisonToKK.Models.RalvitixApi;

namespace Ralvitix.AddisonToKK.Logik.RalvitixApi
{
    internal class Hilfe : RalvitixApiBasis
    {
        public Hilfe(LoginDaten loginDaten) : base(loginDaten)
        {
        }
    }
}
