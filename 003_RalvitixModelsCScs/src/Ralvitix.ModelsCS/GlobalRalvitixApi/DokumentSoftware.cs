/*
 * Holds one document system's connection settings as plain strings. Each string property starts
 * empty rather than null, and Id picks which system the row describes.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Dokumenten-System einer Firma (1 = keines, 2 = DocuWare)
    /// </summary>
    public class DokumentSoftware
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string DokumentenSoftwareVerbindung { get; set; } = string.Empty;
        public string DokumentenSoftwareLogin { get; set; } = string.Empty;
        public string DokumentenSoftwarePasswort { get; set; } = string.Empty;
        public string DokumentenSoftwareArchivName { get; set; } = string.Empty;
        public string DokumentenSoftwareOrganisationsName { get; set; } = string.Empty;
    }
}
