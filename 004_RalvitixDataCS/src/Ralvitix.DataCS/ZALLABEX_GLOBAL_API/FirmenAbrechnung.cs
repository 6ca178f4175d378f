/*
 * Holds one set of booking codes for a company: tax key, two cost centres, and Soll and Haben
 * account strings, linked to Firmen.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public class FirmenAbrechnung
    {
        public long Id { get; set; }
        /// <summary>
        /// Named FirmaId rather than the FirmenId used by the sibling classes; it holds the Id of
        /// the Firmen reference below.
        /// </summary>
        public long FirmaId { get; set; }
        public string Steuerschluessel { get; set; }
        public string Kostenstelle1 { get; set; }
        public string Kostenstelle2 { get; set; }
        public string Soll { get; set; }
        public string HabenBuchung { get; set; }
        public string HabenLohn { get; set; }
        public string HabenSonstiges { get; set; }
        public string Fallart13b { get; set; }
    
        public virtual Firmen Firmen { get; set; }
    }
}
