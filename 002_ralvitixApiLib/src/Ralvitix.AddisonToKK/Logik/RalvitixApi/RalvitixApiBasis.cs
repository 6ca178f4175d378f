/*
 * Base for API wrappers; keeps the login data passed to its constructor.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.AddisonToKK.Logik.RalvitixApi
{
    public abstract class RalvitixApiBasis
    {
        private LoginDaten _loginDaten;

        public RalvitixApiBasis(LoginDaten loginDaten)
          => _loginDaten = loginDaten;
    }
}
