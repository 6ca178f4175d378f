/*
 * Records one watch run by an Anwender on a Pfad, with the file count at the start and the start
 * and end timestamps. The CloudAccounts link is optional, because CloudAccountsId is nullable.
 */
using System;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    
    public partial class CloudUeberwachung
    {
        public long Id { get; set; }
        public long AnwenderId { get; set; }
        public string Pfad { get; set; }
        public int AnzahlDateienBeimStart { get; set; }
        public System.DateTime DatumStart { get; set; }
        public System.DateTime DatumEnde { get; set; }
        public Nullable<long> CloudAccountsId { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual CloudAccounts CloudAccounts { get; set; }
    }
}
