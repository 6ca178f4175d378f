/*
 * Holds a company's standard-software installation path, login and password, plus the list of DLL
 * names it needs. That list starts empty, not null.
 */
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Standard-Software (Klient-Software) einer Firma, z.B. Addison
    /// </summary>
    public class StandardProgramm
    {
        public string Name { get; set; } = string.Empty;
        public List<string> NotwendigeDlls { get; set; } = new List<string>();
        public string StandardSoftwarePfadInstallation { get; set; } = string.Empty;
        public string StandardSoftwareLogin { get; set; } = string.Empty;
        public string StandardSoftwarePasswort { get; set; } = string.Empty;
    }
}
