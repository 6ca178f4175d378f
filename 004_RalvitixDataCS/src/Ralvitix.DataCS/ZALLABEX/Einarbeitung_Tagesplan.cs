/*
 * Schedules one Modulplan entry for an Anwender. Ausspieldatum holds the planned date, and
 * Ausgespielt stays null until a delivery time is stored.
 */
using System;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    
    public partial class Einarbeitung_Tagesplan
    {
        public long ID { get; set; }
        public Nullable<long> MitarbeiterID { get; set; }
        public Nullable<System.DateTime> Ausspieldatum { get; set; }
        public Nullable<long> ModulplanID { get; set; }
        public Nullable<System.DateTime> Ausgespielt { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual Einarbeitung_Modulplan Einarbeitung_Modulplan { get; set; }
    }
}
