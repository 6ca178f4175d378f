namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Holds one Laender row with a name, the IsoCode2, IsoCode2Steuerlich and IsoCodeWaehrung
    /// codes, a FilialCode, a currency, EU flags, an optional ParentId and a nullable status. It is
    /// the shared parent for many other entities, collecting the Firmen, FirmenAdressen,
    /// FirmenKunden, FirmenKunden_Laender, Hilfe, KaConnectUser, LaenderSteuersatz and
    /// MailTemplates rows that refer to it.
    /// </summary>
    public class Laender
    {
        /// <summary>
        /// Starts all eight collections empty, so a new instance can take children at once.
        /// </summary>
        public Laender()
        {
            this.Firmen = new HashSet<Firmen>();
            this.FirmenAdressen = new HashSet<FirmenAdressen>();
            this.FirmenKunden = new HashSet<FirmenKunden>();
            this.FirmenKunden_Laender = new HashSet<FirmenKunden_Laender>();
            this.Hilfe = new HashSet<Hilfe>();
            this.KaConnectUser = new HashSet<KaConnectUser>();
            this.LaenderSteuersatz = new HashSet<LaenderSteuersatz>();
            this.MailTemplates = new HashSet<MailTemplates>();
        }
    
        public long Id { get; set; }
        public string LaenderName { get; set; }
        public string IsoCode2 { get; set; }
        public string IsoCode2Steuerlich { get; set; }
        public string FilialCode { get; set; }
        public string Waehrung { get; set; }
        public string IsoCodeWaehrung { get; set; }
        /// <summary>
        /// EuLand, EuSteuerland and Status are nullable bools, so code that reads them must handle
        /// three cases: true, false and null.
        /// </summary>
        public Nullable<bool> EuLand { get; set; }
        public Nullable<bool> EuSteuerland { get; set; }
        /// <summary>
        /// ParentId is a plain nullable id with no navigation property in this type.
        /// </summary>
        public Nullable<long> ParentId { get; set; }
        public Nullable<bool> Status { get; set; }
    
        public virtual ICollection<Firmen> Firmen { get; set; }
        public virtual ICollection<FirmenAdressen> FirmenAdressen { get; set; }
        public virtual ICollection<FirmenKunden> FirmenKunden { get; set; }
        public virtual ICollection<FirmenKunden_Laender> FirmenKunden_Laender { get; set; }
        public virtual ICollection<Hilfe> Hilfe { get; set; }
        public virtual ICollection<KaConnectUser> KaConnectUser { get; set; }
        public virtual ICollection<LaenderSteuersatz> LaenderSteuersatz { get; set; }
        public virtual ICollection<MailTemplates> MailTemplates { get; set; }
    }
}
