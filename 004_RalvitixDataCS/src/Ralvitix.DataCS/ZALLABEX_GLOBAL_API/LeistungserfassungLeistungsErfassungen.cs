namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    /// <summary>
    /// Records one dated decimal Wert entered by a FirmenAnwender of a Firmen row, for one
    /// LeistungserfassungLeistungsArten kind and one LeistungserfassungObjekte row.
    /// </summary>
    public class LeistungserfassungLeistungsErfassungen
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long FirmenAnwenderId { get; set; }
        public long LeistungserfassungLeistungsArtenId { get; set; }
        /// <summary>
        /// ObjektId is the id for LeistungserfassungObjekte; its name does not follow the
        /// TypeNameId pattern used by the other ids here.
        /// </summary>
        public long ObjektId { get; set; }
        public System.DateTime Datum { get; set; }
        public decimal Wert { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual FirmenAnwender FirmenAnwender { get; set; }
        public virtual LeistungserfassungLeistungsArten LeistungserfassungLeistungsArten { get; set; }
        public virtual LeistungserfassungObjekte LeistungserfassungObjekte { get; set; }
    }
}
