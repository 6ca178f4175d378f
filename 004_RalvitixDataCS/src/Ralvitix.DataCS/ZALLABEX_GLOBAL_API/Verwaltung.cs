/*
 * One Login for a Firmen row with a Passwort, an Admin flag, the Tabs, Menue and Gruppen strings,
 * a required DatumAnlage, optional DatumEnde and LetztesLogin, and a status. It also gathers the
 * KaConnectUser rows that refer to it.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    public partial class Verwaltung
    {
        /// <summary>
        /// Starts the KaConnectUser set empty, so users can be added at once.
        /// </summary>
        public Verwaltung()
        {
            this.KaConnectUser = new HashSet<KaConnectUser>();
        }
    
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Login { get; set; }
        public string Passwort { get; set; }
        public bool Admin { get; set; }
        public string Tabs { get; set; }
        public string Menue { get; set; }
        public string Gruppen { get; set; }
        public System.DateTime DatumAnlage { get; set; }
        /// <summary>
        /// Both dates are nullable, so a login may have no end date and no recorded last login.
        /// </summary>
        public Nullable<System.DateTime> DatumEnde { get; set; }
        public Nullable<System.DateTime> LetztesLogin { get; set; }
        public bool Status { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual ICollection<KaConnectUser> KaConnectUser { get; set; }
    }
}
