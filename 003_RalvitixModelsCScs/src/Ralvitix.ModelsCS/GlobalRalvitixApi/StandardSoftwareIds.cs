/*
 * Holds fixed integer ids 1 to 10; as consts, their values are compiled into calling assemblies,
 * so renumbering needs those rebuilt.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public static class StandardSoftwareIds
    {
        /// <summary>
        /// No id is 0, so an unset int matches none.
        /// </summary>
        public const int Ohne = 1;
        public const int Addison = 2;
        public const int Datev = 3;
        public const int SevDesk = 4;
        public const int Agenda = 5;
        public const int Stotax = 6;
        public const int Hmd = 7;
        public const int Akte = 8;
        public const int Bmd = 9;
        public const int Test = 10;
    }
}
