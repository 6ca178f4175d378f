/*
 * Carries an Id and Bezeichnung pair with no logic; unlike Konten, Bezeichnung starts as null
 * here.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class KontenFilter
    {
        public long Id
        {
            get;
            set;
        }
        public string Bezeichnung
        {
            get;
            set;
        }
    }
}
