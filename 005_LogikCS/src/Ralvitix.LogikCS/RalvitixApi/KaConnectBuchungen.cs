/*
 * Passes LoginDaten on to ApiBasis and adds no server requests of its own.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class KaConnectBuchungen : ApiBasis
    {

        public KaConnectBuchungen(LoginDaten loginDaten) : base(loginDaten)
        { }
    }
}
