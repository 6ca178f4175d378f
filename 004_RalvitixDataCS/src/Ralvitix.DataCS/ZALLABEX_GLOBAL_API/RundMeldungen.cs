/*
 * One Meldung text for a Firmen row, with a required DatumStart and DatumEnde and a status flag.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class RundMeldungen
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Meldung { get; set; }
        public System.DateTime DatumStart { get; set; }
        public System.DateTime DatumEnde { get; set; }
        public bool Status { get; set; }
    
        public virtual Firmen Firmen { get; set; }
    }
}
