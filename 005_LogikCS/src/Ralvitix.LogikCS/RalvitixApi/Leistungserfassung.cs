/*
 * Declares an ApiBasis subclass with no members of its own beyond a constructor that forwards
 * LoginDaten to the base.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class Leistungserfassung : ApiBasis
    {
        public Leistungserfassung (LoginDaten loginDaten) : base(loginDaten)
        {

        }
    }
}
