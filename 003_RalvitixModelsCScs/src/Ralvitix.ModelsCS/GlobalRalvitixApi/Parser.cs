/*
 * Holds the data shapes around parsers (converters): the parser definition, an update variant with
 * a class name, the API return row, parser kinds, booking kinds, regex features, the assignment of
 * a parser to a company or company customer, and a converter documentation that bundles
 * parameters, fields and examples. Several shapes carry a ParserId next to a parser's own Id. None
 * of them has behaviour, and their string fields start empty.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class Parser
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public decimal Wert { get; set; }
        public string Trenner { get; set; } = string.Empty;
        /// <summary>
        /// Nullable, so a parser can have no file kind or parser kind at all, and null stays
        /// distinct from 0.
        /// </summary>
        public long? DateiArtId { get; set; }
        public long? ParserArtenId { get; set; }
        public bool IstApi { get; set; }
        public bool Status { get; set; }
    }

    /// <summary>
    /// Inherits every Parser property and adds only KlassenName, so an update payload is a full
    /// parser plus that one field.
    /// </summary>
    public class ParserForUpdate : Parser
    {
        public string KlassenName { get; set; } = string.Empty;
    }

    public class ParserApiReturn
    {
        public long Id { get; set; }
        public string ParserName { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string ParserContainer { get; set; } = string.Empty;
        public string Parameter { get; set; } = string.Empty;
        public string WParser { get; set; } = string.Empty;
        public string WDfbName { get; set; } = string.Empty;
        public int ZuweisungenZuFirma { get; set; }
    }

    public class ParserArt
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class ParserBuchungsarten
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public string Wert { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class ParserMerkmale
    {
        public long Id { get; set; }
        public long ParserId { get; set; }
        public string Merkmal { get; set; } = string.Empty;
        /// <summary>
        /// Kept as a plain string, and nothing here compiles or checks the pattern.
        /// </summary>
        public string Regex { get; set; } = string.Empty;
    }

    /// <summary>Zuweisung eines Parsers (Konverters) an eine Firma bzw. einen Firmenkunden.</summary>
    public class ParserZuFirma
    {
        public long Id { get; set; }
        public long ID_Parser_Zu_Firma { get; set; }
        public long ParserId { get; set; }
        public long FirmenId { get; set; }
        public long FirmenKundenId { get; set; }
        public long ParserFirmenKundenId { get; set; }
        public string KurzBezeichnung { get; set; } = string.Empty;
        public string FirmenKundenNummer { get; set; } = string.Empty;
        public string TagDifferenz { get; set; } = string.Empty;
        public string Wert { get; set; } = string.Empty;
        public DateTime StartDatum { get; set; }
        /// <summary>
        /// Nullable, so an assignment can have no end date. StartDatum is not nullable and stays
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime? BeendetDatum { get; set; }
        public string Api_Konfiguration { get; set; } = string.Empty;
        /// <summary>
        /// Raw JSON text; this class does not parse it.
        /// </summary>
        public string ParserApiAccountsJson { get; set; } = string.Empty;
    }

    public class KonverterDokumentation
    {
        public long ParserId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        /// <summary>
        /// Uses the fully qualified List because the file imports only System. Both lists start
        /// empty and Beispiele starts as a new instance, so callers can add to them without null
        /// checks.
        /// </summary>
        public System.Collections.Generic.List<KonverterDokuParameter> Parser { get; set; } = new System.Collections.Generic.List<KonverterDokuParameter>();
        public System.Collections.Generic.List<ImportFormatFelder> Felder { get; set; } = new System.Collections.Generic.List<ImportFormatFelder>();
        public KonverterDokuBeispiele Beispiele { get; set; } = new KonverterDokuBeispiele();
    }
}
