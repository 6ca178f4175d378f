/*
 * Declares the Konten class, which exposes no public members to callers.
 */
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;

namespace Ralvitix.LogikCS.BuchungsschluesselUndKonten
{
    public class Konten
    {


        private void InnerSetKonten()
        {

        }


    }
}
