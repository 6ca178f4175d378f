/*
 * Hands login data to the base class and adds no own members.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.AddisonToKK.Logik.RalvitixApi
{
    public class GlobalConfiguration : RalvitixApiBasis
    {
        public GlobalConfiguration(LoginDaten loginDaten) : base(loginDaten)
        {
        }
    }
}
