/*
 * A flat row placing Firmen number and name, an Objekt, a FirmenAnwender with short, first and
 * last name, and a LeistungsArt beside one ErfassungWert and its required ErfassungDatum. It has
 * no navigation properties.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class vLeistungserfassungLeistungsErfassungen
    {
        public long FirmenId { get; set; }
        public string FirmenNummer { get; set; }
        public string FirmenName { get; set; }
        public long ObjektId { get; set; }
        public string ObjektName { get; set; }
        public string ObjektNummer { get; set; }
        public long FirmenAnwenderId { get; set; }
        public string FirmenAnwenderKurzName { get; set; }
        public string FirmenAnwenderVorname { get; set; }
        public string FirmenAnwenderNachname { get; set; }
        public long LeistungerfassungLeistungsArtenId { get; set; }
        public string LeistungsArtName { get; set; }
        /// <summary>
        /// A decimal, so fractional values such as 1.5 are kept exactly.
        /// </summary>
        public decimal ErfassungWert { get; set; }
        public System.DateTime ErfassungDatum { get; set; }
    }
}
