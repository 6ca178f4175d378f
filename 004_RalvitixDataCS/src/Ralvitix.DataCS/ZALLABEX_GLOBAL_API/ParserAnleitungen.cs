/*
 * One titled Dateiname attached to a Parser through ParserId, with an optional DatumHochgeladen
 * and a status flag.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class ParserAnleitungen
    {
        public long Id { get; set; }
        public long ParserId { get; set; }
        public string Dateiname { get; set; }
        public string Titel { get; set; }
        public Nullable<System.DateTime> DatumHochgeladen { get; set; }
        public bool Status { get; set; }
    
        public virtual Parser Parser { get; set; }
    }
}
