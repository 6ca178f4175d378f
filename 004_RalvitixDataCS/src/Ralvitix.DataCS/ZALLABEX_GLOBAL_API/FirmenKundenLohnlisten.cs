/*
 * Names a wage list of a customer, with a remark, and holds its links to wage types.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public class FirmenKundenLohnlisten
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        public string Name { get; set; }
        public string Bemerkung { get; set; }
    
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual ICollection<FirmenKundenLohnlisten_Lohnarten> FirmenKundenLohnlisten_Lohnarten { get; set; }
    
        /// <summary>
        /// Starts the link collection empty so wage types can be attached to a new list at once.
        /// </summary>
        public FirmenKundenLohnlisten()
        {
            this.FirmenKundenLohnlisten_Lohnarten = new HashSet<FirmenKundenLohnlisten_Lohnarten>();
        }
    }
}
