/*
 * Stores one Rechnungsnummer for a Firmen row with the RechnungJson text, an optional
 * AbrechnungsMonat, net and gross decimal amounts, and a required creation time.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class RechnungArchiv
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Rechnungsnummer { get; set; }
        public string RechnungJson { get; set; }
        public Nullable<System.DateTime> AbrechnungsMonat { get; set; }
        /// <summary>
        /// Nettobetrag and Bruttobetrag are separate values; nothing in this class derives one from
        /// the other.
        /// </summary>
        public decimal Nettobetrag { get; set; }
        public decimal Bruttobetrag { get; set; }
        public System.DateTime ErstelltAm { get; set; }
    
        public virtual Firmen Firmen { get; set; }
    }
}
