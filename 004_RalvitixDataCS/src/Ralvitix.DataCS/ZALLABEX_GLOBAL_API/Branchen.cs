/*
 * Entity for an industry with a name, notes and an immediate-report flag.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public class Branchen
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IstSofortmeldungspflichtig { get; set; }
        public string Notizen { get; set; }
    }
}
