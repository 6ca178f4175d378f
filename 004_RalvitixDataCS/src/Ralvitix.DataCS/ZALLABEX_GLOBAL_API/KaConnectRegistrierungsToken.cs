/*
 * Holds one registration token issued for a Firmen and FirmenKunden pair, with creation and expiry
 * dates, a flag marking it as used, and a status.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class KaConnectRegistrierungsToken
    {
        public long Id { get; set; }
        public string Token { get; set; }
        public long FirmenId { get; set; }
        public long FirmenKundenId { get; set; }
        public System.DateTime DatumErstellt { get; set; }
        /// <summary>
        /// DatumGueltigBis and IstVerwendet are plain values; no member of this type compares them
        /// or changes them.
        /// </summary>
        public System.DateTime DatumGueltigBis { get; set; }
        public bool IstVerwendet { get; set; }
        public bool Status { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual FirmenKunden FirmenKunden { get; set; }
    }
}
