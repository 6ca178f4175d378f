namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    /// <summary>
    /// Attaches one MonitoringDienste service to one Monitoring row and carries its own five string
    /// slots, Wert to Wert4, which match the names of those on MonitoringDienste.
    /// </summary>
    public class Monitoring_MonitoringDienste
    {
        public long Id { get; set; }
        public long MonitoringId { get; set; }
        public long MonitoringDiensteId { get; set; }
        public string Wert { get; set; }
        public string Wert1 { get; set; }
        public string Wert2 { get; set; }
        public string Wert3 { get; set; }
        public string Wert4 { get; set; }
    
        public virtual Monitoring Monitoring { get; set; }
        public virtual MonitoringDienste MonitoringDienste { get; set; }
    }
}
