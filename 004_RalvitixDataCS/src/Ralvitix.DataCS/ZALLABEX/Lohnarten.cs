/*
 * Entity for a Lohnarten row that can be copied into an in-memory variant carrying a value in the
 * NotMapped Wert property.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;

    public class Lohnarten
    {
        [NotMapped]
        public string Wert { get; set; }
        [NotMapped]
        public string DisplayString { get; set; }

        /// <summary>
        /// Builds a new instance that copies the descriptive fields and shares the same
        /// LohnartenEinheit reference. Id stays 0 and Mandanten_Lohnarten is the fresh empty set
        /// from the constructor, so the copy is not linked to any stored row. For example,
        /// Clone("5") returns a copy whose Wert is "5".
        /// </summary>
        public Lohnarten Clone(string wert)
        {
            // Both null and the empty string throw ArgumentNullException, so a clone always
            // carries a non-empty Wert.
            if (string.IsNullOrEmpty(wert))
            {
                throw new ArgumentNullException("Kein Wert uebergeben");
            }
            else
            {
                return new Lohnarten
                {
                    Beschreibung = this.Beschreibung,
                    DisplayString = this.DisplayString,
                    Konto = this.Konto,
                    LohnartenEinheit = this.LohnartenEinheit,
                    LohnartenEinheitId = this.LohnartenEinheitId,
                    Name = this.Name,
                    Wert = wert
                };
            }
        }

        public Lohnarten()
        {
            this.Mandanten_Lohnarten = new HashSet<Mandanten_Lohnarten>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Konto { get; set; }
        public Nullable<long> LohnartenEinheitId { get; set; }
    
        public virtual LohnartenEinheit LohnartenEinheit { get; set; }
        public virtual ICollection<Mandanten_Lohnarten> Mandanten_Lohnarten { get; set; }
    }
}
