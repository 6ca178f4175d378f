/*
 * Data holders with no methods, each tied to a record by a long id such as FirmenId or
 * FirmenKundenId. They hold option flags, a module schedule, country rows with an UmsatzSteuerId,
 * a string-keyed lookup of those ids, and a service status report. Defaults come from
 * initializers, so strings start empty instead of null and timestamps take the moment of
 * construction.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class FirmenKundenAusleseOptionenReturn
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        public bool DebitorenKreditoren { get; set; }
        public bool Personal { get; set; }
        public bool SachkontenStamm { get; set; }
        public bool KontenSuSa { get; set; }
        /// <summary>
        /// DateTime.Now is local time taken at construction, whereas ServiceStatusReport uses
        /// DateTime.UtcNow, so these timestamps are not directly comparable.
        /// </summary>
        public DateTime AnlageDatum { get; set; } = DateTime.Now;
    }

    public class FirmenServiceModulZeitplanReturn
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string ModulName { get; set; } = string.Empty;
        public string StundenAuswahl { get; set; } = "*";
        public DateTime AnlageDatum { get; set; } = DateTime.Now;
    }
    public class FirmenKundenLaender
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        public long LaenderId { get; set; }
        public string UmsatzSteuerId { get; set; } = string.Empty;
    }

    public class FirmenKundenLaenderReturn
    {
        public long FirmenKundenId { get; set; }
        /// <summary>
        /// A new instance starts with an empty dictionary. Assigning a duplicate key through the
        /// indexer overwrites the old value, while calling Add with it throws.
        /// </summary>
        public Dictionary<string, string> LaenderUmsatzSteuerIdListe { get; set; } = new Dictionary<string, string>();
    }

    public class ServiceStatusReport
    {
        public long FirmenId { get; set; }
        public string Anwendung { get; set; } = string.Empty;
        public string Seriennummer { get; set; } = string.Empty;
        public string AssemblyVersion { get; set; } = string.Empty;
        public string KryptoVersion { get; set; } = string.Empty;
        public string KonfigKryptoVersion { get; set; } = string.Empty;
        public string MaschinenName { get; set; } = string.Empty;
        public string Betriebssystem { get; set; } = string.Empty;
        public string DotNetVersion { get; set; } = string.Empty;
        public DateTime ZeitstempelStart { get; set; } = DateTime.UtcNow;
    }
}
