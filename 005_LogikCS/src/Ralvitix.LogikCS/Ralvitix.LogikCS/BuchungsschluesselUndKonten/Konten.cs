using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Entities;

namespace Ralvitix.LogikCS.BuchungsschluesselUndKonten
{
    public class Konten
    {


        private void InnerSetKonten()
        {

        }


    }
}
