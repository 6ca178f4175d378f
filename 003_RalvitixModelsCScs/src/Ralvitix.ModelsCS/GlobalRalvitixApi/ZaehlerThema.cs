/*
 * A counter theme with name, description and status flag; data only.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class ZaehlerThema
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public bool Status { get; set; }
    }
}
