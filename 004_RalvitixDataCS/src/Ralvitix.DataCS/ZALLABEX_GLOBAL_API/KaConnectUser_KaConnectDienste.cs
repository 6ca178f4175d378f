/*
 * Records one booking of a KaConnectDienste service by a KaConnectUser. It holds the chosen
 * KaConnectZahlungsarten and KaConnectBuchungszeiten entries, a decimal amount, the booking date,
 * and an optional start and end.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class KaConnectUser_KaConnectDienste
    {
        public long Id { get; set; }
        public long KaConnectUserId { get; set; }
        public long KaConnectDiensteId { get; set; }
        public long KaConnectZahlungsartenId { get; set; }
        public long KaConnectBuchungszeitenId { get; set; }
        public decimal Wert { get; set; }
        public System.DateTime DatumGebucht { get; set; }
        /// <summary>
        /// DatumStart and DatumEnde are nullable, so either may be unset, while DatumGebucht always
        /// holds a value.
        /// </summary>
        public Nullable<System.DateTime> DatumStart { get; set; }
        public Nullable<System.DateTime> DatumEnde { get; set; }
    
        public virtual KaConnectBuchungszeiten KaConnectBuchungszeiten { get; set; }
        public virtual KaConnectDienste KaConnectDienste { get; set; }
        public virtual KaConnectUser KaConnectUser { get; set; }
        public virtual KaConnectZahlungsarten KaConnectZahlungsarten { get; set; }
    }
}
