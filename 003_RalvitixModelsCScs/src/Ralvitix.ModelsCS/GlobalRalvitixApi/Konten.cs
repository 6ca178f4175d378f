/*
 * Holds one account record, a long Id, a Bezeichnung text and three int values, with no logic.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class Konten
    {
        public long Id
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as string.Empty, so an unset name reads as empty rather than null.
        /// </summary>
        public string Bezeichnung
        {
            get;
            set;
        } = string.Empty;
        public int Wert
        {
            get;
            set;
        }
        public int WertEigen
        {
            get;
            set;
        }
        public int WertEigenUnterkonto
        {
            get;
            set;
        }
    }
}
