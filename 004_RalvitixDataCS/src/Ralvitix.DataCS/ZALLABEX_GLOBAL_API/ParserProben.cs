/*
 * Records one file kept for a Parser, with its stored and original file names, and ties it by ids
 * to a Firmen row and a FirmenKunden row.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class ParserProben
    {
        public long Id { get; set; }
        public long ParserId { get; set; }
        public long FirmenId { get; set; }
        public long FirmenKundenId { get; set; }
        public string Dateiname { get; set; }
        public string OriginalDateiname { get; set; }
        /// <summary>
        /// Size and upload time are nullable, so either may be left unset on a row.
        /// </summary>
        public Nullable<long> DateiGroesseBytes { get; set; }
        public Nullable<System.DateTime> DatumHochgeladen { get; set; }
        public bool Status { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual Parser Parser { get; set; }
    }
}
