/*
 * Stores a StundenAuswahl string and a creation date per company and module name; it holds
 * FirmenId but no navigation reference to Firmen.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class FirmenServiceModulZeitplan
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string ModulName { get; set; }
        public string StundenAuswahl { get; set; }
        public System.DateTime AnlageDatum { get; set; }
    }
}
