/*
 * Entity for a Kontenrahmen row that other entities point back to. Mandanten, KontenZuordnung,
 * Konten_Standard and the other collections each hold rows whose own reference leads to this
 * record.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    
    public class Kontenrahmen
    {
        /// <summary>
        /// NotMapped excludes this from the table, so it is null after loading until code sets it.
        /// </summary>
        [NotMapped]
        public string DisplayString { get; set; }

        /// <summary>
        /// Every collection starts as an empty HashSet rather than null, so a new Kontenrahmen can
        /// be enumerated or have related rows added without a null check.
        /// </summary>
        public Kontenrahmen()
        {
            this.Firmenkundeneigene_Kontozuordnung = new HashSet<Firmenkundeneigene_Kontozuordnung>();
            this.Konten_Standard = new HashSet<Konten_Standard>();
            this.KontenrahmenKonten = new HashSet<KontenrahmenKonten>();
            this.Kontenrahmenuebersetzer = new HashSet<Kontenrahmenuebersetzer>();
            // Kontenrahmenuebersetzer1 holds the same element type as Kontenrahmenuebersetzer but
            // stands for a separate relationship, so the two sets are not interchangeable when
            // linking rows.
            this.Kontenrahmenuebersetzer1 = new HashSet<Kontenrahmenuebersetzer>();
            this.KontenZuordnung = new HashSet<KontenZuordnung>();
            this.Mandanten = new HashSet<Mandanten>();
            this.SuSaPruefregeln = new HashSet<SuSaPruefregeln>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public long AddisonId { get; set; }
    
        public virtual ICollection<Firmenkundeneigene_Kontozuordnung> Firmenkundeneigene_Kontozuordnung { get; set; }
        public virtual ICollection<Konten_Standard> Konten_Standard { get; set; }
        public virtual ICollection<KontenrahmenKonten> KontenrahmenKonten { get; set; }
        public virtual ICollection<Kontenrahmenuebersetzer> Kontenrahmenuebersetzer { get; set; }
        public virtual ICollection<Kontenrahmenuebersetzer> Kontenrahmenuebersetzer1 { get; set; }
        public virtual ICollection<KontenZuordnung> KontenZuordnung { get; set; }
        public virtual ICollection<Mandanten> Mandanten { get; set; }
        public virtual ICollection<SuSaPruefregeln> SuSaPruefregeln { get; set; }
    }
}
