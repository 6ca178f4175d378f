/*
 * Tracks one incoming file in a processing queue for a company and one of its customers: file
 * names, hash, source path, the chosen parser, and state flags with matching dates for receipt,
 * release, data check, error, processing, pickup, deletion and review. Attached document records
 * hang off WarteschlangeBelege.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    
    public class Warteschlange
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        /// <summary>
        /// Named KundenId, yet it is the key paired with the FirmenKunden reference below.
        /// </summary>
        public long KundenId { get; set; }
        public string DateiNameOriginal { get; set; }
        public string DateiName { get; set; }
        public string HashWert { get; set; }
        public string QuellPfad { get; set; }
        /// <summary>
        /// Nullable, so an entry can exist without a parser; the Parser reference then stays null.
        /// </summary>
        public Nullable<long> ParserId { get; set; }
        public bool Eingang { get; set; }
        public System.DateTime EingangDatum { get; set; }
        public bool Freigabe { get; set; }
        public bool Datencheck { get; set; }
        /// <summary>
        /// Each state flag has its own nullable date (Datencheck, Fehlerhaft, Verarbeitet,
        /// Abgeholt, Pruefung); the class does not keep flag and date in step, so both must be set
        /// together. Geloescht is a date alone, with no flag.
        /// </summary>
        public Nullable<System.DateTime> DatencheckDatum { get; set; }
        public bool Fehlerhaft { get; set; }
        public Nullable<System.DateTime> FehlerhaftDatum { get; set; }
        public bool Verarbeitet { get; set; }
        public string DateiNameNachVerarbeitung { get; set; }
        public Nullable<System.DateTime> verarbeitetDatum { get; set; }
        public Nullable<System.DateTime> Geloescht { get; set; }
        public bool Abgeholt { get; set; }
        public Nullable<System.DateTime> AbgeholtDatum { get; set; }
        public string FehlerText { get; set; }
        public bool IstTest { get; set; }
        public bool TestAbholbar { get; set; }
        public bool PruefungErforderlich { get; set; }
        /// <summary>
        /// Three states: null for no result, true or false for a result; check HasValue before
        /// reading Value.
        /// </summary>
        public Nullable<bool> PruefungBestanden { get; set; }
        public string PruefungDetails { get; set; }
        public Nullable<System.DateTime> PruefungDatum { get; set; }
    
        /// <summary>
        /// Excluded from the table mapping and initialized to an empty string, so after loading it
        /// is empty rather than null until code fills it.
        /// </summary>
        [NotMapped]
        public string DateiPfad { get; set; } = string.Empty;
    
        public virtual Firmen Firmen { get; set; }
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual Parser Parser { get; set; }
        public virtual ICollection<WarteschlangeBelege> WarteschlangeBelege { get; set; }
        public Warteschlange()
        {
            this.WarteschlangeBelege = new HashSet<WarteschlangeBelege>();
        }
    }
}
