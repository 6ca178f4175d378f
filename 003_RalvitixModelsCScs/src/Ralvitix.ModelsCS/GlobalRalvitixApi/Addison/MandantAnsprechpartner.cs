/*
 * Three string properties, each initialised to an empty string so none is null on a new instance.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    public class MandantAnsprechpartner
    {
        public string Vorname { get; set; } = string.Empty;
        public string Nachname { get; set; } = string.Empty;
        public string Mail { get; set; } = string.Empty;
    }
}
