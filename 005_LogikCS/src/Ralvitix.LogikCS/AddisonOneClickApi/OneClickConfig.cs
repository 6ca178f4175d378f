using System;

namespace Ralvitix.LogikCS.AddisonOneClickApi
{
    /// <summary>Zugang zum ADDISON-OneClick-Portal und die Adressen seiner Apis.</summary>
    public class OneClickConfig
    {
        /// <summary>Anmeldeseite des Portals.</summary>
        public string PortalUrl { get; set; } = string.Empty;
        public string PortalUsername { get; set; } = string.Empty;
        public string PortalPassword { get; set; } = string.Empty;
        /// <summary>Organisation des Bearers in den /api-Endpunkten.</summary>
        public Guid BearerOrgId { get; set; }
        public string SdnProjectId { get; set; } = string.Empty;
        public string SdnOrgId { get; set; } = string.Empty;
        /// <summary>Basis der OneClick-Api (darunter api/...).</summary>
        public string ApiUrl { get; set; } = "https://services.portal-bereich.de/servicehosts/oneclick/";
        /// <summary>Basis der SDN-Rest-Api (darunter domainsvc/...).</summary>
        public string SdnUrl { get; set; } = "https://sdn.one-click.de/sdn/rest/";
        /// <summary>Chromium-Programm für den Login (leer: der von Playwright geladene Browser).</summary>
        public string BrowserPfad { get; set; }
    }
}
