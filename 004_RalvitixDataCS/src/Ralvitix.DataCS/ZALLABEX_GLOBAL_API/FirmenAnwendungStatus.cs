/*
 * Records one status report of an installed application for a company: serial number, assembly and
 * crypto versions, machine name, operating system, runtime version and two timestamps.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class FirmenAnwendungStatus
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Anwendung { get; set; }
        public string Seriennummer { get; set; }
        public string AssemblyVersion { get; set; }
        public string KryptoVersion { get; set; }
        public string KonfigKryptoVersion { get; set; }
        public string MaschinenName { get; set; }
        public string Betriebssystem { get; set; }
        public string DotNetVersion { get; set; }
        /// <summary>
        /// ZeitstempelStart is nullable and may be absent, while ZeitstempelEintrag always holds a
        /// value and is DateTime.MinValue if never set.
        /// </summary>
        public Nullable<System.DateTime> ZeitstempelStart { get; set; }
        public System.DateTime ZeitstempelEintrag { get; set; }
    
        public virtual Firmen Firmen { get; set; }
    }
}
