/*
 * Puts a Kontenrahmen id and name beside a Konten id, Bezeichnung and int Wert, plus the ids and
 * Bezeichnung of a KontenArten row and a KontenFilter row.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public partial class vKonten
    {
        public long KontenrahmenId { get; set; }
        public string KontenrahmenName { get; set; }
        public long KontenId { get; set; }
        public string KontenBezeichnung { get; set; }
        public int KontenWert { get; set; }
        public long KontenArtenId { get; set; }
        public string KontenArtenBezeichnung { get; set; }
        public long KontenFilterId { get; set; }
        public string KontenFilterBezeichnung { get; set; }
    }
}
