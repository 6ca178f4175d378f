/*
 * Maps one Fremdkonto string to an AddisonKonto string for one Mandanten record within one
 * Kontenrahmen and Kontoarten, holding both the raw foreign-key ids and virtual navigation
 * properties that can be filled from them.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System.ComponentModel.DataAnnotations.Schema;
    
    public class KontenZuordnung
    {
        [NotMapped]
        public string DisplayString { get; set; }


        public long Id { get; set; }
        public long MandantId { get; set; }
        public string Fremdkonto { get; set; }
        public string AddisonKonto { get; set; }
        public long KontoArtId { get; set; }
        public long KontenRahmenId { get; set; }
    
        public virtual Kontenrahmen Kontenrahmen { get; set; }
        public virtual Kontoarten Kontoarten { get; set; }
        public virtual Mandanten Mandanten { get; set; }
    }
}
