/*
 * A named Text for a Firmen row, optionally tied to one FirmenAnwender.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class Textbausteine
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        /// <summary>
        /// A null value leaves the entry tied only to its Firmen row.
        /// </summary>
        public Nullable<long> FirmenAnwenderId { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual FirmenAnwender FirmenAnwender { get; set; }
    }
}
