/*
 * Statistik API client that only forwards its LoginDaten to the RalvitixApiBasis constructor and
 * declares no members of its own.
 */
using Ralvitix.AddisonToKK.Logik.RalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

/// <summary>
/// Statistik-API.
/// </summary>
namespace Ralvitix.AddisonToKK.Logik.RalvitixApi
{
    public class Statistik : RalvitixApiBasis
    {
        public Statistik(LoginDaten loginDaten) : base(loginDaten)
        {
        }
    }
}
