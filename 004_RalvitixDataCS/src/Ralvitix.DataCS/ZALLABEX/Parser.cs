/*
 * Entity for a Parser row holding settings such as SpaltenAnzahl, ZeilenIgnorieren and Trenner. It
 * references DateiArten, ParserArten and ParserGruppen, and other Parser rows through Parser1 and
 * Parser2. Two NotMapped members hold runtime state for a CSV file.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.IO;
    
    public class Parser
    {        
        /// <summary>
        /// All five collections start empty. The single references DateiArten, Parser2, ParserArten
        /// and ParserGruppen stay null until set or loaded.
        /// </summary>
        public Parser()
        {
            this.GlobalLoggingParserCheck = new HashSet<GlobalLoggingParserCheck>();
            this.ImportHistory = new HashSet<ImportHistory>();
            this.Parser_MandantenCloudAccount = new HashSet<Parser_MandantenCloudAccount>();
            this.Parser1 = new HashSet<Parser>();
            this.ParserMerkmale = new HashSet<ParserMerkmale>();
        }

        //Unmapped
        [NotMapped]
        public string DisplayString { get; set; }
        /// <summary>
        /// These two members are excluded from mapping. A loaded Parser therefore starts with no
        /// file and the running flag false, and they only mean something within the process that
        /// sets them.
        /// </summary>
        [NotMapped]
        public FileInfo CleanCsvOpener_CsvDatei { get; set; }
        [NotMapped]
        public bool CleanCsvOpener_isRunning { get; set; }



        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string FormularDisplayString { get; set; }
        public decimal Wert { get; set; }
        public string ParserContainer { get; set; }
        /// <summary>
        /// SpaltenAnzahl is nullable. ZeilenIgnorieren, unlike it, is a plain int that defaults to
        /// 0 when unset.
        /// </summary>
        public Nullable<int> SpaltenAnzahl { get; set; }
        public int ZeilenIgnorieren { get; set; }
        public string Trenner { get; set; }
        public Nullable<long> DateiArtId { get; set; }
        public bool istHardware { get; set; }
        public bool istBackupSystem { get; set; }
        public Nullable<long> ErweiterungenParserId { get; set; }
        public Nullable<long> ParserArtenId { get; set; }
        public bool istApi { get; set; }
        public Nullable<long> ParserGruppenId { get; set; }
        public bool Status { get; set; }
    
        public virtual DateiArten DateiArten { get; set; }
        public virtual ICollection<GlobalLoggingParserCheck> GlobalLoggingParserCheck { get; set; }
        public virtual ICollection<ImportHistory> ImportHistory { get; set; }
        public virtual ICollection<Parser_MandantenCloudAccount> Parser_MandantenCloudAccount { get; set; }
        /// <summary>
        /// Parser1 and Parser2 are both of type Parser, so the relationship is self-referencing.
        /// Each row has at most one Parser2 and a collection Parser1 of related rows.
        /// </summary>
        public virtual ICollection<Parser> Parser1 { get; set; }
        public virtual Parser Parser2 { get; set; }
        public virtual ParserArten ParserArten { get; set; }
        public virtual ParserGruppen ParserGruppen { get; set; }
        public virtual ICollection<ParserMerkmale> ParserMerkmale { get; set; }
    }
}
