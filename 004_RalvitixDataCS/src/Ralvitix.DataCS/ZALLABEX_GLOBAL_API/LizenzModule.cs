namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Describes one module of a StandardSoftware entry, with a name, descriptions, a decimal Wert
    /// and the flags IstUniversalSoftware, IstFuerKundenFreigegeben and Status. It also collects
    /// the Firmen_LizenzModule links that tie it to Firmen rows.
    /// </summary>
    public class LizenzModule
    {
        /// <summary>
        /// Starts the link collection empty.
        /// </summary>
        public LizenzModule()
        {
            this.Firmen_LizenzModule = new HashSet<Firmen_LizenzModule>();
        }
    
        public long Id { get; set; }
        public long StandardSoftwareId { get; set; }
        public bool IstUniversalSoftware { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string TextKurz { get; set; }
        public decimal Wert { get; set; }
        public bool IstFuerKundenFreigegeben { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Firmen_LizenzModule> Firmen_LizenzModule { get; set; }
        public virtual StandardSoftware StandardSoftware { get; set; }
    }
}
