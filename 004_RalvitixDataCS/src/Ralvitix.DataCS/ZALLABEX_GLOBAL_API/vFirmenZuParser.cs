/*
 * Flat record whose columns carry company, parser, booking type, parser type, file type and
 * customer data together, so one object holds what processing a company's file needs. Properties
 * marked NotMapped carry per-run state instead: the current queue item, a text encoding, a debug
 * flag, API access settings and queue folder paths. NotMapped members are never filled from stored
 * data and keep their defaults until code sets them. WarteschlangenPfade groups nine folder path
 * strings, each starting empty.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Text;
    
    public class vFirmenZuParser
    {
        /// <summary>
        /// Set by the code handling a file, not loaded from storage; it stays null until then.
        /// </summary>
        [NotMapped]
        public Warteschlange AktuelleDatei { get; set; }

        /// <summary>
        /// Encoding.Default is UTF-8 on .NET Core and later but the system ANSI code page on .NET
        /// Framework, so the default depends on the runtime.
        /// </summary>
        [NotMapped]
        public Encoding Encoding { get; set; } = Encoding.Default;
        
        [NotMapped]
        public bool IsDebug { get; set; }
        
        public long FirmenId { get; set; }
        public string FirmenNummer { get; set; }
        public string FirmenName { get; set; }
        public bool FirmenDatenCheck { get; set; }
        public bool FirmenDatenArchivierung { get; set; }
        public bool FirmenSystemAdmin { get; set; }
        public bool FirmenStatus { get; set; }
        public Nullable<long> Parser_FirmenId { get; set; }
        public Nullable<System.DateTime> Parser_FirmenStartDatum { get; set; }
        public Nullable<System.DateTime> Parser_FirmenBeendetDatum { get; set; }
        public string Parser_FirmenWert { get; set; }
        public long ParserBuchungsartenId { get; set; }
        public string ParserBuchungsartenName { get; set; }
        public string ParserBuchungsartenBeschreibung { get; set; }
        public string ParserBuchungsartenWert { get; set; }
        public long ParserId { get; set; }
        public string ParserName { get; set; }
        public string ParserBeschreibung { get; set; }
        public string ParserContainer { get; set; }
        public Nullable<int> ParserSpaltenAnzahl { get; set; }
        public int ParserZeilenIgnorieren { get; set; }
        public string ParserTrenner { get; set; }
        public Nullable<bool> ParserStatus { get; set; }
        public long ParserArtenId { get; set; }
        public string ParserArtenName { get; set; }
        public long DateiArtenId { get; set; }
        public string DateiArtenName { get; set; }
        public string DateiArtenEndung { get; set; }
        public long FirmenKundenId { get; set; }
        public string FirmenKundenKundenNummer { get; set; }
        public string FirmenKundenKurzbezeichnung { get; set; }
        /// <summary>
        /// ApiUrl, ApiLogin, ApiPasswort and ApiFirmenNummer all start as empty strings, so callers
        /// can read them without a null check even when no API is configured.
        /// </summary>
        [NotMapped]
        public string ApiUrl { get; set; } = string.Empty;
        public long ParserArtId { get; set; }
        [NotMapped]
        public string ApiLogin { get; set; } = string.Empty;
        [NotMapped]
        public string ApiPasswort { get; set; } = string.Empty;
        [NotMapped]
        public string ApiFirmenNummer { get; set; } = string.Empty;
        public bool LetztesTrennerZeichen { get; set; }
        public long Expr1 { get; set; }
        public bool ParserAPI { get; set; }
        public string ParserParameter { get; set; }

        /// <summary>
        /// A public field rather than a property, created per instance so each record owns its own
        /// path set.
        /// </summary>
        [NotMapped]
        public WarteschlangenPfade WarteschlangenPfade = new WarteschlangenPfade();
    }

    public class WarteschlangenPfade
    {
        public string DatenCheck { get; set; } = string.Empty;
        public string Empfang { get; set; } = string.Empty;
        public string Fehlerhaft { get; set; } = string.Empty;
        public string Fertig { get; set; } = string.Empty;
        public string Protokolle { get; set; } = string.Empty;
        public string Verarbeitung { get; set; } = string.Empty;
        public string EingangsBelege { get; set; } = string.Empty;
        public string AusgangsBelege { get; set; } = string.Empty;
        public string Archiv { get; set; } = string.Empty;
    }
}
