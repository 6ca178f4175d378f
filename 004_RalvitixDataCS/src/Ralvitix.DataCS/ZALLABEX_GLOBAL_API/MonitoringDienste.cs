namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Describes one monitoring service with optional MinWert and MaxWert bounds and five string
    /// slots, Wert to Wert4. It collects the Monitoring_MonitoringDienste links that attach it to
    /// Monitoring rows.
    /// </summary>
    public class MonitoringDienste
    {
        public MonitoringDienste()
        {
            this.Monitoring_MonitoringDienste = new HashSet<Monitoring_MonitoringDienste>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public bool Status { get; set; }
        /// <summary>
        /// MinWert and MaxWert are nullable, so either bound may be missing; nothing in this type
        /// checks MinWert against MaxWert.
        /// </summary>
        public Nullable<int> MinWert { get; set; }
        public Nullable<int> MaxWert { get; set; }
        public string Wert { get; set; }
        public string Wert1 { get; set; }
        public string Wert2 { get; set; }
        public string Wert3 { get; set; }
        public string Wert4 { get; set; }

        public virtual ICollection<Monitoring_MonitoringDienste> Monitoring_MonitoringDienste { get; set; }
    }
}
