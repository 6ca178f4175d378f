/*
 * Entity classes that link a Firmen record to a Konten record and to a KontenRahmen record,
 * storing each foreign key id next to a virtual navigation property.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class Firmen_Konten
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long KontenId { get; set; }
        public int Wert { get; set; }
        public int WertUnterkonto { get; set; }
    
        /// <summary>
        /// Virtual so Entity Framework can lazy-load these via proxies; by naming convention
        /// FirmenId and KontenId are their keys.
        /// </summary>
        public virtual Firmen Firmen { get; set; }
        public virtual Konten Konten { get; set; }
    }

    public class Firmen_Kontenrahmen
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long KontenrahmenId { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual KontenRahmen KontenRahmen { get; set; }
    }
}
