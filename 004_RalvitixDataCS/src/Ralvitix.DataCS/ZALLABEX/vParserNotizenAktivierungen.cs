/*
 * Log row of a parser note for a client on a date, where StatusChange flags whether the note came
 * with a status change.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class vParserNotizenAktivierungen
    {
        public System.DateTime Datum { get; set; }
        public string Name { get; set; }
        public string Notiz { get; set; }
        public bool StatusChange { get; set; }
        public long AddisonId { get; set; }
        public string MandantName { get; set; }
        public string ParserName { get; set; }
    }
}
