/*
 * One counter row for a Firmen and FirmenKunden pair under a ZaehlerThemen topic. It holds an
 * optional Datum, int import and Beleg counts, Quelle and Parser strings, and an Abgerechnet flag
 * with an optional date.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class Zaehler
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long FirmenKundenId { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        public int AnzahlImporte { get; set; }
        public long ZaehlerThemenId { get; set; }
        public int AnzahlBelege { get; set; }
        public string Quelle { get; set; }
        /// <summary>
        /// A string, not a link to the Parser class.
        /// </summary>
        public string Parser { get; set; }
        public bool Abgerechnet { get; set; }
        /// <summary>
        /// Nullable, so a row can be flagged without a date, or carry no date while unflagged.
        /// </summary>
        public Nullable<System.DateTime> AbgerechnetDatum { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual ZaehlerThemen ZaehlerThemen { get; set; }
    }
}
