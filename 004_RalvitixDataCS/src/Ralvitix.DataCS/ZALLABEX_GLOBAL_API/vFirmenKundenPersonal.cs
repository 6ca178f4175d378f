/*
 * Puts columns named after Firmen, FirmenKunden, FirmenKundenPersonal and Personalbogen side by
 * side in one flat row, ending in one property name and its value. It has no navigation
 * properties.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public partial class vFirmenKundenPersonal
    {
        public long FirmenId { get; set; }
        public string FirmenNummer { get; set; }
        public string FirmenName { get; set; }
        public long FirmenKundenId { get; set; }
        public string FirmenKundenNummer { get; set; }
        public string FirmenKundenKurzbezeichnung { get; set; }
        public long FirmenKundenPersonalId { get; set; }
        public bool FirmenKundenPersonalInitKomplett { get; set; }
        /// <summary>
        /// The personnel number is a long, while the company and customer numbers are strings.
        /// </summary>
        public long FirmenKundenPersonalNummer { get; set; }
        public bool FirmenKundenPersonalStatus { get; set; }
        public string PersonalbogenEigenschaftenName { get; set; }
        public string PersonalbogenWert { get; set; }
    }
}
