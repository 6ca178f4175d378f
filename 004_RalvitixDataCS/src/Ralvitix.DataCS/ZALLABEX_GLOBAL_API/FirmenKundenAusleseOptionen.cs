/*
 * Stores which data kinds are read out for one customer (debtors and creditors, staff, ledger
 * accounts, account balances), with a creation date.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class FirmenKundenAusleseOptionen
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        public bool DebitorenKreditoren { get; set; }
        public bool Personal { get; set; }
        public bool SachkontenStamm { get; set; }
        public bool KontenSuSa { get; set; }
        public System.DateTime AnlageDatum { get; set; }
    
        public virtual FirmenKunden FirmenKunden { get; set; }
    }
}
