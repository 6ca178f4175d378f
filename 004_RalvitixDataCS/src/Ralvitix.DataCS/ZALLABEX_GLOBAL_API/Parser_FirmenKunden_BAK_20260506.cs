/*
 * Carries the same eight columns as Parser_FirmenKunden, with the same types, but has no
 * navigation properties or collections, so it stands apart from the other classes.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class Parser_FirmenKunden_BAK_20260506
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long FirmenKundenId { get; set; }
        public long ParserId { get; set; }
        public long ParserBuchungsartenId { get; set; }
        public Nullable<System.DateTime> StartDatum { get; set; }
        public Nullable<System.DateTime> BeendetDatum { get; set; }
        public string Wert { get; set; }
    }
}
