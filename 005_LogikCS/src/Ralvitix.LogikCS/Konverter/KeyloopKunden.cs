/*
 * Reads a pipe-delimited Keyloop customer export line by line, turns each data line into an
 * ImportFormate.KeyloopKunden record, and maps those records onto AddisonDebitorenKreditoren
 * entries stored in Daten. The constructor runs the read first and calls the inherited
 * InnerDatevDatenErstellen only when no line failed. A single line that throws marks the whole
 * file as skipped. ParseLine splits the columns and converts typed ones through three helpers that
 * fall back to 0, decimal zero or DateTime.MinValue, so a short line aborts the file but a bad
 * value does not. GetZahlungsart derives the payment method code from the credit terms column.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using ImportFormate = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;

namespace Ralvitix.LogikCS.Konverter
{
    public class KeyloopKunden : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by InnerReadFromFile when a line throws, before it returns. The constructor reads it
        /// to decide whether the conversion step runs.
        /// </summary>
        private bool _dateiUebersprungen = false;

        /// <summary>
        /// InnerReadFromFile must run first; InnerDatevDatenErstellen follows it and is not called
        /// at all once the file was skipped.
        /// </summary>
        public KeyloopKunden(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var liste = new List<ImportFormate.KeyloopKunden>();
            // File.ReadLines streams the file lazily in the parser's encoding. A failure partway
            // through leaves the earlier records only in the local list, which is then abandoned.
            foreach (var line in File.ReadLines(_parser.AktuelleDatei.DateiPfad, _parser.Encoding))
            {
                try
                {
                    // ParseLine returns null for blank lines and for the header line, which are
                    // skipped without a log entry. It throws FormatException for lines with fewer
                    // than 130 fields.
                    var kunde = ParseLine(line);
                    if (kunde is null)
                    {
                        continue;
                    }
                    liste.Add(kunde);
                }
                catch (Exception ex)
                {
                    // Any exception from a line aborts the whole file. It is logged as
                    // AbbruchDatei, the flag is set, and this method never assigns
                    // Daten.AddisonDebitorenKreditoren.
                    InnerLog($"Fehler beim Parsen einer Keyloop-Kunden-Zeile in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message}. Datei wird uebersprungen.",FehlerArten.AbbruchDatei);
                    _dateiUebersprungen = true;
                    return;
                }
            }
            // Only successfully parsed records reach this mapping. The account number comes from
            // EXTCODE rather than ACCOUNT, and NAME fills three name fields. KOSTENART and ZAHLSL
            // get the same fixed values for every record. BUCHUNGSDATUMTAG is the import date in
            // dd.MM.yyyy, read from the clock while ToList builds each element, not taken from the
            // file.
            Daten.AddisonDebitorenKreditoren = liste.Select(x => new AddisonDebitorenKreditoren
            {
                KONTO = x.EXTCODE,
                BEZEICHNUNG = x.NAME,
                BEZEICHNUNG2 = x.LADDRESS_3,
                KURZBEZ = x.NAME,
                KOSTENART = "4",
                KONTOBEZ = x.NAME,
                STRASSE = x.ADDRESS1,
                LAND = x.COUNTRYC,
                PLZ = x.POSTCODE,
                ORT = x.ADDRESS4,
                TELEFON1 = x.PHONE,
                EMAIL = x.EMAIL,
                TELEFAX = x.FAX,
                USTID = x.VATNO,
                ZAHLUNGSART = GetZahlungsart(x.CRDTERMS),
                ZAHLSL = "10",
                ANREDE = x.LADDRESS_4,
                IBAN1 = x.IBAN,
                SWIFT1 = x.BIC,
                BUCHUNGSDATUMTAG = DateTime.Now.ToString("dd.MM.yyyy")
            }).ToList();
        }

        /// <summary>
        /// Leitet aus dem Keyloop-Kreditorenkonditionen-Code die Zahlungsart ab.
        /// LA (Lastschrift) → "E".
        /// Alle anderen Werte → "X".
        /// </summary>
        internal static string GetZahlungsart(string CRDTERMS)
        {
            // The comparison ignores case, so "la" and "La" also give "E". Null and every other
            // value fall through to "X".
            if (string.Equals(CRDTERMS, "LA", StringComparison.OrdinalIgnoreCase))
            {
                return "E";
            }
            {
                return "X";
            }
        }

        // Keyloop: Trenner "|", Text in Anführungszeichen.
        // Datum: yyyyMMdd  |  Zahl/Betrag: Punkt-Dezimal ("1094.00")  |  Integer: plain
        internal static ImportFormate.KeyloopKunden ParseLine(string line)
        {
            // All quotes are stripped and the line is upper-cased before the check. A header
            // starting with SLCOMPANY in any case, quoted or not, is therefore recognised and
            // dropped.
            if (string.IsNullOrWhiteSpace(line) || line.Replace("\"", string.Empty).ToUpper().StartsWith("SLCOMPANY")) return null;
            // Quotes are removed everywhere in the line, not only around fields, before the split
            // on '|'. Each field is trimmed afterwards.
            var fields = line.Replace("\"", string.Empty).Split(new[] { '|' });
            // Lines with more than 130 fields are accepted and the extra fields are ignored. The
            // exception message carries the field count and the raw line into the log entry that
            // InnerReadFromFile writes.
            if (fields.Length < 130) throw new FormatException($"Die Zeile hat nicht die erwartete Anzahl an Feldern für KeyloopKunden. Erwartet: 130, Vorhanden: {fields.Length}\nZeile:\n{line}");
            // Fields map by fixed position from 0 to 129 and most stay strings. Only columns
            // routed through ParseInteger, ParseDecimal or ParseDateTime are converted, so a
            // malformed number or date there silently becomes the helper's fallback instead of
            // raising an error.
            return new ImportFormate.KeyloopKunden
            {
                SLCOMPANY = fields[0].Trim(),
                ACCOUNT = fields[1].Trim(),
                EXTCODE = fields[2].Trim(),
                AREA = fields[3].Trim(),
                ACTYPE = fields[4].Trim(),
                CATEGORY = fields[5].Trim(),
                VAT = fields[6].Trim(),
                VATGROUP = fields[7].Trim(),
                CURRENCY = fields[8].Trim(),
                CRDTERMS = fields[9].Trim(),
                CRDTERM2 = fields[10].Trim(),
                SETTERMS = fields[11].Trim(),
                ANALYSIS_1 = fields[12].Trim(),
                ANALYSIS_2 = fields[13].Trim(),
                DISCOUNT_1 = fields[14].Trim(),
                DISCOUNT_2 = fields[15].Trim(),
                MKTYPE = fields[16].Trim(),
                MKMAGIC = ParseInteger(fields[17].Trim()),         // Integer
                MKJOIN = fields[18].Trim(),
                LADDRESS_4 = fields[19].Trim(),
                NAME = fields[20].Trim(),
                LADDRESS_3 = fields[21].Trim(),
                Kurz = fields[22].Trim(),
                ADDRESS1 = fields[23].Trim(),
                COUNTRYC = fields[24].Trim(),
                ADDRESS5 = fields[25].Trim(),
                POSTCODE = fields[26].Trim(),
                ADDRESS4 = fields[27].Trim(),
                LADDRESS_1 = fields[28].Trim(),
                ADDRESS2 = fields[29].Trim(),
                ADDRESS3 = fields[30].Trim(),
                LADDRESS_2 = fields[31].Trim(),
                LADDRESS_5 = fields[32].Trim(),
                DIVISION = fields[33].Trim(),
                ECCODE = fields[34].Trim(),
                LANGUAGE = ParseInteger(fields[35].Trim()),        // Integer
                VATNO = fields[36].Trim(),
                VATNO2 = fields[37].Trim(),
                EMAIL = fields[38].Trim(),
                FAX = fields[39].Trim(),
                PHONE = fields[40].Trim(),
                TELEX = fields[41].Trim(),
                CBTYPE = fields[42].Trim(),
                CHANNEL_1 = fields[43].Trim(),
                CLOSDATE = ParseDateTime(fields[44].Trim()),        // DateTime
                CONTACT = fields[45].Trim(),
                CRDLIMIT = ParseInteger(fields[46].Trim()),         // Integer
                IACCOUNT = fields[47].Trim(),
                LABORDIS = fields[48].Trim(),
                LABTYPE = fields[49].Trim(),
                NLCONTRL = ParseInteger(fields[50].Trim()),        // Integer
                OSITEMS = ParseInteger(fields[51].Trim()),         // Integer
                ROUTE = fields[52].Trim(),
                ROUTESEQ = ParseInteger(fields[53].Trim()),        // Integer
                SACCOUNT = fields[54].Trim(),
                STATFLAG = fields[55].Trim(),
                STATSORT = fields[56].Trim(),
                STOPFLAG = fields[57].Trim(),
                USTAX = fields[58].Trim(),
                VSBCODE = fields[59].Trim(),
                BASETOTL = ParseDecimal(fields[60].Trim()),         // Decimal
                CURRTOTL = ParseDecimal(fields[61].Trim()),         // Decimal
                BASEBUFF = ParseDecimal(fields[62].Trim()),         // Decimal
                BASETATD = ParseDecimal(fields[63].Trim()),         // Decimal
                BASETPTD = ParseDecimal(fields[64].Trim()),         // Decimal
                BASETYTD = ParseDecimal(fields[65].Trim()),         // Decimal
                CURRBUFF = ParseDecimal(fields[66].Trim()),         // Decimal
                CURRTATD = ParseDecimal(fields[67].Trim()),         // Decimal
                CURRTPTD = ParseDecimal(fields[68].Trim()),         // Decimal
                CURRTYTD = ParseDecimal(fields[69].Trim()),         // Decimal
                ADDRPREF = fields[70].Trim(),
                ALLOWBOE = fields[71].Trim(),
                BACS = fields[72].Trim(),
                BACSCONS = fields[73].Trim(),
                BASECHQ = ParseDecimal(fields[74].Trim()),         // Decimal
                BASECOV = ParseDecimal(fields[75].Trim()),         // Decimal
                BIC = fields[76].Trim(),
                BOEACCT = fields[77].Trim(),
                BUFFCASH = fields[78].Trim(),
                BXBANKAC = fields[79].Trim(),
                CONSTAXB = fields[80].Trim(),
                CURRCHQ = ParseInteger(fields[81].Trim()),         // Integer
                CURRCOV = ParseDecimal(fields[82].Trim()),         // Decimal
                CUSTORD = fields[83].Trim(),
                DCSHTYPE = fields[84].Trim(),
                DISC2 = fields[85].Trim(),
                DLSTDATE = ParseDateTime(fields[86].Trim()),        // DateTime
                DPAYCODE = fields[87].Trim(),
                DSCPRINT = fields[88].Trim(),
                EISUPCOD = fields[89].Trim(),
                EURO = fields[90].Trim(),
                IBAN = fields[91].Trim(),
                INTEREST = fields[92].Trim(),
                LASTLETT = ParseDateTime(fields[93].Trim()),
                LASTTAXB = ParseDateTime(fields[94].Trim()),
                INTRATE = ParseInteger(fields[95].Trim()),         // Integer
                LASTTYPE = fields[96].Trim(),
                MARGINCK = fields[97].Trim(),
                NOCOPIES = ParseInteger(fields[98].Trim()),        // Integer
                PMTDATE = ParseDateTime(fields[99].Trim()),
                PMTVALUE = ParseDecimal(fields[100].Trim()),        // Decimal
                PORTGRP = fields[101].Trim(),
                POSPFLAG = fields[102].Trim(),
                POSTACCN = fields[103].Trim(),
                POSPTY = fields[104].Trim(),
                PRCCAT = fields[105].Trim(),
                PRCTABLE = fields[106].Trim(),
                PRICEDIT = fields[107].Trim(),
                RECIPROC = fields[108].Trim(),
                RTCODE = fields[109].Trim(),
                SALESREP_1 = fields[110].Trim(),
                SALESREP_2 = fields[111].Trim(),
                STATMETH = ParseInteger(fields[112].Trim()),        // Integer
                STOPSHOR = fields[113].Trim(),
                USERREF = fields[114].Trim(),
                ONAME_1 = fields[115].Trim(),
                ONAME_2 = fields[116].Trim(),
                ONAME_3 = fields[117].Trim(),
                ONAME_4 = fields[118].Trim(),
                ORGACNO = fields[119].Trim(),
                ORGATYPE = fields[120].Trim(),
                ORGANAME = fields[121].Trim(),
                ORGSCODE = fields[122].Trim(),
                WORKAREA = fields[123].Trim(),
                WORKCODE = fields[124].Trim(),
                WORKNAME = fields[125].Trim(),
                WORKADDR_1 = fields[126].Trim(),
                WORKADDR_2 = fields[127].Trim(),
                WORKADDR_3 = fields[128].Trim(),
                WORKADDR_4 = fields[129].Trim()
            };
        }

        /// <summary>
        /// Empty, whitespace or non-integer text yields 0. int.TryParse uses the current culture
        /// and integer style, so a value with a decimal point such as "1094.00", or one outside the
        /// int range, also yields 0.
        /// </summary>
        private static int ParseInteger(string s) => string.IsNullOrWhiteSpace(s) ? 0 : int.TryParse(s, out var v) ? v : 0;
        /// <summary>
        /// Only the exact eight-digit yyyyMMdd form is accepted, using the invariant culture. Empty
        /// text, text with separators or any other layout yields DateTime.MinValue, so that value
        /// marks both a missing and an unreadable date.
        /// </summary>
        private static DateTime ParseDateTime(string s) => string.IsNullOrWhiteSpace(s) ? DateTime.MinValue : DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var v) ? v : DateTime.MinValue;
        /// <summary>
        /// Parses with the invariant culture, so the point is the decimal separator: "1094.00"
        /// gives 1094.00. Empty or unparsable text gives zero, which cannot be told apart from a
        /// real zero.
        /// </summary>
        private static decimal ParseDecimal(string s) => string.IsNullOrWhiteSpace(s) ? decimal.Zero : decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var v) ? v : decimal.Zero;
    }
}
