/*
 * Entity for a named data-check parameter with description and status flag.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.ComponentModel.DataAnnotations.Schema;
    
    public class DatenCheckParameter
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public bool Status { get; set; }
    
        /// <summary>
        /// NotMapped, so this flag is kept only in memory and is neither read from nor written to
        /// the database.
        /// </summary>
        [NotMapped]
        public bool CheckParameter { get; set; }
    }
}
