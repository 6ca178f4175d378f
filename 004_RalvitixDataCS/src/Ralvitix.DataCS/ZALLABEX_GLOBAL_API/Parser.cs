/*
 * Describes one parser record: its Name and Beschreibung, a container string, an optional column
 * count, rows to skip, a separator and several flags. It is tied by ids to a DateiArten row and a
 * ParserArt row. It also carries collections of the Parser_Firmen, Parser_FirmenKunden,
 * ParserAnleitungen, ParserMerkmal, ParserProben and Warteschlange rows that refer to it.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    public partial class Parser
    {
        /// <summary>
        /// Starts each of the six child collections as an empty HashSet, so rows can be added to a
        /// new Parser without first checking for null.
        /// </summary>
        public Parser()
        {
            this.Parser_Firmen = new HashSet<Parser_Firmen>();
            this.Parser_FirmenKunden = new HashSet<Parser_FirmenKunden>();
            this.ParserAnleitungen = new HashSet<ParserAnleitungen>();
            this.ParserMerkmal = new HashSet<ParserMerkmal>();
            this.ParserProben = new HashSet<ParserProben>();
            this.Warteschlange = new HashSet<Warteschlange>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string ParserContainer { get; set; }
        /// <summary>
        /// Nullable, so a parser may leave the column count unset; ZeilenIgnorieren is a plain int
        /// and defaults to 0 instead.
        /// </summary>
        public Nullable<int> SpaltenAnzahl { get; set; }
        public int ZeilenIgnorieren { get; set; }
        public string Trenner { get; set; }
        /// <summary>
        /// Foreign key that pairs with the DateiArten navigation property below; ParserArtId pairs
        /// with ParserArt in the same way.
        /// </summary>
        public long DateiArtenId { get; set; }
        public long ParserArtId { get; set; }
        public string NotizenIntern { get; set; }
        public string NotizenOeffentlich { get; set; }
        public bool StatusDokumentation { get; set; }
        public bool LetztesTrennerZeichen { get; set; }
        public string Parameter { get; set; }
        public bool IstApi { get; set; }
        public bool IstTechnisch { get; set; }
        public bool Status { get; set; }
    
        public virtual DateiArten DateiArten { get; set; }
        public virtual ICollection<Parser_Firmen> Parser_Firmen { get; set; }
        public virtual ICollection<Parser_FirmenKunden> Parser_FirmenKunden { get; set; }
        public virtual ParserArt ParserArt { get; set; }
        public virtual ICollection<ParserAnleitungen> ParserAnleitungen { get; set; }
        public virtual ICollection<ParserMerkmal> ParserMerkmal { get; set; }
        public virtual ICollection<ParserProben> ParserProben { get; set; }
        public virtual ICollection<Warteschlange> Warteschlange { get; set; }
    }
}
