/*
 * Carries the same seven columns as Parser_FirmenKundenKonfiguration, with the same types, but has
 * no navigation properties or collections, so it is linked to no other class.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class Parser_FirmenKundenKonfiguration_BAK_20260506
    {
        public long Id { get; set; }
        public Nullable<long> FirmenId { get; set; }
        public Nullable<long> FirmenKundenId { get; set; }
        public Nullable<long> Parser_FirmenId { get; set; }
        public string Wert { get; set; }
        public Nullable<long> TagDifferenz { get; set; }
        public Nullable<long> Parser_FirmenKundenId { get; set; }
    }
}
