/*
 * Lays out plain columns prefixed KaConnectUser, KaConnectDienste, KaConnectBuchungszeiten,
 * KaConnectZahlungsarten, Zuweisung and DateiArten. One object thus carries a user together with
 * one of each of the others. It has no navigation properties, so nothing is loaded beyond these
 * columns.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class vKaConnectDienstZuUser
    {
        public long KaConnectUserId { get; set; }
        public string KaConnectUserMail { get; set; }
        public string KaConnectUserPasswort { get; set; }
        public long KaConnectDiensteId { get; set; }
        public string KaConnectDiensteName { get; set; }
        public string KaConnectDiensteBeschreibung { get; set; }
        public string KaConnectDiensteIcon { get; set; }
        public bool KaConnectDiensteStatus { get; set; }
        public long KaConnectBuchungszeitenId { get; set; }
        public string KaConnectBuchungszeitenName { get; set; }
        public string KaConnectBuchungszeitenBeschreibung { get; set; }
        /// <summary>
        /// The Buchungszeiten value and ZuweisungWert are decimals, so amounts such as 9.99 are
        /// kept exactly.
        /// </summary>
        public decimal KaConnectBuchungszeitenWert { get; set; }
        /// <summary>
        /// Both NurFuerFirmen columns are plain bools, so every row carries a definite flag for the
        /// booking time and the payment type.
        /// </summary>
        public bool KaConnectBuchungszeitenNurFuerFirmen { get; set; }
        public bool KaConnectBuchungszeitenStatus { get; set; }
        public long KaConnectZahlungsartenId { get; set; }
        public string KaConnectZahlungsartenName { get; set; }
        public string KaConnectZahlungsartenBeschreibung { get; set; }
        public string KaConnectZahlungsartenIcon { get; set; }
        public bool KaConnectZahlungsartenNurFuerFirmen { get; set; }
        public long ZuweisungId { get; set; }
        public decimal ZuweisungWert { get; set; }
        /// <summary>
        /// The booking date is required, but the assignment start and end are nullable, so an
        /// assignment may lack either one.
        /// </summary>
        public System.DateTime ZuweisungDatumGebucht { get; set; }
        public Nullable<System.DateTime> ZuweisungDatumStart { get; set; }
        public Nullable<System.DateTime> ZuweisungDatumEnde { get; set; }
        public long DateiArtenId { get; set; }
        public string DateiArtenName { get; set; }
        public string DateiArtenEndung { get; set; }
    }
}
