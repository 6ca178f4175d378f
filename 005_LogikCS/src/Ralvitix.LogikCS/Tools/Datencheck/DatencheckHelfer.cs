/*
 * Decides which file parsers can process a given file by running a configurable list of checks
 * against it. PruefeDateiFuerFirma (first passing parser assigned to a firm and customer) and
 * PruefeDatei (every passing active non-API parser) load the active DatenCheckParameter rows and
 * the ParserMerkmal rows once, then call PruefeDateiFuerKonverter for each candidate parser. A
 * parser qualifies only when every check result is true. PruefeDateiFuerKonverter reads the header
 * line and whether a data line follows it, either from the file or from the first EXTF CSV found
 * in a ZIP archive. It then dispatches each check by its Id to a private predicate, several of
 * which share NormalizeBom for header comparison.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools.ERechnung;

namespace Ralvitix.LogikCS.Tools.Datencheck
{
    public static class DatencheckHelfer
    {
        /// <summary>
        /// A ParserMerkmal starting with this prefix carries a regex for the original file name
        /// after the prefix; such rows are left out of the header check and are used by
        /// PruefeDateiname.
        /// </summary>
        public const string DATEINAMEN_MUSTER_PREFIX = "[dateiname]=";
        /// <summary>
        /// A ParserMerkmal starting with this prefix names an accepted EXTF format, compared
        /// case-insensitively with the fourth semicolon field of the ZIP's EXTF header; these rows
        /// are also left out of the header StartsWith check.
        /// </summary>
        public const string EXTF_FORMAT_MUSTER_PREFIX = "[extf-format]=";
        /// <summary>
        /// Format accepted by PruefeZipExtfFormat when the parser has no [extf-format]= rows.
        /// </summary>
        public const string EXTF_FORMAT_DEFAULT = "Buchungsstapel";
        /// <summary>
        /// The outer archive is depth 0, so archives at depths 0, 1 and 2 are searched; a ZIP found
        /// at depth 3 makes InnerSucheExtfCsv return false for that branch.
        /// </summary>
        private const int ZIP_TIEFE_MAX = 2;

        /// <summary>
        /// Returns the first parser assigned to this firm and customer that passes every check,
        /// together with its check results, or KannVerarbeiten = false when no parser qualifies.
        /// </summary>
        public static KonverterPruefErgebnis PruefeDateiFuerFirma(
            FileInfo dateiInfo,
            string dateiNameOriginal,
            long firmenId,
            long kundenId,
            ZALLABEX_GLOBAL_API_Entities entities,
            Encoding encoding)
        {
            // A parser can appear in several rows, one per customer assignment, which is why the
            // ids are de-duplicated before the loop.
            List<vFirmenZuParser> parser = (from x in entities.vFirmenZuParser.AsNoTracking()
                                            where x.FirmenId == firmenId && x.ParserStatus == true && x.ParserAPI == false
                                            select x).ToList();
            // With no active non-API assignment, the method returns before any further query or
            // file access.
            if (parser.Count == 0)
            {
                return new KonverterPruefErgebnis { KannVerarbeiten = false };
            }

            List<long> parserIds = parser.Select(p => p.ParserId).Distinct().ToList();
            // Loaded once and shared by every parser; PruefeDateiFuerKonverter copies each row
            // into a new result object, so these entities are not modified.
            List<DatenCheckParameter> datenCheckParameter = (from x in entities.DatenCheckParameter.AsNoTracking()
                                                             where x.Status == true
                                                             select x).ToList();
            // One query for all candidate parsers, grouped by ParserId; a parser without any
            // Merkmal row gets no key and is skipped further down.
            Dictionary<long, List<ParserMerkmal>> parserMerkmaleNachParserId = (from x in entities.ParserMerkmal.AsNoTracking()
                                                                                where parserIds.Contains(x.ParserId)
                                                                                select x).ToList()
                                                                                .GroupBy(x => x.ParserId)
                                                                                .ToDictionary(g => g.Key, g => g.ToList());

            // The first parser whose checks all pass is returned, so the order of the ids (first
            // appearance in the query result) decides the winner when several would match.
            foreach (long parserId in parserIds)
            {
                List<vFirmenZuParser> parserZuordnung = (from p in parser where p.ParserId == parserId select p).ToList();
                // Only the first assignment row of the parser is consulted for the end date; from
                // that date onward the parser is skipped for every customer. An end date equal to
                // today already excludes it.
                if (parserZuordnung.First().Parser_FirmenBeendetDatum.HasValue
                    && DateTime.Today >= parserZuordnung.First().Parser_FirmenBeendetDatum.Value)
                {
                    // Parser ist fuer diese Firmen-/Kunden-Zuordnung beendet, nicht verarbeitbar
                    continue;
                }

                // Requires an assignment row for exactly this customer; rows of the same parser
                // for other customers do not count.
                vFirmenZuParser firmenZuParser = parserZuordnung.FirstOrDefault(c => c.FirmenKundenId == kundenId);
                if (firmenZuParser == null)
                {
                    continue;
                }
                // An empty file fails every parser, so the loop ends with KannVerarbeiten = false.
                if (dateiInfo.Length == 0)
                {
                    continue;
                }
                if (!parserMerkmaleNachParserId.TryGetValue(firmenZuParser.ParserId, out List<ParserMerkmal> parserMerkmale))
                {
                    continue;
                }

                List<DatenCheckParameter> erg = PruefeDateiFuerKonverter(
                    dateiInfo,
                    firmenZuParser,
                    parserMerkmale,
                    datenCheckParameter,
                    dateiNameOriginal,
                    entities,
                    encoding);
                // All returns true on an empty list, so with no active check parameters the first
                // eligible parser is accepted.
                if (erg.All(x => x.CheckParameter))
                {
                    return new KonverterPruefErgebnis
                    {
                        KannVerarbeiten = true,
                        Parser = firmenZuParser,
                        CheckErgebnisse = erg
                    };
                }
            }

            return new KonverterPruefErgebnis { KannVerarbeiten = false };
        }

        /// <summary>
        /// Firm-independent variant: tests every active non-API parser and returns all that pass
        /// every check.
        /// </summary>
        public static List<Parser> PruefeDatei(
            FileInfo dateiInfo,
            string dateiNameOriginal,
            ZALLABEX_GLOBAL_API_Entities entities,
            Encoding encoding)
        {
            // An empty file yields an empty list before any database query.
            if (dateiInfo.Length == 0)
            {
                return new List<Parser>();
            }

            List<Parser> ausgabe = new List<Parser>();
            List<Parser> parser = (from x in entities.Parser.AsNoTracking()
                                   where x.Status == true && x.IstApi == false
                                   select x).ToList();
            List<DatenCheckParameter> datenCheckParameter = (from x in entities.DatenCheckParameter.AsNoTracking()
                                                             where x.Status == true
                                                             select x).ToList();

            // Vorab-All-Queries: 1 Query fuer ParserMerkmale statt N
            List<long> parserIds = parser.Select(p => p.Id).Distinct().ToList();
            Dictionary<long, List<ParserMerkmal>> parserMerkmaleNachParserId = (from x in entities.ParserMerkmal.AsNoTracking()
                                                                                where parserIds.Contains(x.ParserId)
                                                                                select x).ToList()
                                                                                .GroupBy(x => x.ParserId)
                                                                                .ToDictionary(g => g.Key, g => g.ToList());

            // 1 Query fuer alle DateiArten statt N
            List<long> dateiArtIds = parser.Select(p => p.DateiArtenId).Distinct().ToList();
            // ToDictionary throws on a duplicate key, so this relies on DateiArten ids being
            // unique.
            Dictionary<long, DateiArten> dateiArtenNachId = (from x in entities.DateiArten.AsNoTracking()
                                                              where dateiArtIds.Contains(x.Id)
                                                              select x).ToList()
                                                              .ToDictionary(x => x.Id);

            foreach (Parser p in parser)
            {
                // Parsers without Merkmal rows or without a matching DateiArt are left out of the
                // result.
                if (!parserMerkmaleNachParserId.TryGetValue(p.Id, out List<ParserMerkmal> parserMerkmale))
                {
                    continue;
                }
                if (!dateiArtenNachId.TryGetValue(p.DateiArtenId, out DateiArten dateiArten))
                {
                    continue;
                }
                // A transient vFirmenZuParser built from the Parser row lets the same check path
                // be used as in the firm case; only the fields the checks read are filled, and
                // customer and end-date fields stay at their defaults.
                vFirmenZuParser neuerParser = new vFirmenZuParser
                {
                    ParserId = p.Id,
                    ParserName = p.Name,
                    ParserContainer = p.ParserContainer,
                    ParserSpaltenAnzahl = p.SpaltenAnzahl,
                    ParserZeilenIgnorieren = p.ZeilenIgnorieren,
                    ParserTrenner = p.Trenner,
                    DateiArtenEndung = dateiArten.Endung,
                    ParserStatus = p.Status,
                    ParserAPI = p.IstApi,
                    LetztesTrennerZeichen = p.LetztesTrennerZeichen
                };
                List<DatenCheckParameter> erg = PruefeDateiFuerKonverter(
                    dateiInfo,
                    neuerParser,
                    parserMerkmale,
                    datenCheckParameter,
                    dateiNameOriginal,
                    entities,
                    encoding);
                if (erg.All(x => x.CheckParameter))
                {
                    ausgabe.Add(p);
                }
            }

            return ausgabe;
        }

        /// <summary>
        /// Produces one result per entry of datenCheckParameter, in the same order; an Id without a
        /// case keeps the CheckParameter value a new DatenCheckParameter starts with.
        /// </summary>
        public static List<DatenCheckParameter> PruefeDateiFuerKonverter(
            FileInfo dateiInfo,
            vFirmenZuParser parser,
            List<ParserMerkmal> parserMuster,
            List<DatenCheckParameter> datenCheckParameter,
            string dateiNameOriginal,
            ZALLABEX_GLOBAL_API_Entities entities,
            Encoding encoding)
        {
            List<DatenCheckParameter> ausgabe = new List<DatenCheckParameter>();

            // ZIP handling depends on the parser's expected extension, not the file's; a non-ZIP
            // file tested against a ZIP parser fails to open as an archive and leaves extfZeilen
            // null.
            bool istZip = string.Equals(parser.DateiArtenEndung, "zip", StringComparison.OrdinalIgnoreCase);
            string[] extfZeilen = null;
            string csvName = null;
            if (istZip)
            {
                // The return value is not used; a failed search shows up as extfZeilen == null,
                // which the later checks treat as no header and no data.
                TryLeseErsteExtfCsvAusZip(dateiInfo, encoding, out extfZeilen, out csvName);
            }

            string kopfZeile;
            bool hatDatenZeile;
            if (istZip)
            {
                // For ZIPs the header is taken from the EXTF CSV lines. Example: ZeilenIgnorieren
                // = 1 makes line index 1 the header, and a data line exists when the CSV has at
                // least 3 lines.
                kopfZeile = extfZeilen != null && extfZeilen.Length > parser.ParserZeilenIgnorieren
                    ? (extfZeilen[parser.ParserZeilenIgnorieren] ?? string.Empty)
                    : string.Empty;
                hatDatenZeile = extfZeilen != null && extfZeilen.Length > parser.ParserZeilenIgnorieren + 1;
            }
            else
            {
                // Nur die benoetigten Zeilen lesen statt File.ReadLines(Path) ueber die ganze Datei.
                // Zeile(ZeilenIgnorieren) + optional 1 Datenzeile = max. ZeilenIgnorieren+2 Zeilen.
                int zeilenMax = parser.ParserZeilenIgnorieren + 2;
                // Take stops the lazy read early. Example: ZeilenIgnorieren = 2 reads at most 4
                // lines, the header is index 2, and hatDatenZeile is true only when 4 lines were
                // read. A missing or unreadable file throws out of this method.
                List<string> erstZeilen = File.ReadLines(dateiInfo.FullName, encoding).Take(zeilenMax).ToList();
                kopfZeile = erstZeilen.Count > parser.ParserZeilenIgnorieren
                    ? (erstZeilen[parser.ParserZeilenIgnorieren] ?? string.Empty)
                    : string.Empty;
                hatDatenZeile = erstZeilen.Count > parser.ParserZeilenIgnorieren + 1;
            }

            foreach (DatenCheckParameter ch in datenCheckParameter)
            {
                // A fresh result object per parameter keeps the results of different parsers
                // independent.
                DatenCheckParameter checkParameter = new DatenCheckParameter
                {
                    Beschreibung = ch.Beschreibung,
                    Id = ch.Id,
                    Name = ch.Name
                };
                // The database Ids are bound to fixed meanings here, so DatenCheckParameter rows
                // must use exactly these Ids for the matching check to run.
                switch (checkParameter.Id)
                {
                    case 1: // Endung
                        checkParameter.CheckParameter = PruefeEndung(dateiInfo, parser);
                        break;
                    case 2: // Erste Zeile / ParserMerkmale
                        checkParameter.CheckParameter = PruefeErsteZeile(parserMuster, kopfZeile);
                        break;
                    case 3: // Anzahl Spalten
                        checkParameter.CheckParameter = PruefeSpaltenAnzahl(parser, kopfZeile);
                        break;
                    case 4: // Anderer Parser moeglich
                        checkParameter.CheckParameter = PruefeAndereParserMoeglich(parser, kopfZeile, entities);
                        break;
                    case 5: // Datenzeile vorhanden
                        checkParameter.CheckParameter = PruefeDatenVorhanden(parser, hatDatenZeile);
                        break;
                    case 6: // ZUGFeRD-Pruefung
                        checkParameter.CheckParameter = PruefeZugferd(parser, dateiInfo);
                        break;
                    case 7: // Dateiname-Muster (Regex)
                        checkParameter.CheckParameter = PruefeDateiname(parserMuster, dateiNameOriginal);
                        break;
                    case 8: // ZIP: EXTF-Format im Header (Buchungsstapel/Personenkonten)
                        checkParameter.CheckParameter = PruefeZipExtfFormat(istZip, extfZeilen, parserMuster);
                        break;
                    default:
                        break;
                }
                ausgabe.Add(checkParameter);
            }
            return ausgabe;
        }

        /// <summary>
        /// Prueft, ob der Parser mit der Datei-Endung (ihrer DateiArt) verarbeitet werden kann.
        /// Die Zuordnung Parser, DateiArt (Endung) gehoert zusammen und ist damit pruefbar.
        /// </summary>
        private static bool PruefeEndung(FileInfo dateiInfo, vFirmenZuParser parser)
        {
            // Example: ".CSV" becomes "CSV", which equals an Endung of "csv" ignoring case; a file
            // without extension yields "" and matches only an empty Endung.
            return string.Equals(dateiInfo.Extension.Replace(".", string.Empty), parser.DateiArtenEndung, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Prueft die erste Zeile der Datei gegen die ParserMerkmale.
        /// Zuerst per StartsWith auf die normalisierte Kopfzeile, danach per Regex.
        /// Merkmale mit dem Prefix "[dateiname]=" werden hier nicht geprueft (separate Helfer = Dateiname-Muster).
        /// Parser ohne prueffaehige Merkmale gelten als passend.
        /// </summary>
        private static bool PruefeErsteZeile(List<ParserMerkmal> parserMuster, string kopfZeile)
        {
            // The header is normalized once; each Merkmal is normalized at comparison time, so a
            // BOM or surrounding spaces on either side do not matter.
            string lineNormalized = NormalizeBom(kopfZeile);
            // Merkmal must be non-null here, since StartsWith is called on it; the [dateiname]=
            // test uses the culture-sensitive, case-sensitive overload.
            List<ParserMerkmal> merkmaleOhneDateiname = (from x in parserMuster
                                                          where !x.Merkmal.StartsWith(DATEINAMEN_MUSTER_PREFIX)
                                                             && !x.Merkmal.StartsWith(EXTF_FORMAT_MUSTER_PREFIX, StringComparison.OrdinalIgnoreCase)
                                                          select x).ToList();
            // Every Merkmal row with a Regex value takes part, including [dateiname]= and
            // [extf-format]= rows.
            List<ParserMerkmal> merkmaleMitRegex = (from x in parserMuster
                                                     where x.Regex != null
                                                     select x).ToList();
            // Primaer: alte Merkmal-Spalte als StartsWith auf die normalisierte Kopfzeile
            // (Rueckwaertskompatibilitaet: alte Parser-Templates bleiben valide)
            if (merkmaleOhneDateiname.Any(m =>
                !string.IsNullOrWhiteSpace(m.Merkmal)
                && lineNormalized.StartsWith(NormalizeBom(m.Merkmal), StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
            // Fallback: neue Regex-Spalte
            if (merkmaleMitRegex.Any(m => Regex.IsMatch(lineNormalized, m.Regex)))
            {
                // An invalid pattern throws out of this check. If neither test matched, the result
                // is true only when both lists are empty, so a parser with only [dateiname]= rows
                // and no Regex passes, while one with a non-matching ordinary Merkmal fails.
                return true;
            }
            // Wenn der Parser keine prueffaehigen Merkmale hat, gilt die Pruefung als erfuellt
            return !merkmaleMitRegex.Any() && !merkmaleOhneDateiname.Any();
        }

        /// <summary>
        /// Prueft die Spaltenanzahl der Kopfzeile gegen den Parser-Trenner.
        /// </summary>
        private static bool PruefeSpaltenAnzahl(vFirmenZuParser parser, string kopfZeile)
        {
            // The json shortcut compares ordinally, so an Endung of "JSON" does not take it.
            if (string.Equals(parser.DateiArtenEndung, "json", StringComparison.Ordinal))
            {
                return true;
            }
            if (string.IsNullOrEmpty(parser.ParserTrenner))
            {
                return true;
            }
            // A column count of 0 disables the column check.
            if (parser.ParserSpaltenAnzahl == 0)
            {
                return true;
            }
            // Every character of the Trenner is a separator, and the header is neither trimmed nor
            // BOM-stripped. Example: "a;b;c" with ";" gives 3 fields; an empty header gives 1. A
            // separator inside quotes still counts as a split.
            return parser.ParserSpaltenAnzahl == kopfZeile.Split(parser.ParserTrenner.ToCharArray()).Length;
        }

        /// <summary>
        /// Prüft, ob ein anderer Parser auf dieselbe Datei anspringen kann.
        /// Vergleich anhand von ParserMerkmal.Merkmal (StartsWith), ParserMerkmal.Regex
        /// und der Spaltenanzahl des Parsers.
        /// </summary>
        private static bool PruefeAndereParserMoeglich(vFirmenZuParser parser, string kopfZeile, ZALLABEX_GLOBAL_API_Entities entities)
        {
            // True as soon as at least one parser in the database, the tested parser included,
            // matches the header by Merkmal prefix, by Regex or by column count.
            if (string.Equals(parser.DateiArtenEndung, "json", StringComparison.Ordinal))
                return true;

            string pruefZeile = kopfZeile.Trim();
            // -1 marks an unknown column count and never equals a parser's count.
            int columnCount = -1;
            if (!string.IsNullOrEmpty(parser.ParserTrenner) && pruefZeile.Length > 0)
            {
                columnCount = pruefZeile.Split(parser.ParserTrenner.ToCharArray()).Length;
            }
            else if (pruefZeile.Length > 0)
            {
                // Without a Trenner, the separator that produces the most fields is taken.
                // Example: "a;b,c" gives 2, 2 and 1; OrderByDescending is stable, so ';' wins the
                // tie and columnCount is 2.
                var separatoren = new[]
                {
                    new { Sep = ';', Cnt = pruefZeile.Split(';').Length },
                    new { Sep = ',', Cnt = pruefZeile.Split(',').Length },
                    new { Sep = '\t', Cnt = pruefZeile.Split('\t').Length }
                };
                var best = separatoren.OrderByDescending(x => x.Cnt).FirstOrDefault();
                // The array always has three entries, so best is set whenever this branch runs.
                if (best != null) columnCount = best.Cnt;
            }

            // Collects display names of matching parsers; only whether the list is non-empty
            // affects the result.
            var ausgabe = new List<string>();
            try
            {
                // Alle Parser (Id + Name) und deren ParserMerkmale laden
                List<Parser> allAktiveParser = (from x in entities.Parser.AsNoTracking()
                                                select x).ToList();
                List<long> alleParserIds = allAktiveParser.Select(p => p.Id).ToList();
                Dictionary<long, List<ParserMerkmal>> parserMerkmaleProParserId = (from x in entities.ParserMerkmal.AsNoTracking()
                                                                                  where alleParserIds.Contains(x.ParserId)
                                                                                  select x).ToList()
                                                                                  .GroupBy(x => x.ParserId)
                                                                                  .ToDictionary(g => g.Key, g => g.ToList());

                foreach (Parser parserZeile in allAktiveParser)
                {
                    // The return value is ignored; parserMerkmale is null for a parser without
                    // rows, which the next condition handles.
                    parserMerkmaleProParserId.TryGetValue(parserZeile.Id, out List<ParserMerkmal> parserMerkmale);
                    bool match1 = false;
                    bool match2 = false;
                    bool match3 = false;
                    if (parserMerkmale != null && parserMerkmale.Count > 0 && !string.IsNullOrWhiteSpace(pruefZeile))
                    {
                        foreach (ParserMerkmal pm in parserMerkmale)
                        {
                            // Unlike PruefeErsteZeile, Merkmale are not BOM-normalized here, and
                            // [dateiname]= and [extf-format]= rows are compared as plain prefixes
                            // too.
                            if (!string.IsNullOrWhiteSpace(pm.Merkmal) && pruefZeile.StartsWith(pm.Merkmal, StringComparison.OrdinalIgnoreCase))
                            {
                                match1 = true;
                                break;
                            }
                        }
                        if (!match1)
                        {
                            // Regex patterns are tried only when no prefix matched.
                            foreach (ParserMerkmal pm in parserMerkmale.Where(x => !string.IsNullOrWhiteSpace(x.Regex)))
                            {
                                try
                                {
                                    // A pattern that fails to compile is skipped by the empty
                                    // catch instead of ending the check.
                                    Regex rx = new Regex(pm.Regex);
                                    if (rx.IsMatch(pruefZeile))
                                    {
                                        match2 = true;
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    try
                    {
                        int? parserSpalten = null;
                        var ptyp = parserZeile.GetType();
                        // The column count is read by property name, trying SpaltenAnzahl first
                        // and ParserSpaltenAnzahl second; any conversion error leaves match3
                        // false.
                        var prop = ptyp.GetProperty("SpaltenAnzahl") ?? ptyp.GetProperty("ParserSpaltenAnzahl");
                        if (prop != null)
                        {
                            var val = prop.GetValue(parserZeile);
                            if (val != null) parserSpalten = Convert.ToInt32(val);
                        }
                        // Example: header "a;b;c" with columnCount 3 matches every parser whose
                        // SpaltenAnzahl is 3. A parser with 0 never matches, since Split yields at
                        // least one field.
                        if (parserSpalten.HasValue && columnCount > -1 && parserSpalten.Value == columnCount)
                            match3 = true;
                    }
                    catch
                    {
                        // Fehler beim Vergleich ignorieren
                    }

                    if (match1 || match2 || match3)
                    {
                        // Label is ParserContainer, else a ParserName property, else "Id:" plus
                        // the id, or "?" when no id can be read.
                        string containerOAnzeigename = parserZeile.GetType().GetProperty("ParserContainer")?.GetValue(parserZeile)?.ToString();
                        if (containerOAnzeigename == null)
                        {
                            containerOAnzeigename = parserZeile.GetType().GetProperty("ParserName")?.GetValue(parserZeile)?.ToString()
                                ?? "Id:" + (parserZeile.GetType().GetProperty("Id")?.GetValue(parserZeile)?.ToString() ?? "?");
                        }
                        ausgabe.Add(containerOAnzeigename);
                    }
                }
            }
            catch { }

            // An exception while loading or scanning ends the scan; the names collected so far
            // decide, and an empty list yields false.
            return ausgabe.Count > 0;
        }

        /// <summary>
        /// Prüft, ob mindestens eine Datenzeile nach den Kopfzeilen vorhanden ist.
        /// </summary>
        private static bool PruefeDatenVorhanden(vFirmenZuParser parser, bool hatDatenZeile)
        {
            // Ordinal comparison again: only the exact lowercase "json" skips the data-line
            // requirement.
            if (string.Equals(parser.DateiArtenEndung, "json", StringComparison.Ordinal))
            {
                return true;
            }
            return hatDatenZeile;
        }

        private static bool PruefeZugferd(vFirmenZuParser parser, FileInfo dateiInfo)
        {
            // The ZUGFeRD validation applies only to parsers whose name contains "zugferd" in any
            // case; every other parser passes.
            if (parser.ParserName == null || parser.ParserName.IndexOf("zugferd", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return true;
            }
            return ZugferdHelfer.ValidiereDatei(dateiInfo.FullName);
        }

        /// <summary>
        /// Prueft den Dateinamen gegen ggf. vorhandene [dateiname]=-Muster des Parsers (Regex).
        /// Ohne Merkmale gilt der Check als erfuellt.
        /// </summary>
        private static bool PruefeDateiname(List<ParserMerkmal> parserMuster, string dateiNameOriginal)
        {
            // The prefix test here is case-sensitive, so a row starting with "[Dateiname]=" is not
            // treated as a file-name pattern.
            List<ParserMerkmal> merkmaleDateiname = (from x in parserMuster
                                                      where x.Merkmal.StartsWith(DATEINAMEN_MUSTER_PREFIX)
                                                      select x).ToList();
            if (!merkmaleDateiname.Any())
            {
                return true;
            }
            // Example: "[dateiname]=^RE_\d+" yields the pattern "^RE_\d+", which matches
            // "RE_123.csv". Unanchored patterns can match anywhere in the name, and an invalid
            // pattern throws.
            return merkmaleDateiname.Any(m => Regex.IsMatch(dateiNameOriginal, m.Merkmal.Substring(DATEINAMEN_MUSTER_PREFIX.Length)));
        }

        /// <summary>
        /// Prueft bei ZIP-Dateien, ob das EXTF-Format (z.B. Buchungsstapel oder Personenkonten) im Header
        /// zu den vorhandenen [extf-format]=-Muster des Parsers passt.
        /// Ohne Muster-Zeilen gilt "Buchungsstapel" als impliziter Default (Rueckwaertskompatibilitaet).
        /// </summary>
        private static bool PruefeZipExtfFormat(bool istZip, string[] extfZeilen, List<ParserMerkmal> parserMuster)
        {
            // Non-ZIP parsers always pass this check.
            if (!istZip)
            {
                return true;
            }
            // A ZIP without an EXTF CSV found within the nesting limit fails.
            if (extfZeilen == null || extfZeilen.Length == 0)
            {
                return false;
            }
            string firstNormalized = NormalizeBom(extfZeilen[0]);
            // InnerSucheExtfCsv returns only lines whose first line passes this same test, so
            // lines it found get past here.
            if (!firstNormalized.StartsWith("\"EXTF\"", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // Plain split on ';' without quote handling. Example:
            // "\"EXTF\";700;21;\"Buchungsstapel\"" gives field 3 "Buchungsstapel" after the
            // surrounding quotes are trimmed; fewer than 4 fields give "".
            string[] extfSpalten = firstNormalized.Split(';');
            string extfFormat = extfSpalten.Length >= 4
                ? extfSpalten[3].Trim().Trim('"')
                : string.Empty;

            // The text after the prefix is trimmed, and rows left empty are dropped, so
            // "[extf-format]=  " counts as no pattern.
            List<string> akzeptierteFormate = (from x in parserMuster
                                                where !string.IsNullOrWhiteSpace(x.Merkmal)
                                                   && x.Merkmal.StartsWith(EXTF_FORMAT_MUSTER_PREFIX, StringComparison.OrdinalIgnoreCase)
                                                select x.Merkmal.Substring(EXTF_FORMAT_MUSTER_PREFIX.Length).Trim()
                                               ).Where(s => !string.IsNullOrEmpty(s)).ToList();
            // Keine spezifischen Muster: Buchungsstapel ist der damalige Default
            if (akzeptierteFormate.Count == 0)
            {
                akzeptierteFormate.Add(EXTF_FORMAT_DEFAULT);
            }
            // Requires exact equality ignoring case; a prefix or partial name does not match.
            return akzeptierteFormate.Any(f => string.Equals(f, extfFormat, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Liest die erste .csv-Datei mit EXTF-Header aus einem (ggf. genesteten) ZIP-Archiv.
        /// </summary>
        private static bool TryLeseErsteExtfCsvAusZip(FileInfo zipDatei, Encoding encoding, out string[] zeilen, out string csvName)
        {
            // The out values are set before the try so that on any failure callers see null.
            zeilen = null;
            csvName = null;
            try
            {
                using (FileStream fs = File.OpenRead(zipDatei.FullName))
                {
                    // Any exception, such as a file that is not a ZIP archive or an I/O error, is
                    // swallowed and reported as false.
                    return InnerSucheExtfCsv(fs, encoding, 0, out zeilen, out csvName);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Durchsucht einen ZIP-Stream rekursiv nach einer .csv mit EXTF-Header.
        /// </summary>
        private static bool InnerSucheExtfCsv(Stream zipStream, Encoding encoding, int tiefe, out string[] zeilen, out string csvName)
        {
            zeilen = null;
            csvName = null;
            // Depth limit stops the recursion through nested archives.
            if (tiefe > ZIP_TIEFE_MAX)
            {
                return false;
            }
            // leaveOpen keeps the passed stream usable for its owner, which disposes it: the
            // FileStream in the caller or the MemoryStream of a nested archive.
            using (var archiv = new System.IO.Compression.ZipArchive(zipStream, System.IO.Compression.ZipArchiveMode.Read, leaveOpen: true))
            {
                // CSV-Dateien zuerst pruefen
                foreach (System.IO.Compression.ZipArchiveEntry entry in archiv.Entries)
                {
                    // All CSV entries at this level are tried before any nested ZIP, so an EXTF
                    // CSV at a shallower level wins; among CSVs, the entry order of the archive
                    // decides.
                    if (!entry.FullName.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // The whole entry is read into memory even though only its first line decides
                    // whether it is taken.
                    string[] entryZeilen = InnerLeseZipEintragZeilen(entry, encoding);
                    if (entryZeilen.Length == 0)
                    {
                        continue;
                    }
                    string first = NormalizeBom(entryZeilen[0]);
                    if (first.StartsWith("\"EXTF\"", StringComparison.OrdinalIgnoreCase))
                    {
                        zeilen = entryZeilen;
                        csvName = entry.FullName;
                        return true;
                    }
                }
                // dann verschachtelte ZIPs
                foreach (System.IO.Compression.ZipArchiveEntry entry in archiv.Entries)
                {
                    if (!entry.FullName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    using (Stream inner = entry.Open())
                    using (var ms = new MemoryStream())
                    {
                        // The nested archive is copied into a MemoryStream and rewound before
                        // being opened as an archive itself.
                        inner.CopyTo(ms);
                        ms.Position = 0;
                        // The recursive call resets both out values, so after an unsuccessful
                        // nested search they are null again.
                        if (InnerSucheExtfCsv(ms, encoding, tiefe + 1, out zeilen, out csvName))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Liest alle Zeilen eines ZipArchiveEntry im angegebenen Encoding.
        /// </summary>
        private static string[] InnerLeseZipEintragZeilen(System.IO.Compression.ZipArchiveEntry eintrag, Encoding encoding)
        {
            using (Stream stream = eintrag.Open())
            using (var reader = new StreamReader(stream, encoding))
            {
                var zeilen = new List<string>();
                string zeile;
                // ReadLine treats \r, \n and \r\n as line ends and drops them, so lines carry no
                // terminators.
                while ((zeile = reader.ReadLine()) != null)
                {
                    zeilen.Add(zeile);
                }
                return zeilen.ToArray();
            }
        }

        /// <summary>
        /// Entfernt den UTF-8-BOM (Byte-Order-Mark) am Anfang eines Strings und trimmt das Ergebnis.
        /// </summary>
        private static string NormalizeBom(string s)
        {
            // Null and empty input both become an empty string, so callers can call StartsWith on
            // the result.
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            // Handles the BOM when the text was decoded as Unicode and the mark arrived as a
            // single character.
            if (s[0] == '\uFEFF')
            {
                s = s.Substring(1);
            }
            else if (s.Length >= 3 && s[0] == '\u00EF' && s[1] == '\u00BB' && s[2] == '\u00BF')
            {
                // Rueckfall, falls Datei als UTF-8 mit BOM im CP1252 hereinkommt
                s = s.Substring(3);
            }
            // Trimming both ends lets a header with trailing spaces or a leading space still match
            // a Merkmal prefix.
            return s.Trim();
        }
    }
}
