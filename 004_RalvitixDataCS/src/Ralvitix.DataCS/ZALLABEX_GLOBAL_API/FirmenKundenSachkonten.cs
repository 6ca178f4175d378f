/*
 * Maps one ledger account of a customer, by number and names, to a ZielKonto string, with the time
 * of its last update.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class FirmenKundenSachkonten
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        public string KontoNummer { get; set; }
        public string Bezeichnung { get; set; }
        public string Kurzbezeichnung { get; set; }
        public string ZielKonto { get; set; }
        public System.DateTime LetzteAktualisierung { get; set; }
    
        /// <summary>
        /// FirmenKunden has no matching collection, so this link is followed only from the account
        /// to the customer.
        /// </summary>
        public virtual FirmenKunden FirmenKunden { get; set; }
    }
}
