/*
 * A join row that links an Einarbeitung_Video to an Einarbeitung_Modulplan. Both ids are nullable,
 * so a row can point to one side only or to neither.
 */
using System;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    
    public partial class Einarbeitung_Conct_Video_Modulplan
    {
        public long ID { get; set; }
        public Nullable<long> VideoID { get; set; }
        public Nullable<long> ModulplanID { get; set; }
    
        public virtual Einarbeitung_Modulplan Einarbeitung_Modulplan { get; set; }
        public virtual Einarbeitung_Video Einarbeitung_Video { get; set; }
    }
}
