/*
 * Ralvitix API client that adds nothing to RalvitixApiBasis beyond passing its LoginDaten on.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.AddisonToKK.Logik.RalvitixApi
{
    internal class Hilfe : RalvitixApiBasis
    {
        public Hilfe(LoginDaten loginDaten) : base(loginDaten)
        {
        }
    }
}
