/*
 * Flat export row that combines a standard account with its chart of accounts, account type and
 * category, each column prefixed by its source.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class vKontenZusammenhaengeFuerExport
    {
        public long KontenStandard_Id { get; set; }
        /// <summary>
        /// The account number is an int while every id here is a long.
        /// </summary>
        public int KontenStandard_KontoNr { get; set; }
        public string KontenStandard_Bezeichnung { get; set; }
        public string KontenStandard_Kurzbezeichnung { get; set; }
        public long Kontenrahmen_Id { get; set; }
        public string Kontenrahmen_Name { get; set; }
        public long KontoArt_Id { get; set; }
        public string KontoArt_Name { get; set; }
        public string KontoArt_Kuerzel { get; set; }
        public long KontenKategorie_Id { get; set; }
        public string KontenKategorie_KontenKategorie { get; set; }
    }
}
