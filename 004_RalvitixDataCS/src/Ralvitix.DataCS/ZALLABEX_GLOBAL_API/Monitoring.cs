namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Describes one monitored entry of a Firmen row, with a name, Ip, description, Betriebssysteme
    /// link, Extern flag, sort position and status. It collects the Monitoring_MonitoringDienste
    /// rows that attach services to it.
    /// </summary>
    public class Monitoring
    {
        public Monitoring()
        {
            this.Monitoring_MonitoringDienste = new HashSet<Monitoring_MonitoringDienste>();
        }
    
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Ip is a plain string, and no format is checked in this type.
        /// </summary>
        public string Ip { get; set; }
        public string Beschreibung { get; set; }
        public long BetriebssystemeId { get; set; }
        public bool Extern { get; set; }
        public int Sortierung { get; set; }
        public bool Status { get; set; }
    
        public virtual Betriebssysteme Betriebssysteme { get; set; }
        public virtual Firmen Firmen { get; set; }
        public virtual ICollection<Monitoring_MonitoringDienste> Monitoring_MonitoringDienste { get; set; }
    }
}
