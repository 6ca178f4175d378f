/*
 * Reads a pipe-delimited Keyloop export file line by line, turns each line into a typed record and
 * converts those records into Addison booking records, which are appended to
 * Daten.AddisonBuchungen. The constructor sets the order: InnerReadFromFile parses the whole file
 * first. It then groups the records by TRUEMOD and DOCNUM and passes each group, sorted by
 * SEQUENCE, to the handler for that TRUEMOD value. A parse error or an unhandled TRUEMOD sets
 * _dateiUebersprungen, which ends reading and stops the constructor from calling
 * InnerDatevDatenErstellen. All five handlers post against HILFSKONTO as credit account and derive
 * the debit account through KontoKorrektur.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Ralvitix.LogikCS.Konverter
{
    public class KeyloopBuchungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Credit account given to every booking record built by the five handlers, so each Keyloop
        /// line is posted against this one account.
        /// </summary>
        private const string HILFSKONTO = "1367";
        /// <summary>
        /// Replacement account that KontoKorrektur returns for one specific seven-digit account
        /// instead of cutting it to four characters.
        /// </summary>
        private const string BESTANDSKONTO_UNERLEDIGT = "3310";

        /// <summary>
        /// Row of the tax lookup table; a Keyloop VATCODE together with a VATGROUP selects one
        /// Addison tax key.
        /// </summary>
        private class Steuermappe
        {
            public string Gruppe { get; set; }
            public string Code { get; set; }
            public string Steuerschluessel { get; set; }
        }

        /// <summary>
        /// Lookup table for GetSteuerschluessel. Each Code/Gruppe pair appears only once, so the
        /// first match is the only match. Codes are case-sensitive, so "d" and "D" are separate
        /// entries. For example, code "M" gives "1" in group "D" but "19" in group "E".
        /// </summary>
        private static readonly List<Steuermappe> steuerliste = new List<Steuermappe>
        {
            new Steuermappe { Code = "A", Gruppe = "D", Steuerschluessel = "3" },
            new Steuermappe { Code = "B", Gruppe = "D", Steuerschluessel = "3" },
            new Steuermappe { Code = "D", Gruppe = "D", Steuerschluessel = "3" },
            new Steuermappe { Code = "E", Gruppe = "D", Steuerschluessel = "11" },
            new Steuermappe { Code = "F", Gruppe = "D", Steuerschluessel = "1" },
            new Steuermappe { Code = "F", Gruppe = "E", Steuerschluessel = "1" },
            new Steuermappe { Code = "G", Gruppe = "D", Steuerschluessel = "1" },
            new Steuermappe { Code = "H", Gruppe = "D", Steuerschluessel = "1" },
            new Steuermappe { Code = "I", Gruppe = "D", Steuerschluessel = "1" },
            new Steuermappe { Code = "L", Gruppe = "D", Steuerschluessel = "5" },
            new Steuermappe { Code = "M", Gruppe = "D", Steuerschluessel = "1" },
            new Steuermappe { Code = "M", Gruppe = "E", Steuerschluessel = "19" },
            new Steuermappe { Code = "O", Gruppe = "D", Steuerschluessel = "1" },
            new Steuermappe { Code = "P", Gruppe = "D", Steuerschluessel = "2" },
            new Steuermappe { Code = "Q", Gruppe = "D", Steuerschluessel = "1" },
            new Steuermappe { Code = "Q", Gruppe = "E", Steuerschluessel = "1" },
            new Steuermappe { Code = "S", Gruppe = "D", Steuerschluessel = "3" },
            new Steuermappe { Code = "T", Gruppe = "D", Steuerschluessel = "1" },
            new Steuermappe { Code = "U", Gruppe = "D", Steuerschluessel = "13" },
            new Steuermappe { Code = "V", Gruppe = "D", Steuerschluessel = "1" },
            new Steuermappe { Code = "W", Gruppe = "D", Steuerschluessel = "53" },
            new Steuermappe { Code = "X", Gruppe = "D", Steuerschluessel = "11" },
            new Steuermappe { Code = "X", Gruppe = "E", Steuerschluessel = "11" },
            new Steuermappe { Code = "Z", Gruppe = "D", Steuerschluessel = "9" },
            new Steuermappe { Code = "d", Gruppe = "E", Steuerschluessel = "3" },
            new Steuermappe { Code = "e", Gruppe = "E", Steuerschluessel = "11" },
            new Steuermappe { Code = "g", Gruppe = "D", Steuerschluessel = "1" },
            new Steuermappe { Code = "g", Gruppe = "E", Steuerschluessel = "1" },
            new Steuermappe { Code = "s", Gruppe = "D", Steuerschluessel = "3" },
            new Steuermappe { Code = "z", Gruppe = "D", Steuerschluessel = "9" }
        };

        /// <summary>
        /// Set to true by InnerReadFromFile when a line cannot be parsed or a TRUEMOD value has no
        /// handler; the constructor reads it to skip the follow-up step.
        /// </summary>
        bool _dateiUebersprungen = false;

        /// <summary>
        /// Parsing and conversion run inside the constructor, so a new instance is either fully
        /// converted or marked as skipped.
        /// </summary>
        public KeyloopBuchungen(Ralvitix.DataCS.ZALLABEX_GLOBAL_API.vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            // InnerDatevDatenErstellen runs only if reading finished without an abort. Records
            // added before a mid-loop abort stay in Daten.AddisonBuchungen.
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            // Collects every parsed line of the file first, because grouping by document needs all
            // lines before any document can be booked.
            List<ModelsCS.GlobalRalvitixApi.ImportFormate.KeyloopBuchungen> alleBuchungen = new List<ModelsCS.GlobalRalvitixApi.ImportFormate.KeyloopBuchungen>();

            // Einlesen und parsen
            foreach (var line in System.IO.File.ReadLines(_parser.AktuelleDatei.DateiPfad, _parser.Encoding))
            {
                // The try wraps each single line, but any failure ends the whole file: nothing has
                // been added to Daten at that point, because grouping only starts after the loop.
                try
                {
                    var buchung = ParseLine(line);
                    // ParseLine returns null only for blank or whitespace-only lines, so these are
                    // dropped without an error.
                    if (buchung == null) { continue; }
                    alleBuchungen.Add(buchung);
                }
                catch (Exception ex)
                {
                    // Logged as FehlerArten.Abbruch with the original file name, so the skipped
                    // file can be found in the log.
                    this.InnerLog($"Fehler beim Parsen einer Keyloop-Zeile in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message}. Datei wird uebersprungen.", FehlerArten.Abbruch);
                    _dateiUebersprungen = true;
                    return;
                }
            }

            // Gruppieren nach Sachverhalt (TRUEMOD) und DOCNUM
            var gruppiert = alleBuchungen
                .GroupBy(x => new { Sachverhalt = x.TRUEMOD, x.DOCNUM });

            // GroupBy keeps the order in which each TRUEMOD/DOCNUM pair first appears in the file.
            // The same DOCNUM under two different TRUEMOD values forms two separate groups.
            foreach (var gruppe in gruppiert)
            {
                // Sorting by SEQUENCE makes the output order of a document's bookings follow the
                // sequence numbers rather than the file order; OrderBy is stable, so equal
                // sequence numbers keep their file order.
                var buchungenInDokument = gruppe.OrderBy(x => x.SEQUENCE).ToList();

                // Each handler adds its records to Daten directly, so groups handled before an
                // unknown TRUEMOD are already booked when the default case returns.
                switch (gruppe.Key.Sachverhalt)
                {
                    case "SO": VerarbeiteSoBuchungen(buchungenInDokument); break;
                    case "MS": VerarbeiteMsBuchungen(buchungenInDokument); break;
                    case "SM": VerarbeiteSmBuchungen(buchungenInDokument); break;
                    case "SL": VerarbeiteSlBuchungen(buchungenInDokument); break;
                    case "PC": VerarbeitePcBuchungen(buchungenInDokument); break;
                    default:
                        this.InnerLog($"Der Sachverhalt '{gruppe.Key.Sachverhalt}' in {_parser.AktuelleDatei.DateiNameOriginal} ist nicht implementiert. Datei wird uebersprungen.", FehlerArten.Abbruch);
                        _dateiUebersprungen = true;
                        return;
                }
            }
        }

        /// <summary>
        /// Books an SO document. Each line with a non-zero gross amount (BASEVAL + BASEVAT) becomes
        /// one record with a tax key from steuerliste and Buchungssatz "4". This is the only
        /// handler that sets either of those. The debit account comes from COREXTRE_2 on the line
        /// with SEQUENCE 65535 and from EXTREFEX on all other lines.
        /// </summary>
        private void VerarbeiteSoBuchungen(List<ModelsCS.GlobalRalvitixApi.ImportFormate.KeyloopBuchungen> buchungen)
        {
            // Lines whose net and VAT add up to zero are left out of the output but still count
            // toward the check sum below.
            var kurzSatzliste = buchungen
                .Where(x => (x.BASEVAL + x.BASEVAT) != decimal.Zero)
                .Select(x =>
                {
                    var buchung = new AddisonBuchungssatz();
                    buchung.SollKonto = KontoKorrektur(x.SEQUENCE == 65535 ? x.COREXTRE_2 : x.EXTREFEX);
                    buchung.HabenKonto = HILFSKONTO;
                    buchung.Beleg1 = x.DOCNUM.ToString();
                    buchung.Betrag = x.BASEVAL + x.BASEVAT;
                    buchung.Buchungsschluessel = GetSteuerschluessel(x.VATCODE, x.VATGROUP);
                    buchung.Buchungssatz = "4";
                    buchung.Buchungstext = $"Sachverhalt SO | Dokumentennummer: {x.DOCNUM} | Buchungstext: {x.NARRATIV}";
                    // Concatenates the five cost fields with no separator, so empty fields drop
                    // out: Make "M1", Location "02" and three empty fields give "M102".
                    buchung.Kosten1 = x.Make + x.Location + x.Origin_Of_sale + x.Sales_channel + x.Cost_carrier;
                    buchung.Kosten2 = x.EXTREFCC;
                    buchung.BelegDatum = x.POSTDATE.ToString("dd.MM.yyyy");
                    buchung.BuchungsDatum = x.POSTDATE.ToString("dd.MM.yyyy");
                    return buchung;
                }).ToList();

            // Prüfen ob die Gesamtsumme null sein sollte
            var prüfSumme = buchungen.Sum(x => x.BASEVAL + x.BASEVAT);
            // The lines of one document are expected to balance. For example, 100.00 + 19.00 and
            // -119.00 sum to 0 and pass, while a remainder of 0.02 is above the 0.01 tolerance and
            // flags every record of the document.
            if (Math.Abs(prüfSumme) > 0.01m)
            {
                kurzSatzliste.ForEach(x => x.Buchungstext += " | Prüfsumme inkorrekt");
                // First() cannot fail here, because GroupBy never yields an empty group.
                Daten.Protokoll.AppendLine($"Die Prüfsumme für die Dokumentennummer {buchungen.First().DOCNUM} ist inkorrekt.");
            }

            Daten.AddisonBuchungen.AddRange(kurzSatzliste);
        }

        /// <summary>
        /// Books an MS document using only the net value BASEVAL as the amount and leaving the tax
        /// key empty. A line with POSTTYPE "A" takes its debit account from COREXTRE_2, and any
        /// other line takes it from EXTREFEX.
        /// </summary>
        private void VerarbeiteMsBuchungen(List<ModelsCS.GlobalRalvitixApi.ImportFormate.KeyloopBuchungen> buchungen)
        {
            var kurzSatzliste = buchungen
                .Where(x => x.BASEVAL != decimal.Zero)
                .Select(x =>
                {
                    var buchung = new AddisonBuchungssatz();
                    buchung.SollKonto = KontoKorrektur(x.POSTTYPE == "A" ? x.COREXTRE_2 : x.EXTREFEX);
                    buchung.HabenKonto = HILFSKONTO;
                    buchung.Beleg1 = x.DOCNUM.ToString();
                    buchung.Betrag = x.BASEVAL;
                    buchung.Buchungsschluessel = string.Empty;
                    buchung.Buchungstext = $"Sachverhalt MS | Dokumentennummer: {x.DOCNUM} | Buchungstext: {x.NARRATIV}";
                    buchung.Kosten1 = x.Make + x.Location + x.Origin_Of_sale + x.Sales_channel + x.Cost_carrier;
                    buchung.Kosten2 = x.EXTREFCC;
                    buchung.BelegDatum = x.POSTDATE.ToString("dd.MM.yyyy");
                    buchung.BuchungsDatum = x.POSTDATE.ToString("dd.MM.yyyy");
                    return buchung;
                }).ToList();

            // Prüfen ob die Gesamtsumme null sein sollte
            var prüfSumme = buchungen.Sum(x => x.BASEVAL + x.BASEVAT);
            if (Math.Abs(prüfSumme) > 0.01m)
            {
                kurzSatzliste.ForEach(x => x.Buchungstext += " | Prüfsumme inkorrekt");
                Daten.Protokoll.AppendLine($"Die Prüfsumme für die Dokumentennummer {buchungen.First().DOCNUM} ist inkorrekt.");
            }

            Daten.AddisonBuchungen.AddRange(kurzSatzliste);
        }

        /// <summary>
        /// Books an SM document: one record per line with non-zero BASEVAL. The debit account
        /// always comes from EXTREFEX, and the tax key is empty.
        /// </summary>
        private void VerarbeiteSmBuchungen(List<ModelsCS.GlobalRalvitixApi.ImportFormate.KeyloopBuchungen> buchungen)
        {
            var kurzSatzliste = buchungen
                .Where(x => x.BASEVAL != decimal.Zero)
                .Select(x =>
                {
                    var buchung = new AddisonBuchungssatz();
                    buchung.SollKonto = KontoKorrektur(x.EXTREFEX);
                    buchung.HabenKonto = HILFSKONTO;
                    buchung.Beleg1 = x.DOCNUM.ToString();
                    buchung.Betrag = x.BASEVAL;
                    buchung.Buchungsschluessel = string.Empty;
                    buchung.Buchungstext = $"Sachverhalt SM | Dokumentennummer: {x.DOCNUM} | Buchungstext: {x.NARRATIV}";
                    buchung.Kosten1 = x.Make + x.Location + x.Origin_Of_sale + x.Sales_channel + x.Cost_carrier;
                    buchung.Kosten2 = x.EXTREFCC;
                    buchung.BelegDatum = x.POSTDATE.ToString("dd.MM.yyyy");
                    buchung.BuchungsDatum = x.POSTDATE.ToString("dd.MM.yyyy");
                    return buchung;
                }).ToList();

            // Prüfen ob die Gesamtsumme null sein sollte
            var prüfSumme = buchungen.Sum(x => x.BASEVAL + x.BASEVAT);
            if (Math.Abs(prüfSumme) > 0.01m)
            {
                kurzSatzliste.ForEach(x => x.Buchungstext += " | Prüfsumme inkorrekt");
                Daten.Protokoll.AppendLine($"Die Prüfsumme für die Dokumentennummer {buchungen.First().DOCNUM} ist inkorrekt.");
            }

            Daten.AddisonBuchungen.AddRange(kurzSatzliste);
        }

        /// <summary>
        /// Books an SL document. The debit account comes from COREXTRE_2 only when POSTTYPE is "A"
        /// and ACTYPE is not empty; otherwise it comes from EXTREFEX. This handler has no check-sum
        /// step, so unbalanced SL documents are neither marked nor logged.
        /// </summary>
        private void VerarbeiteSlBuchungen(List<ModelsCS.GlobalRalvitixApi.ImportFormate.KeyloopBuchungen> buchungen)
        {
            var kurzSatzliste = buchungen
                .Where(x => x.BASEVAL != decimal.Zero)
                .Select(x =>
                {
                    var buchung = new AddisonBuchungssatz();
                    buchung.SollKonto = KontoKorrektur(x.POSTTYPE == "A" && !string.IsNullOrEmpty(x.ACTYPE) ? x.COREXTRE_2 : x.EXTREFEX);
                    buchung.HabenKonto = HILFSKONTO;
                    // Unlike the other handlers, the narrative goes into Beleg1 and the document
                    // number moves to Beleg2.
                    buchung.Beleg1 = x.NARRATIV;
                    buchung.Beleg2 = x.DOCNUM.ToString();
                    buchung.Betrag = x.BASEVAL;
                    buchung.Buchungsschluessel = string.Empty;
                    buchung.Buchungstext = $"Sachverhalt SL | Dokumentennummer: {x.DOCNUM} | Buchungstext: {x.NARRATIV}";
                    buchung.Kosten1 = x.Make + x.Location + x.Origin_Of_sale + x.Sales_channel + x.Cost_carrier;
                    buchung.Kosten2 = x.EXTREFCC;
                    buchung.BelegDatum = x.POSTDATE.ToString("dd.MM.yyyy");
                    buchung.BuchungsDatum = x.POSTDATE.ToString("dd.MM.yyyy");
                    return buchung;
                }).ToList();

            Daten.AddisonBuchungen.AddRange(kurzSatzliste);
        }

        /// <summary>
        /// Books a PC document the same way as SM: net BASEVAL, debit account from EXTREFEX, empty
        /// tax key, plus the same gross check sum with 0.01 tolerance.
        /// </summary>
        private void VerarbeitePcBuchungen(List<ModelsCS.GlobalRalvitixApi.ImportFormate.KeyloopBuchungen> buchungen)
        {
            var kurzSatzliste = buchungen
                .Where(x => x.BASEVAL != decimal.Zero)
                .Select(x =>
                {
                    var buchung = new AddisonBuchungssatz();
                    buchung.SollKonto = KontoKorrektur(x.EXTREFEX);
                    buchung.HabenKonto = HILFSKONTO;
                    buchung.Beleg1 = x.DOCNUM.ToString();
                    buchung.Betrag = x.BASEVAL;
                    buchung.Buchungsschluessel = string.Empty;
                    buchung.Buchungstext = $"Sachverhalt PC | Dokumentennummer: {x.DOCNUM} | Buchungstext: {x.NARRATIV}";
                    buchung.Kosten1 = x.Make + x.Location + x.Origin_Of_sale + x.Sales_channel + x.Cost_carrier;
                    buchung.Kosten2 = x.EXTREFCC;
                    buchung.BelegDatum = x.POSTDATE.ToString("dd.MM.yyyy");
                    buchung.BuchungsDatum = x.POSTDATE.ToString("dd.MM.yyyy");
                    return buchung;
                }).ToList();

            // Prüfen ob die Gesamtsumme null sein sollte
            var prüfSumme = buchungen.Sum(x => x.BASEVAL + x.BASEVAT);
            if (Math.Abs(prüfSumme) > 0.01m)
            {
                kurzSatzliste.ForEach(x => x.Buchungstext += " | Prüfsumme inkorrekt");
                Daten.Protokoll.AppendLine($"Die Prüfsumme für die Dokumentennummer {buchungen.First().DOCNUM} ist inkorrekt.");
            }

            Daten.AddisonBuchungen.AddRange(kurzSatzliste);
        }

        /// <summary>
        /// Cuts account numbers of seven or more characters down to their first four characters,
        /// for example "8400123" becomes "8400". One listed value is mapped to
        /// BESTANDSKONTO_UNERLEDIGT instead. Shorter values such as "1200" are returned unchanged.
        /// Values coming from ParseLine are never null, since each field is the result of Trim.
        /// </summary>
        internal static string KontoKorrektur(string konto)
        {
            if (konto.Length >= 7)
            {
                if (konto == "3410777")
                {
                    return BESTANDSKONTO_UNERLEDIGT;
                }
                else
                {
                    return konto.Substring(0, 4);
                }
            }
            else
            {
                return konto;
            }
        }

        /// <summary>
        /// Returns the tax key for an exact, case-sensitive VATCODE/VATGROUP match in steuerliste.
        /// An unknown pair, or an empty code or group, gives an empty string rather than an error.
        /// </summary>
        internal static string GetSteuerschluessel(string code, string gruppe)
        {
            var eintrag = steuerliste.FirstOrDefault(x => x.Code == code && x.Gruppe == gruppe);
            return eintrag?.Steuerschluessel ?? string.Empty;
        }

        /// <summary>
        /// Turns one export line into a record. Double quotes are removed everywhere in the line
        /// before splitting at '|', and every field is trimmed. Numeric and date fields go through
        /// the tolerant helpers below, so malformed values become defaults instead of exceptions.
        /// Only a blank line (null result) and a too-short line (FormatException) are treated
        /// differently.
        /// </summary>
        internal static ModelsCS.GlobalRalvitixApi.ImportFormate.KeyloopBuchungen ParseLine(string line)
        {
            if (string.IsNullOrWhiteSpace(line)) return null;

            // Entfernen der Anführungszeichen und Aufteilen an den Pipes
            string[] values = line.Replace("\"", string.Empty).Split('|');

            // 114 pipes give 115 values, the minimum accepted. Any values past index 114 are
            // ignored, so longer lines are still read.
            if (values.Length < 115) // 114 Felder + "Ende" Feld
                throw new FormatException($"Die Zeile hat nicht die erwartete Anzahl an Feldern für KeyloopBuchungen. Erwartet: 115, Vorhanden: {values.Length}\nZeile:\n{line}");

            ModelsCS.GlobalRalvitixApi.ImportFormate.KeyloopBuchungen buchungsbeleg = new ModelsCS.GlobalRalvitixApi.ImportFormate.KeyloopBuchungen
            {
                COMPANY = values[0].Trim(),
                DBTYPE = ParseInteger(values[1].Trim()),
                BATCH = ParseInteger(values[2].Trim()),
                ITEM = ParseInteger(values[3].Trim()),
                SEQUENCE = ParseInteger(values[4].Trim()),
                TRUEMOD = values[5].Trim(),
                TRUECOMP = values[6].Trim(),
                ORIGIN = values[7].Trim(),
                ACCOMP = values[8].Trim(),
                DOCNUM = ParseInteger(values[9].Trim()),
                POSTDATE = ParseDateTime(values[10].Trim()),
                DOCDATE = ParseDateTime(values[11].Trim()),
                DUEDATE = ParseDateTime(values[12].Trim()),
                JNLCLASS = values[13].Trim(),
                JOURTYPE = values[14].Trim(),
                DOCDESC = values[15].Trim(),
                POSTTYPE = values[16].Trim(),
                LINETYPE = values[17].Trim(),
                VATGROUP = values[18].Trim(),
                VATCODE = values[19].Trim(),
                BASEVAL = ParseDecimal(values[20].Trim()),
                BASEVAT = ParseDecimal(values[21].Trim()),
                CURRENCY = values[22].Trim(),
                CURRVAL = ParseDecimal(values[23].Trim()),
                CURRVAT = ParseDecimal(values[24].Trim()),
                COSTCENT = ParseInteger(values[25].Trim()),
                EXPENSE = ParseInteger(values[26].Trim()),
                ORIGINV = ParseInteger(values[27].Trim()),
                SLPLAC = values[28].Trim(),
                ACTYPE = values[29].Trim(),
                MKTYPE = values[30].Trim(),
                MKMAGIC = ParseInteger(values[31].Trim()),
                CUSTREF = values[32].Trim(),
                MISCREF = values[33].Trim(),
                NARRATIV = values[34].Trim(),
                REFERENC = values[35].Trim(),
                SUFFIX = values[36].Trim(),
                BUYBACK = values[37].Trim(),
                CHASSIS = values[38].Trim(),
                FACTORY = values[39].Trim(),
                ORDERNO = values[40].Trim(),
                REGNO = values[41].Trim(),
                VEHICLE = values[42].Trim(),
                TRADEPAR = values[43].Trim(),
                VALDATE = ParseDateTime(values[44].Trim()),
                PARTNO = values[45].Trim(),
                PARTDESC = values[46].Trim(),
                PARTQTY = ParseDecimal(values[47].Trim()),
                PARTCOST = ParseDecimal(values[48].Trim()),
                PARTGRN = values[49].Trim(),
                SALESEXE_1 = values[50].Trim(),
                SALESEXE_2 = values[51].Trim(),
                SALESEXE_3 = values[52].Trim(),
                SALESEXE_4 = values[53].Trim(),
                EXTREF_1 = values[54].Trim(),
                EXTREF_2 = values[55].Trim(),
                EXTREF_3 = values[56].Trim(),
                EXTREFCC = values[57].Trim(),
                EXTREFEX = values[58].Trim(),
                PAYMCODE = values[59].Trim(),
                PAYREFA = values[60].Trim(),
                PAYREFN = ParseInteger(values[61].Trim()),
                EMCURCY = values[62].Trim(),
                EMVATCD = values[63].Trim(),
                EMSLPLAT = values[64].Trim(),
                EMTERMSC = values[65].Trim(),
                EMJOURTC = values[66].Trim(),
                CASHNAME = values[67].Trim(),
                CASHSID = values[68].Trim(),
                CFCODE = ParseInteger(values[69].Trim()),
                CASHSTR = values[70].Trim(),
                CASHCTRY = values[71].Trim(),
                CASHPC = values[72].Trim(),
                CASHCITY = values[73].Trim(),
                CORORIG = values[74].Trim(),
                CORLINTY = values[75].Trim(),
                CORACC = values[76].Trim(),
                CORACTYP = values[77].Trim(),
                COREXTRE_1 = values[78].Trim(),
                COREXTRE_2 = values[79].Trim(),
                COREXTRE_3 = values[80].Trim(),
                AOIDATE = ParseDateTime(values[81].Trim()),
                ENTRYTYP = values[82].Trim(),
                RECID = values[83].Trim(),
                UEDATA05_1 = values[84].Trim(),
                UEDATA05_2 = values[85].Trim(),
                UEDATA05_3 = values[86].Trim(),
                UEDATA05_4 = values[87].Trim(),
                UEDATA05_5 = values[88].Trim(),
                UEDATA05_6 = values[89].Trim(),
                UEDATA05_7 = values[90].Trim(),
                UEDATA05_8 = values[91].Trim(),
                UEDATA05_9 = values[92].Trim(),
                UEDATA05_10 = values[93].Trim(),
                UEDATA10_1 = values[94].Trim(),
                UEDATA10_2 = values[95].Trim(),
                UEDATA10_3 = values[96].Trim(),
                UEDATA10_4 = values[97].Trim(),
                UEDATA10_5 = values[98].Trim(),
                UEDATA15_1 = values[99].Trim(),
                UEDATA15_2 = values[100].Trim(),
                UEDATA15_3 = values[101].Trim(),
                UEDATA15_4 = values[102].Trim(),
                UEDATA15_5 = values[103].Trim(),
                UEDATA20_1 = values[104].Trim(),
                UEDATA20_2 = values[105].Trim(),
                UEDATA20_3 = values[106].Trim(),
                UEDATA20_4 = values[107].Trim(),
                UEDATA20_5 = values[108].Trim(),
                Make = values[109].Trim(),
                Location = values[110].Trim(),
                Origin_Of_sale = values[111].Trim(),
                Sales_channel = values[112].Trim(),
                Cost_carrier = values[113].Trim(),
                Ende = values[114].Trim()
            };

            return buchungsbeleg;
        }

        /// <summary>
        /// Blank input gives 0. Non-numeric or out-of-range text also gives 0, because TryParse
        /// sets the out value to 0 when it fails and its result is not checked.
        /// </summary>
        private static int ParseInteger(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return 0;
            int.TryParse(s, out int result);
            return result;
        }

        /// <summary>
        /// Expects exactly an eight-digit year-month-day string with no separators. Blank input and
        /// any string that does not match the format both give DateTime.MinValue.
        /// </summary>
        private static DateTime ParseDateTime(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return DateTime.MinValue;
            DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result);
            return result;
        }

        /// <summary>
        /// Uses the invariant culture, so the point is the decimal separator and a comma is read as
        /// a thousands separator: "-1,234.50" gives -1234.50. Blank or unparsable text gives 0.
        /// </summary>
        private static decimal ParseDecimal(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return decimal.Zero;
            decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal result);
            return result;
        }
    }
}
