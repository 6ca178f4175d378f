namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Holds one Konten row of a KontenRahmen, with labels, an integer Wert and optional links to
    /// KontenArten, KontenFilter and KontenEigenschaften. It refers to its own type twice, through
    /// the collection Konten1 and the single Konten2, so Konten rows can link to one another. It
    /// also gathers the KontenPrompts and KontenZuweisungen rows that point at it.
    /// </summary>
    public class Konten
    {
        public Konten()
        {
            // All three collections start empty so children can be added to a new instance.
            Konten1 = new HashSet<Konten>();
            this.KontenPrompts = new HashSet<KontenPrompts>();
            this.KontenZuweisungen = new HashSet<KontenZuweisungen>();
        }
    
        public long Id { get; set; }
        public string Bezeichnung { get; set; }
        public string Kurzbezeichnung { get; set; }
        /// <summary>
        /// UnterkontoId, KontoArtId, KontoFilterId and KontoEigenschaftId are nullable, so each of
        /// those links may be absent; KontenrahmenId is required. The ids use Konto while the
        /// references use Konten, for example KontoArtId beside KontenArten.
        /// </summary>
        public Nullable<long> UnterkontoId { get; set; }
        public long KontenrahmenId { get; set; }
        public Nullable<long> KontoArtId { get; set; }
        public Nullable<long> KontoFilterId { get; set; }
        public Nullable<long> KontoEigenschaftId { get; set; }
        public int Wert { get; set; }
    
        public virtual ICollection<Konten> Konten1 { get; set; }
        public virtual Konten Konten2 { get; set; }
        public virtual KontenArten KontenArten { get; set; }
        public virtual KontenEigenschaften KontenEigenschaften { get; set; }
        public virtual KontenFilter KontenFilter { get; set; }
        public virtual KontenRahmen KontenRahmen { get; set; }
        public virtual ICollection<KontenPrompts> KontenPrompts { get; set; }
        public virtual ICollection<KontenZuweisungen> KontenZuweisungen { get; set; }
    }
}
