namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    /// <summary>
    /// Holds the rates for one Laender row over a span from DatumVon to DatumBis. The voll and
    /// halb1 rates always hold a value, while halb2, halb3 and ZwischenSatz are optional.
    /// </summary>
    public class LaenderSteuersatz
    {
        public long Id { get; set; }
        public long LaenderId { get; set; }
        public System.DateTime DatumVon { get; set; }
        public System.DateTime DatumBis { get; set; }
        public decimal voll { get; set; }
        public decimal halb1 { get; set; }
        public Nullable<decimal> halb2 { get; set; }
        public Nullable<decimal> halb3 { get; set; }
        public Nullable<decimal> ZwischenSatz { get; set; }
    
        public virtual Laender Laender { get; set; }
    }
}
