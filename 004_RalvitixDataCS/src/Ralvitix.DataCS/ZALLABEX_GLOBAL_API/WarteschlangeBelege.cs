/*
 * One file of a Warteschlange entry, with stored and original names, a HashWert and a BelegNummer.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class WarteschlangeBelege
    {
        public long Id { get; set; }
        /// <summary>
        /// Nullable, so a file row may have no entry.
        /// </summary>
        public Nullable<long> WarteschlangeId { get; set; }
        public string Dateiname { get; set; }
        public string DateinameOriginal { get; set; }
        public string HashWert { get; set; }
        public string BelegNummer { get; set; }
    
        public virtual Warteschlange Warteschlange { get; set; }
    }
}
