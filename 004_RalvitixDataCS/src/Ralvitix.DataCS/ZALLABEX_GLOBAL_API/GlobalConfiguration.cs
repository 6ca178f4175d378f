/*
 * Holds one named configuration value with a description, a status flag and a flag marking it as a
 * debug parameter. It links to no other entity.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public class GlobalConfiguration
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Wert { get; set; }
        public bool Status { get; set; }
        public bool IstDebugParameter { get; set; }
    }
}
