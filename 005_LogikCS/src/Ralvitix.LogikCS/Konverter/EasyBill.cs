/*
 * Turns delimited export files into booking records and collects them in the shared Daten
 * container. There are three readers: sales rows, payment rows of the same column layout, and
 * payment rows of a second layout that carry a status column. Each constructor reads the file
 * first and calls InnerDatevDatenErstellen only if no row set its _dateiUebersprungen flag. Each
 * reader cleans the file with ToolsAllgemein.CleanDateiInhalt, parses the cleaned stream with
 * TextFieldParser using the configured delimiter, and checks each row's date against a fiscal
 * year. It then picks accounts by payment type or status and appends one booking per accepted row.
 * When a row aborts the file, bookings already appended by earlier rows stay in Daten.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Microsoft.VisualBasic.FileIO;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.LogikCS.Tools;
using Enumerations = Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// Reads sales rows. Field 5 is the date, field 9 the amount and field 23 the payment type.
    /// Field 3 or field 1 gives the document reference, and fields 22 and 25 are passed to
    /// HabenErmittler for the credit side.
    /// </summary>
    public class EasyBillErloese : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by any row that aborts the file; the constructor reads it to suppress
        /// InnerDatevDatenErstellen.
        /// </summary>
        private bool _dateiUebersprungen = false;

        /// <summary>
        /// The order matters: the file must be read before the flag can decide whether output is
        /// created.
        /// </summary>
        public EasyBillErloese(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }



        /// <summary>
        /// Produces one booking per row. An unparsable date skips only that row with a warning. A
        /// missing fiscal year or an unknown payment type sets the skip flag and stops reading, so
        /// the remaining rows are never looked at.
        /// </summary>
        public void InnerReadFromFile()
        {
            TextFieldParser tfp;
            // The cleaned content is read back through the writer's BaseStream. This reader passes
            // the quote character in addition to the marker the payment readers pass.
            StreamWriter sw = ToolsAllgemein.CleanDateiInhalt(_parser, new[] { "~~", "\"" });
            // Mappt den Originaldateinamen (ohne Extension) bzw. die Belegnummer
            // auf den Dateinamen in der Warteschlange.
            Dictionary<string, string> quellDateinamenNach = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // This flag gates both the queue lookup below and attaching a document index entry to
            // each booking; without it the dictionary stays empty.
            bool istBmdZielSystem = InnerErmittleIstBmdZielSystem();

            if (istBmdZielSystem)
            {
                try
                {
                    // Only queue documents that belong to the file currently being parsed are
                    // considered.
                    List<WarteschlangeBelege> quellDateien = _entities.WarteschlangeBelege
                        .Where(b => b.WarteschlangeId == _parser.AktuelleDatei.Id).ToList();

                    // Entries without a queue file name are ignored. A key built from the original
                    // file name overwrites any earlier value, while a document-number key is added
                    // only if absent. So for an entry whose original is "R-100.pdf" and whose
                    // number is also "R-100", key "R-100" maps to that entry's queue file name.
                    foreach (WarteschlangeBelege quelle in quellDateien)
                    {
                        if (string.IsNullOrEmpty(quelle.Dateiname))
                            continue;
                        if (!string.IsNullOrEmpty(quelle.DateinameOriginal))
                            quellDateinamenNach[Path.GetFileNameWithoutExtension(quelle.DateinameOriginal)] = quelle.Dateiname;
                        if (!string.IsNullOrEmpty(quelle.BelegNummer) && !quellDateinamenNach.ContainsKey(quelle.BelegNummer))
                            quellDateinamenNach[quelle.BelegNummer] = quelle.Dateiname;
                    }
                }
                catch (Exception ex)
                {
                    // A load failure is only a warning: the dictionary stays empty, rows are still
                    // booked, but none receives a document link.
                    InnerLog("EasyBillErloese: WarteschlangeBelege nicht ladbar: " + ex.Message, Enumerations.FehlerArten.Warnung);
                }
            }

            // The parser reads the cleaned stream with the file's encoding and the configured
            // delimiter.
            using (tfp = new TextFieldParser(sw.BaseStream, _parser.Encoding))
            {
                tfp.TextFieldType = FieldType.Delimited;
                tfp.Delimiters = new string[] { _parser.ParserTrenner };

                while (!tfp.EndOfData)
                {
                    // The per-row list only ever holds this row's single booking.
                    List<AddisonBuchungssatz> addisonbuchungssaetze = new List<AddisonBuchungssatz>();
                    AddisonBuchungssatz ab = new AddisonBuchungssatz();
                    string[] f = tfp.ReadFields();

                    // Rows with five or fewer fields give an empty date text here instead of an
                    // index exception.
                    string verkaufsDatumText = f.Length <= 5 ? string.Empty : (f[5]?.Trim() ?? string.Empty);
                    bool verkaufsDatumParsbar = false;
                    DateTime verkaufsDatum = DatumsHelfer.DatumParsen(verkaufsDatumText, ref verkaufsDatumParsbar, _parser, "de-DE");
                    // Unlike the payment readers, a bad date here skips just this row and keeps
                    // reading.
                    if (!verkaufsDatumParsbar)
                    {
                        InnerLog("Ungültiges Datum '" + verkaufsDatumText + "' in " + _parser.AktuelleDatei.DateiNameOriginal + ". Zeile wird übersprungen.", Enumerations.FehlerArten.Warnung);
                        continue;
                    }
                    // A date outside every fiscal year aborts the whole file, because accounts are
                    // looked up per date below.
                    if (!_kontenErmittler.HatWirtschaftsjahr(verkaufsDatum))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {verkaufsDatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", Enumerations.FehlerArten.Fehler);
                        _dateiUebersprungen = true;
                        return;
                    }

                    // Field 22 is handed unchanged to HabenErmittler as the third country value.
                    string bmdLand = f[22];
                    // Both country values are looked up from field 6. SingleOrDefault throws if
                    // two countries share a code, and with no match both fall back to DE together.
                    Land land = AlleLaender.SingleOrDefault(l => l.IsoCode2 == f[6]);
                    Land buchungsland = AlleLaender.SingleOrDefault(l => l.IsoCode2 == f[6]);
                    if (land == null)
                    {
                        //als Standardwert gilt hier Deutschland, da der wichtigste Markt, weil im Sitzstaat des Unternehmens gelegen, der heimische Markt ist
                        land = AlleLaender.Single(l => l.IsoCode2 == "DE");
                        buchungsland = AlleLaender.Single(l => l.IsoCode2 == "DE");
                    }

                    // The booking dates are reformatted to dd.MM.yyyy from field 5 via
                    // DatumsTools, separately from the date validated above.
                    ab.BelegDatum = Tools.DatumsTools.TryParse(f[5], "de").ToString("dd.MM.yyyy");
                    ab.BuchungsDatum = Tools.DatumsTools.TryParse(f[5], "de").ToString("dd.MM.yyyy");
                    ab.Buchungsschluessel = f[25];
                    ab.Waehrung = f[11];
                    // Dots become commas before decimal.Parse, which uses the current culture; for
                    // example "19.99" is parsed as "19,99".
                    ab.Betrag = decimal.Parse(f[9].Replace(".", ","));
                    ab.UmsatzSteuerId = f[23];
                    // Field 23 fills both the VAT id and the payment type in this text, and the
                    // switch below reads that same field.
                    ab.Buchungstext = $"{f[4]} | Datum: {f[5]} | Rechnungsland: {f[13]} | Versandland: {f[16]} | Versandziel: {f[14]} | TransaktionsID: {f[24]} | Zahlungsart: {f[23]}";

                    // The document name is field 3 without its extension. If that is empty, the
                    // document number falls back to field 1. For example, "Rechnung_4711.pdf"
                    // gives name and number "Rechnung_4711", while an empty field 3 with field 1
                    // "4711" gives number "4711" and no name, so no link is made.
                    string buchungsBelegRef = f.Length <= 3 ? string.Empty : (f[3]?.Trim() ?? string.Empty);
                    string aktiverBelegName = Path.GetFileNameWithoutExtension(buchungsBelegRef);
                    string aktiverBelegNummer = !string.IsNullOrEmpty(aktiverBelegName) ? aktiverBelegName : (f.Length <= 1 ? string.Empty : (f[1]?.Trim() ?? string.Empty));

                    // A link needs all four: the target-system flag, a document name, a match in
                    // the queue lookup and the queue file actually present in the outgoing
                    // documents folder.
                    if (istBmdZielSystem
                        && !string.IsNullOrEmpty(aktiverBelegName)
                        && quellDateinamenNach.TryGetValue(aktiverBelegName, out string quellBereinigtDateiname)
                        && File.Exists(Path.Combine(_parser.WarteschlangenPfade.AusgangsBelege, quellBereinigtDateiname)))
                    {
                        // Index entries are matched case-insensitively on the name plus ".pdf", so
                        // several rows that point to the same document reuse one entry.
                        string aktiverBelegKlarname = aktiverBelegName + ".pdf";
                        BelegIndex aktiverBelegEintrag = Daten.ExportPaket.XmlBelegIndex
                            .FirstOrDefault(x => string.Equals(x.BelegName, aktiverBelegKlarname, StringComparison.OrdinalIgnoreCase));
                        if (aktiverBelegEintrag == null)
                        {
                            aktiverBelegEintrag = new BelegIndex
                            {
                                BelegName = aktiverBelegKlarname,
                                QuellDateiname = quellBereinigtDateiname,
                            };
                            Daten.ExportPaket.XmlBelegIndex.Add(aktiverBelegEintrag);
                        }
                        // The booking refers to the document through the index entry's Guid rather
                        // than its file name.
                        ab.BelegName = $"BEDI {aktiverBelegEintrag.Guid}";
                    }

                    // The payment type selects which account property supplies the debit account
                    // and which field becomes Beleg1; every accepted case ends in HabenErmittler
                    // for the credit side.
                    switch (f[23].Trim().ToLower())
                    {
                        case "paypal":

                            ab.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoPaypal", verkaufsDatum).ToString());
                            // For PayPal rows Beleg1 comes from field 24, which the booking text
                            // labels as transaction id; the other cases use field 0.
                            ab.Beleg1 = f[24];
                            ab.Beleg2 = aktiverBelegNummer;
                            // Bei Retouren (return-Transaktionen) muss der Betrag negativ sein
                            if (f[4].ToLower().Contains("return"))
                            {
                                // hier wird für Retouren einfach der Betrag mit negativem Vorzeichen versehen, der Rest bleibt unverändert
                                ab.Betrag = -decimal.Parse(f[9].Replace(".", ","));
                            }

                            // Field 25 is parsed here without the dot replacement used for
                            // amounts, so its result depends only on the current culture.
                            HabenErmittler.ErgaenzeHabenseite(ab, decimal.Parse(f[25]), land, buchungsland, bmdLand);

                            break;

                        // These four card and wallet types all book against the same debit account
                        // property.
                        case "klarna":
                        case "credit card":
                        case "card":
                        case "gift_card":

                            ab.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoShopify", verkaufsDatum).ToString());
                            ab.Beleg1 = f[0];
                            ab.Beleg2 = aktiverBelegNummer;
                            // Bei Retouren (return-Transaktionen) muss der Betrag negativ sein
                            if (f[4].ToLower().Contains("return"))
                            {
                                // hier wird für Retouren einfach der Betrag mit negativem Vorzeichen versehen, der Rest bleibt unverändert
                                ab.Betrag = -decimal.Parse(f[9].Replace(".", ","));
                            }

                            HabenErmittler.ErgaenzeHabenseite(ab, decimal.Parse(f[25]), land, buchungsland, bmdLand);
                            break;

                        // An empty payment type is treated like a manual entry and uses the
                        // generic debit account property.
                        case "":
                        case "manual":
                            ab.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKonto", verkaufsDatum).ToString());
                            ab.Beleg1 = f[0];
                            ab.Beleg2 = aktiverBelegNummer;
                            // Bei Retouren (return-Transaktionen) muss der Betrag negativ sein
                            if (f[4].ToLower().Contains("return"))
                            {
                                // hier wird für Retouren einfach der Betrag mit negativem Vorzeichen versehen, der Rest bleibt unverändert
                                ab.Betrag = -decimal.Parse(f[9].Replace(".", ","));
                            }

                            HabenErmittler.ErgaenzeHabenseite(ab, decimal.Parse(f[25]), land, buchungsland, bmdLand);
                            break;
                        // An unlisted payment type stops the file at this row; earlier rows remain
                        // in Daten.AddisonBuchungen.
                        default:
                            {
                                InnerLog("Der Sachverhalt " + f[23].Trim() + " in " + _parser.AktuelleDatei.DateiNameOriginal + " wurde nicht programmiert. Datei wird uebersprungen.", Enumerations.FehlerArten.Fehler);
                                _dateiUebersprungen = true;
                                return;
                            }
                    }
                    // Only AddisonBuchungen grows here; unlike the payment readers, this reader
                    // adds nothing to Buchungsstapel or DatumsListe.
                    addisonbuchungssaetze.Add(ab);
                    if (addisonbuchungssaetze.Count > 0)
                    {
                        Daten.AddisonBuchungen.AddRange(addisonbuchungssaetze);
                    }
                }
            }

        }

    }
    /// <summary>
    /// Reads payment rows. Field 4 is the date, field 3 the amount, field 5 the payment type, and
    /// fields 7 and 1 are the document references.
    /// </summary>
    public class EasyBillZahlungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by any row that aborts the file; the constructor checks it before creating output.
        /// </summary>
        private bool _dateiUebersprungen = false;

        /// <summary>
        /// Reading must finish before the flag decides whether InnerDatevDatenErstellen runs.
        /// </summary>
        public EasyBillZahlungen(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }




        /// <summary>
        /// Here every date failure aborts the file. Each accepted row sets both accounts directly,
        /// rows with a zero amount are dropped, and three shared collections are filled in
        /// parallel.
        /// </summary>
        public void InnerReadFromFile()
        {
            TextFieldParser tfp;
            // Only the "~~" marker is passed to the cleaning step here.
            StreamWriter sw = ToolsAllgemein.CleanDateiInhalt(_parser, new[] { "~~" });

            using (tfp = new TextFieldParser(sw.BaseStream, _parser.Encoding))
            {
                tfp.TextFieldType = FieldType.Delimited;
                tfp.Delimiters = new string[] { _parser.ParserTrenner };
                while (!tfp.EndOfData)
                {
                    List<AddisonBuchungssatz> addisonbuchungssaetze = new List<AddisonBuchungssatz>();
                    AddisonBuchungssatz ab = new AddisonBuchungssatz();
                    string[] f = tfp.ReadFields();

                    // DateTime.MinValue is treated as the parse-failure result of
                    // DatumsTools.TryParse.
                    DateTime zahlDatum = Tools.DatumsTools.TryParse(f[4], "de");

                    if (zahlDatum == DateTime.MinValue)
                    {
                        InnerLog("Ungültiges Datum '" + f[4] + "' in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", Enumerations.FehlerArten.Fehler);
                        _dateiUebersprungen = true;
                        return;
                    }
                    if (!_kontenErmittler.HatWirtschaftsjahr(zahlDatum))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {zahlDatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", Enumerations.FehlerArten.Fehler);
                        _dateiUebersprungen = true;
                        return;
                    }

                    // All three booking dates come from field 4 and are formatted as dd.MM.yyyy.
                    ab.LeistungsDatum = Tools.DatumsTools.TryParse(f[4], "de").ToString("dd.MM.yyyy");
                    ab.BuchungsDatum = Tools.DatumsTools.TryParse(f[4], "de").ToString("dd.MM.yyyy");
                    ab.BelegDatum = Tools.DatumsTools.TryParse(f[4], "de").ToString("dd.MM.yyyy");
                    // The dot-to-comma replacement makes parsing depend on the current culture;
                    // each case below repeats this same parse.
                    ab.Betrag = decimal.Parse(f[3].Replace(".", ","));
                    // Field 5 appears as both Datum and Zahlungsart in this text.
                    ab.Buchungstext = $"{f[0]} | Datum: {f[5]} | TransaktionsID: {f[7]} | Zahlungsart: {f[5]}";

                    ab.Beleg1 = f[7];
                    ab.Beleg2 = f[1];

                    // PayPal maps to sollKontoPaypal and Bank_PayPal. Klarna and card types map to
                    // sollKontoShopify and Bank_Shopify, while empty or manual map to sollKonto
                    // and Bank_Shopify. Only the debit account is padded, and gift_card is not
                    // accepted here.
                    switch (f[5].Trim().ToLower())
                    {
                        case "paypal":
                            ab.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoPaypal", zahlDatum).ToString());
                            ab.HabenKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", zahlDatum).ToString();
                            ab.Betrag = decimal.Parse(f[3].Replace(".", ","));
                            break;

                        case "klarna":

                            ab.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoShopify", zahlDatum).ToString());
                            ab.HabenKonto = _kontenErmittler.GetKontoByProperty("Bank_Shopify", zahlDatum).ToString();
                            ab.Betrag = decimal.Parse(f[3].Replace(".", ","));
                            break;

                        case "credit card":
                        case "card":
                            ab.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoShopify", zahlDatum).ToString());
                            ab.HabenKonto = _kontenErmittler.GetKontoByProperty("Bank_Shopify", zahlDatum).ToString();
                            ab.Betrag = decimal.Parse(f[3].Replace(".", ","));
                            break;

                        case "":
                        case "manual":
                            ab.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKonto", zahlDatum).ToString());
                            ab.HabenKonto = _kontenErmittler.GetKontoByProperty("Bank_Shopify", zahlDatum).ToString();
                            ab.Betrag = decimal.Parse(f[3].Replace(".", ","));
                            break;

                        // An unlisted payment type aborts the file before the zero-amount check,
                        // so it aborts even for a zero row.
                        default:
                            {
                                InnerLog("Der Sachverhalt " + f[5].Trim() + " in " + _parser.AktuelleDatei.DateiNameOriginal + " wurde nicht programmiert. Datei wird uebersprungen.", Enumerations.FehlerArten.Fehler);
                                _dateiUebersprungen = true;
                                return;
                            }
                    }
                    // Zero-amount rows are dropped without a log entry, after their accounts were
                    // already looked up.
                    if (ab.Betrag == 0M)
                        continue;

                    addisonbuchungssaetze.Add(ab);
                    if (addisonbuchungssaetze.Count > 0)
                    {
                        // Each kept row adds one element to each of the three collections, keeping
                        // them index-aligned. The date list re-parses the dd.MM.yyyy BelegDatum
                        // with the "de" setting.
                        Daten.Buchungsstapel.AddRange(addisonbuchungssaetze.Select(p => p.DatevBuchungsstapel).ToArray());
                        Daten.AddisonBuchungen.AddRange(addisonbuchungssaetze);
                        Daten.DatumsListe.AddRange(addisonbuchungssaetze.Select(p => Tools.DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                    }
                }
            }

        }
    }

    /// <summary>
    /// Reads payment rows with a status column. Field 5 is the sale date, field 8 the amount, field
    /// 7 an optional settlement date, field 13 the transaction code and field 14 the status.
    /// </summary>
    public class EasyCreditZahlungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by any row that aborts the file; the constructor checks it before creating output.
        /// </summary>
        private bool _dateiUebersprungen = false;

        /// <summary>
        /// Reading must finish before the flag decides whether InnerDatevDatenErstellen runs.
        /// </summary>
        public EasyCreditZahlungen(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }


        /// <summary>
        /// Dates get a three-step fallback parse, and every failure aborts the file. The status
        /// picks the accounts, zero amounts are dropped, and kept rows fill the same three
        /// collections as the other payment reader.
        /// </summary>
        public void InnerReadFromFile()
        {
            TextFieldParser tfp;
            StreamWriter sw = ToolsAllgemein.CleanDateiInhalt(_parser, new[] { "~~" });

            using (tfp = new TextFieldParser(sw.BaseStream, _parser.Encoding))
            {
                tfp.TextFieldType = FieldType.Delimited;
                tfp.Delimiters = new string[] { _parser.ParserTrenner };
                while (!tfp.EndOfData)
                {
                    List<AddisonBuchungssatz> addisonbuchungssaetze = new List<AddisonBuchungssatz>();
                    AddisonBuchungssatz ab = new AddisonBuchungssatz();
                    string[] f = tfp.ReadFields();

                    // Datum zuerst deutsch, dann englisch, zuletzt über DatumsTools parsen.
                    // Unparsbares oder leeres Datum bricht den gesamten Parse ab — explizit prüfen.
                    string verkaufsDatumText = f.Length <= 5 ? string.Empty : (f[5]?.Trim() ?? string.Empty);
                    DateTime verkaufsDatum;
                    bool verkaufsDatumParsbar = false;
                    // An empty date text skips both culture parses and leaves MinValue, so only
                    // the DatumsTools fallback can still accept it.
                    if (!string.IsNullOrEmpty(verkaufsDatumText))
                    {
                        verkaufsDatumParsbar = DateTime.TryParse(verkaufsDatumText, new CultureInfo("de-DE"),
                            DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite |
                            DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal, out verkaufsDatum);
                    }
                    else
                    {
                        verkaufsDatum = DateTime.MinValue;
                    }
                    // English parsing is tried only when German parsing failed on a non-empty
                    // text.
                    if (!verkaufsDatumParsbar && !string.IsNullOrEmpty(verkaufsDatumText))
                    {
                        verkaufsDatumParsbar = DateTime.TryParse(verkaufsDatumText, new CultureInfo("en-US"),
                            DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite |
                            DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal, out verkaufsDatum);
                    }
                    if (!verkaufsDatumParsbar)
                    {
                        // An exception from DatumsTools counts as a failed parse rather than
                        // stopping the reader.
                        try
                        {
                            verkaufsDatum = Tools.DatumsTools.TryParse(verkaufsDatumText, "de");
                            // MinValue is taken as the failure marker of DatumsTools.TryParse.
                            verkaufsDatumParsbar = verkaufsDatum > DateTime.MinValue;
                        }
                        catch
                        {
                            verkaufsDatumParsbar = false;
                        }
                    }
                    if (!verkaufsDatumParsbar)
                    {
                        InnerLog("Ungültiges Datum '" + verkaufsDatumText + "' in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", Enumerations.FehlerArten.Fehler);
                        _dateiUebersprungen = true;
                        return;
                    }
                    if (!_kontenErmittler.HatWirtschaftsjahr(verkaufsDatum))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {verkaufsDatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", Enumerations.FehlerArten.Fehler);
                        _dateiUebersprungen = true;
                        return;
                    }

                    // Field 7 is optional. It is parsed German first, then English, and stays an
                    // empty string if missing or unparsable; the result fills LeistungsDatum and
                    // the Abrechnungsdatum part of the text.
                    string cancelledRaw = f.Length > 7 ? (f[7]?.Trim() ?? string.Empty) : string.Empty;
                    string cancelledAt = string.Empty;
                    if (!string.IsNullOrEmpty(cancelledRaw))
                    {
                        bool ok = DateTime.TryParse(cancelledRaw, new CultureInfo("de-DE"),
                            DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite |
                            DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal, out var cd);
                        if (!ok)
                            ok = DateTime.TryParse(cancelledRaw, new CultureInfo("en-US"),
                                DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite |
                                DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal, out cd);
                        // Only a successfully parsed date above MinValue is formatted; otherwise
                        // cancelledAt stays empty.
                        if (ok && cd > DateTime.MinValue)
                            cancelledAt = cd.ToString("dd.MM.yyyy");
                    }

                    // Field 13 serves as Beleg2, BelegName and the transaction code in the text;
                    // field 1 is trimmed for Beleg1 but used untrimmed in the text.
                    ab.Beleg1 = f[1].Trim();
                    ab.Beleg2 = f[13];
                    // The amount uses the same dot-to-comma, current-culture parse as the other
                    // readers.
                    ab.Betrag = decimal.Parse(f[8].Replace(".", ","));
                    ab.BuchungsDatum = verkaufsDatum.ToString("dd.MM.yyyy");
                    ab.LeistungsDatum = cancelledAt;
                    ab.BelegDatum = verkaufsDatum.ToString("dd.MM.yyyy");
                    ab.BelegName = f[13];
                    ab.Buchungstext = $"Status: {f[14]}, Bestellnummer: {f[1]}, Abrechnungsdatum: {cancelledAt} Betrag: {f[8]}, Transaktionscode: {f[13]}";

                    // The status is passed through Strings.KonvertiereZuUtf8, trimmed and
                    // upper-cased. All three accepted statuses book the bank property on the debit
                    // side and the customer property on the credit side, both padded.
                    switch (Strings.KonvertiereZuUtf8(f[14]).Trim().ToUpper())
                    {
                        case "REPORT_CAPTURE":
                            ab.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollkontoBank", verkaufsDatum).ToString());
                            ab.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("Sollkonto", verkaufsDatum).ToString());
                            break;

                        case "IN_BILLING":

                            ab.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollkontoBank", verkaufsDatum).ToString());
                            ab.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("Sollkonto", verkaufsDatum).ToString());
                            break;

                        case "BILLED":
                            ab.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollkontoBank", verkaufsDatum).ToString());
                            ab.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("Sollkonto", verkaufsDatum).ToString());
                            break;

                        // Any other status aborts the file; bookings from earlier rows stay in
                        // Daten.
                        default:
                            {
                                InnerLog("Der Sachverhalt " + Strings.KonvertiereZuUtf8(f[14]).Trim() + " in " + _parser.AktuelleDatei.DateiNameOriginal + " wurde nicht programmiert. Datei wird uebersprungen.", Enumerations.FehlerArten.Fehler);
                                _dateiUebersprungen = true;
                                return;
                            }
                    }
                    // Zero amounts are dropped silently, after the status was checked.
                    if (ab.Betrag == 0M)
                        continue;
                    addisonbuchungssaetze.Add(ab);
                    if (addisonbuchungssaetze.Count > 0)
                    {
                        // Each kept row adds one aligned element to the booking batch, the booking
                        // list and the date list.
                        Daten.Buchungsstapel.AddRange(addisonbuchungssaetze.Select(p => p.DatevBuchungsstapel).ToArray());
                        Daten.AddisonBuchungen.AddRange(addisonbuchungssaetze);
                        Daten.DatumsListe.AddRange(addisonbuchungssaetze.Select(p => Tools.DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                    }
                }
            }

        }
    }
}
