using Ralvitix.AddisonToKK.Models.RalvitixApi;

namespace Ralvitix.AddisonToKK.Logik.RalvitixApi
{
    public class GlobalConfiguration : RalvitixApiBasis
    {
        public GlobalConfiguration(LoginDaten loginDaten) : base(loginDaten)
        {
        }
    }
}
