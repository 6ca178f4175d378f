/*
 * A flat row whose columns match Parser_Firmen, Parser_FirmenKundenKonfiguration and
 * Parser_FirmenKundenKonfigurationWerte. ParserId and the dates match Parser_Firmen; KonfigId and
 * the nullable ids match the configuration; WertId, Name, Wert and TagDifferenz match the values.
 * It has no navigation properties.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class vApiZuFirmenKundenKonfiguration
    {
        public long Id { get; set; }
        public long ParserId { get; set; }
        /// <summary>
        /// Required here, as in Parser_Firmen, while BeendetDatum stays nullable.
        /// </summary>
        public System.DateTime StartDatum { get; set; }
        public Nullable<System.DateTime> BeendetDatum { get; set; }
        public Nullable<long> FirmenKundenId { get; set; }
        public long KonfigId { get; set; }
        public Nullable<long> FirmenId { get; set; }
        public Nullable<long> Parser_FirmenId { get; set; }
        public long WertId { get; set; }
        public Nullable<long> ParserFirmenKonfigurationId { get; set; }
        public string Name { get; set; }
        public string Wert { get; set; }
        public Nullable<long> TagDifferenz { get; set; }
    }
}
