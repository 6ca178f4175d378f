/*
 * Turns an Amazon settlement CSV into Addison booking records. The constructor runs
 * InnerReadFromFile, which finds the header row and feeds the remaining lines to a
 * TextFieldParser. It fixes the column layout from the first record via
 * AmazonFormatKonfig.Erkennen, then, per row, parses the date, checks the fiscal year and maps the
 * transaction type to one or two bookings appended to Daten.AddisonBuchungen. The chosen layout is
 * kept in _format, which ErmittleBetrag reads, so amounts are only parsed after detection. An
 * unknown layout, an unreadable date, a missing fiscal year, an unknown type or an exception while
 * building a booking sets _dateiUebersprungen and ends reading; the constructor then skips
 * InnerDatevDatenErstellen, while bookings from earlier rows stay in Daten.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic.FileIO;

using Ralvitix.DataCS;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;

using Ralvitix.LogikCS.Tools;
using Ralvitix.LogikCS;

using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;

namespace Ralvitix.LogikCS.Konverter
{
    public class AmazonTransaktion : DatevBase, IReaderBase
    {
        /// <summary>
        /// Amazon Statement-Formatkonfiguration nach erkanntem Spaltenschema (20/22, 23/25, 27/29 oder en-US).
        /// </summary>
        private struct AmazonFormatKonfig
        {
            public int FeldTyp;                  // Transaktionsart
            public int FeldBestellNr;            // Bestellnummer
            public int FeldBetrag;               // Betrag
            public int FeldBeschreibung;         // Beschreibung
            public System.Globalization.CultureInfo DatumKultur;  // Datumsformat
            public System.Globalization.CultureInfo BetragsKultur;// Betragsformat für decimal.Parse
            public int FeldGebuehren;            // Gebühren (0 = nicht vorhanden)
            public int FeldUmsaetze;             // Umsätze  (0 = nicht vorhanden)
            public int FeldVersandGutschrift;    // Versand-/Promotion-Gutschrift (0 = nicht vorhanden)
            public int FeldAbrechnungsnummer;    // Abrechnungsnummer (0 = nicht vorhanden)
            public bool NormalisiereBetrag;      // Minuszeichen/Dezimaltrenner normalisieren? (en-US: nein)
            /// <summary>
            /// Set to true by every branch of Erkennen that returns a layout; the unrecognised case
            /// returns a default struct whose column indices are all 0 and whose cultures are null,
            /// so callers must check this flag before using any other field.
            /// </summary>
            public bool Erkannt;

            /// <summary>
            /// Erkennt das Amazon-Statement-Format anhand der Spaltenanzahl (20/22/23/25/27/29 = de/DIN);
            /// sonst en-US, wenn das Datum an Position 3 einen Schrägstrich hat.
            /// </summary>
            public static AmazonFormatKonfig Erkennen(string[] feld)
            {
                // Only the first field is inspected for the month-first check; a missing or null
                // first field gives an empty string, which never counts as a US date.
                string datumsspaltenRoh = feld.Length > 0 ? feld[0]?.Trim() ?? string.Empty : string.Empty;

                // A slash at index 2 matches a date such as 01/15/2024, where the character at
                // index 2 is '/'; a de-DE date like 15.01.2024 has '.' there.
                bool istUsDatum = datumsspaltenRoh.Length > 2 && datumsspaltenRoh[2] == '/';

                var deutsch = new System.Globalization.CultureInfo("de-DE");

                // The column count alone picks the German layouts, so a row with 20, 22, 23, 25,
                // 27 or 29 fields is treated as German even if its date has a slash; the date test
                // only applies to other counts.
                switch (feld.Length)
                {
                    // Both counts share one column map; the fee and total columns differ between
                    // the three German groups, and the 27/29 layout also moves the revenue and
                    // shipping-credit columns.
                    case 20:
                    case 22:
                        return new AmazonFormatKonfig
                        {
                            FeldTyp = 2,             // 0-basiert: Spalte 3
                            FeldBestellNr = 3,       // 0-basiert: Spalte 4
                            FeldBeschreibung = 5,    // 0-basiert: Spalte 6
                            FeldAbrechnungsnummer = 1, // 0-basiert: Spalte 2
                            FeldUmsaetze = 12,         // 0-basiert: Spalte 13
                            FeldVersandGutschrift = 13,
                            FeldGebuehren = 15,        // 0-basiert: Spalte 16
                            FeldBetrag = 19,           // 0-basiert: Spalte 20
                            DatumKultur = deutsch,
                            BetragsKultur = deutsch,
                            NormalisiereBetrag = true,
                            Erkannt = true
                        };
                    case 23:
                    case 25:
                        return new AmazonFormatKonfig
                        {
                            FeldTyp = 2,
                            FeldBestellNr = 3,
                            FeldBeschreibung = 5,
                            FeldAbrechnungsnummer = 1,
                            FeldUmsaetze = 12,
                            FeldVersandGutschrift = 13,
                            FeldGebuehren = 18,        // 0-basiert: Spalte 19
                            FeldBetrag = 22,           // 0-basiert: Spalte 23
                            DatumKultur = deutsch,
                            BetragsKultur = deutsch,
                            NormalisiereBetrag = true,
                            Erkannt = true
                        };
                    case 27:
                    case 29:
                        return new AmazonFormatKonfig
                        {
                            FeldTyp = 2,
                            FeldBestellNr = 3,
                            FeldBeschreibung = 5,
                            FeldAbrechnungsnummer = 1,
                            FeldUmsaetze = 13,         // 0-basiert: Spalte 14
                            FeldVersandGutschrift = 15,
                            FeldGebuehren = 22,        // 0-basiert: Spalte 23
                            FeldBetrag = 26,           // 0-basiert: Spalte 27
                            DatumKultur = deutsch,
                            BetragsKultur = deutsch,
                            NormalisiereBetrag = true,
                            Erkannt = true
                        };
                    // Any other count with a slash date falls back to the en-US layout, which has
                    // no fee, revenue, shipping-credit or settlement-number columns, so the
                    // booking code uses the total column or leaves those parts out.
                    default:
                        if (istUsDatum)
                        {
                            // Amounts here are parsed with the invariant culture and without
                            // normalisation, so a value such as 1,234.50 keeps the comma as group
                            // separator and parses as 1234.50.
                            return new AmazonFormatKonfig
                            {
                                FeldTyp = 4,             // en-US: Typ
                                FeldBestellNr = 5,       // en-US: Order ID
                                FeldBetrag = 14,          // en-US: Total
                                FeldBeschreibung = 9,    // en-US: Order Description
                                DatumKultur = new System.Globalization.CultureInfo("en-US"),
                                BetragsKultur = System.Globalization.CultureInfo.InvariantCulture,
                                FeldGebuehren = 0, // keine Gebühren-/Umsatzspalten bei en-US
                                FeldUmsaetze = 0,
                                FeldVersandGutschrift = 0, // bei en-US nicht verfügbar
                                FeldAbrechnungsnummer = 0, // bei en-US nicht verfügbar
                                NormalisiereBetrag = false,
                                Erkannt = true
                            };
                        }
                        // Reached for any other count without a slash at index 2;
                        // InnerReadFromFile then logs an abort and skips the file.
                        return new AmazonFormatKonfig { Erkannt = false };
                }
            }
        }
        /// <summary>
        /// Assigned once from the first row with at least three fields and read by ErmittleBetrag
        /// and the booking branches; until then it is the default struct with Erkannt false.
        /// </summary>
        private AmazonFormatKonfig _format;

        /// <summary>
        /// Datumsformate in Prüfreihenfolge: bevorzugte Kultur zuerst, Fallback durch alle Standardkulturen.
        /// </summary>
        private static readonly System.Globalization.CultureInfo[] _datumsKulturenVersuchsreihenfolge = new[]
        {
            new System.Globalization.CultureInfo("de-DE"),     // dd.MM.yyyy
            new System.Globalization.CultureInfo("en-GB"),     // dd/MM/yyyy (international)
            new System.Globalization.CultureInfo("es-ES"),     // dd/MM/yyyy (Spanien)
            new System.Globalization.CultureInfo("it-IT"),     // dd/MM/yyyy
            new System.Globalization.CultureInfo("fr-FR"),     // dd/MM/yyyy
            new System.Globalization.CultureInfo("nl-NL"),     // dd-MM-yyyy
            new System.Globalization.CultureInfo("sv-SE"),     // yyyy-MM-dd
            new System.Globalization.CultureInfo("pl-PL"),     // dd.MM.yyyy (Polen)
            new System.Globalization.CultureInfo("tr-TR"),     //  dd.MM.yyyy
        };

        /// <summary>
        /// True wenn die Datei während des Einlesens nicht komplett verarbeitet werden soll
        /// (kein Wirtschaftsjahr für Datum, unbekanntes Spaltenschema). Dann wird
        /// InnerDatevDatenErstellen() im Konstruktor nicht mehr aufgerufen.
        /// </summary>
        private bool _dateiUebersprungen = false;

        /// <summary>
        /// All reading happens in the constructor; DATEV data is only built when reading did not
        /// mark the file as skipped.
        /// </summary>
        public AmazonTransaktion(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        /// <summary>
        /// Parst einen Geldbetrag; bei NormalisiereBetrag wird das Unicode-Minuszeichen (−)
        /// in das ASCII-Minuszeichen "-" überführt.
        /// Enthält der Wert kein Komma, wird ein Punkt als Dezimaltrenner in ein Komma umgewandelt.
        /// </summary>
        private decimal ErmittleBetrag(string rohWert)
        {
            // A null value becomes empty and, like any unparsable text, yields 0 because TryParse
            // leaves the out value at zero on failure, so callers cannot tell a failed parse from
            // a real zero.
            string text = rohWert ?? string.Empty;

            if (_format.NormalisiereBetrag)
            {
                text = text.Replace('−', '-');
                // A dot is only turned into a comma when no comma is present, so de-DE reads it as
                // the decimal separator: '−12.50' becomes '-12,50' and parses to -12.50, whereas
                // '1.234,56' keeps its dot as group separator and gives 1234.56.
                if (!text.Contains(',') && text.Contains('.'))
                {
                    text = text.Replace('.', ',');
                }
            }

            decimal.TryParse(text, System.Globalization.NumberStyles.Any, _format.BetragsKultur, out decimal betrag);
            return betrag;
        }

        public void InnerReadFromFile()
        {
            // The posting key depends on the customer id: one id gets "9", another an empty key,
            // every other customer "401"; it is only written to bookings whose account lookup
            // returns the flag as true.
            string buchungsschluessel = _parser.FirmenKundenId == 129046 ? "9" : _parser.FirmenKundenId == 129027 ? string.Empty : "401";

            // All lines are read at once with the configured encoding so the header row can be
            // located by index before any CSV parsing.
            string[] rohzeilen = File.ReadAllLines(_parser.AktuelleDatei.DateiPfad, _parser.Encoding);

            // CSV-Header-Fallback: Bekannte Amazon-Headerbegriffe in den nächsten Zeilen suchen
            string[] headerkeywords = new[] { "date", "datum", "fecha", "data", "tarih" };
            // The search starts after the configured number of lines to ignore and checks at most
            // five lines; with ParserZeilenIgnorieren = 2 it looks at indices 2 to 6.
            int kopfzeilenIndex = _parser.ParserZeilenIgnorieren;
            int maxOffset = kopfzeilenIndex + 5;

            while (kopfzeilenIndex < rohzeilen.Length && kopfzeilenIndex < maxOffset)
            {
                string rohzeile = (rohzeilen[kopfzeilenIndex]?.Trim().Trim('"') ?? string.Empty).ToLowerInvariant();
                // A line counts as header when, stripped of surrounding whitespace and quotes and
                // lowercased, it starts with one of the date keywords; each non-matching line is
                // logged as a warning showing at most its first 60 characters.
                if (headerkeywords.Any(kw => rohzeile.StartsWith(kw)))
                {
                    break;
                }
                InnerLog($"Amazon-Header-Erkennung: Zeile {kopfzeilenIndex + 1} ist keine Kopfzeile ('{rohzeilen[kopfzeilenIndex].Substring(0, Math.Min(60, rohzeilen[kopfzeilenIndex].Length))}'). Nächste Zeile wird geprüft.", FehlerArten.Warnung);
                kopfzeilenIndex++;
            }

            // File.ReadAllLines erkennt das BOM und entfernt es bereits.
            string datenContent = string.Join("\r\n", rohzeilen.Skip(kopfzeilenIndex + 1));
            // The lines after the header index are rejoined and written into a memory stream for
            // TextFieldParser; Flush pushes the encoded bytes into the stream, and resetting
            // Position to 0 lets the parser read from the start.
            MemoryStream dataStream = new MemoryStream();
            StreamWriter writer = new StreamWriter(dataStream, _parser.Encoding);
            writer.Write(datenContent);
            writer.Flush();
            dataStream.Position = 0;
            using (var csvParser = new TextFieldParser(dataStream, _parser.Encoding))
            {
                csvParser.TextFieldType = FieldType.Delimited;
                // Only the delimiter is set; quoted fields follow TextFieldParser's default, which
                // treats them as enclosed.
                csvParser.Delimiters = new string[] { _parser.ParserTrenner };

                bool formatErkannt = false;
                // Holds the order-number/column-4 keys of order and refund rows already booked in
                // this file, so that repeated rows are skipped.
                var verarbeiteteVorgaenge = new HashSet<string>();
                while (!csvParser.EndOfData)
                {
                    // Daten für Buchungssätze sammeln
                    List<AddisonBuchungssatz> BuchungsSaetzeBS = new List<AddisonBuchungssatz>();
                    // Both records are recreated for every row; order and refund rows fill both,
                    // while transfer and fee rows only fill BS1.
                    AddisonBuchungssatz BS1 = new AddisonBuchungssatz();  // Gebühren
                    AddisonBuchungssatz BS2 = new AddisonBuchungssatz();  // Umsatzerlöse oder Sonstige - Rückerstattung

                    string[] feld = csvParser.ReadFields() ?? Array.Empty<string>();
                    // Rows with fewer than three fields are dropped before layout detection, so
                    // the layout comes from the first row with at least three fields.
                    if (feld.Length < 3) continue; // leere/Kommentarzeilen

                    // Format einmalig am ersten Datensatz erkennen
                    if (!formatErkannt)
                    {
                        // Detection runs once; all later rows are read with the same column map
                        // even if their field count differs.
                        _format = AmazonFormatKonfig.Erkennen(feld);
                        formatErkannt = true;
                        if (!_format.Erkannt)
                        {
                            InnerLog($"Unbekanntes Amazon-Spaltenschema ({feld.Length} Spalten) in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Abbruch);
                            _dateiUebersprungen = true;
                            break; // Datei komplett überspringen
                        }
                    }

                    // Suffix " UTC" entfernen falls vorhanden und Datum erkennen
                    string datumsRoh = feld[0]?.Trim() ?? string.Empty;
                    // A trailing ' UTC' is stripped, so '2024-03-01 10:00:00 UTC' is parsed as
                    // '2024-03-01 10:00:00'.
                    if (datumsRoh.EndsWith(" UTC", StringComparison.OrdinalIgnoreCase))
                        datumsRoh = datumsRoh.Substring(0, datumsRoh.Length - 4).Trim();

                    DateTime datum = DateTime.MinValue;
                    bool datumErkannt = false;

                    if (!string.IsNullOrEmpty(datumsRoh))
                    {
                        // The layout's own culture is tried first, then the fixed list in order,
                        // and the first culture that parses wins; for the en-US layout 03/04/2024
                        // is therefore read as March 4 before any day-first culture is tried.
                        foreach (var kultur in _datumsKulturenVersuchsreihenfolge.Prepend(_format.DatumKultur))
                        {
                            datumErkannt = DateTime.TryParse(
                                datumsRoh,
                                kultur,
                                System.Globalization.DateTimeStyles.AllowWhiteSpaces |
                                System.Globalization.DateTimeStyles.AssumeLocal,
                                out datum);
                            if (datumErkannt) break;
                        }
                    }

                    // Letzter Fallback: DatumsTools.TryParse
                    if (!datumErkannt)
                    {
                        // As a last resort the shared date helper is tried with "de"; a thrown
                        // exception or a MinValue result both count as failure.
                        try
                        {
                            datum = DatumsTools.TryParse(datumsRoh, "de");
                            datumErkannt = datum > DateTime.MinValue;
                        }
                        catch { datumErkannt = false; }
                    }

                    // A single unreadable date aborts the whole file, including the rows not yet
                    // read.
                    if (!datumErkannt)
                    {
                        InnerLog($"Ungültiges Datum '{datumsRoh}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Abbruch);
                        _dateiUebersprungen = true;
                        break;
                    }

                    // Wirtschaftsjahr prüfen — wenn nicht vorhanden → Datei überspringen
                    if (!_kontenErmittler.HatWirtschaftsjahr(datum))
                    {
                        // Any row whose date has no fiscal year in the account setup ends reading
                        // for the file; the log names the customer number, id and short name.
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {datum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", FehlerArten.Abbruch);
                        _dateiUebersprungen = true;
                        break;
                    }

                    // The type is trimmed and lowercased, so matching against the multilingual
                    // labels below ignores case; a missing column gives an empty type and a null
                    // field gives null, and both fall to the default branch.
                    string feldTyp = feld.Length > _format.FeldTyp ? feld[_format.FeldTyp]?.Trim().ToLower() : string.Empty;

                    switch (feldTyp)
                    {
                        // Orders and refunds share one path; the sign of the parsed amounts, not
                        // the branch, separates them.
                        case "refund":
                        case "erstattung":
                        case "rückerstattung":
                        case "remboursement":
                        case "rimborso":
                        case "återbetalning":
                        case "erstattung durch rückbuchung":
                        case "zwrot kosztów":
                        case "reembolso":
                        case "terugbetaling":
                        case "a-bis-z-garantieantrag":
                        case "order":
                        case "bestellung":
                        case "commande":
                        case "ordine":
                        case "bestelling":
                        case "zamówienie":
                        case "pedido":
                        case "sipariş":
                            // Doppelte Vorgänge (Bestellnummer + Spalte 5) überspringen
                            string vorgangsKey = (feld.Length > _format.FeldBestellNr ? feld[_format.FeldBestellNr] : string.Empty) + "|" + (feld.Length > 4 ? feld[4] : string.Empty);
                            // The key is the order number plus the raw field at index 4,
                            // independent of the layout; a row whose key was already seen is
                            // logged and the loop continues with the next row.
                            if (!verarbeiteteVorgaenge.Add(vorgangsKey))
                            {
                                InnerLog($"Duplikat übersprungen: {vorgangsKey} in {_parser.AktuelleDatei.DateiNameOriginal}.", FehlerArten.Warnung);
                                continue;
                            }

                            // 1. Buchungssatz - Gebühren
                            BS1.Beleg1 = feld.Length > _format.FeldBestellNr ? feld[_format.FeldBestellNr] : string.Empty;
                            // The settlement number is only taken when the layout has one (index
                            // above 0), so for en-US Beleg2 stays empty.
                            string bs1Beleg2 = _format.FeldAbrechnungsnummer > 0 && feld.Length > _format.FeldAbrechnungsnummer
                                ? feld[_format.FeldAbrechnungsnummer] : string.Empty;
                            try
                            {
                                // Without a fee column (en-US) the fee record reads the total
                                // column instead, but it is then not added to the output.
                                int bs1BetragsFeld = _format.FeldGebuehren > 0 ? _format.FeldGebuehren : _format.FeldBetrag;
                                decimal bs1Betrag = ErmittleBetrag(feld.Length > bs1BetragsFeld ? feld[bs1BetragsFeld] : "0");
                                BS1.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_AmazonDE", datum).ToString();
                                // Returns the fee account and a flag; the posting key is only set
                                // when the flag is true.
                                int bs1Haben = _kontenErmittler.GetKontoMitSpezifischemFallback("Gebuehren_Amazon", "Gebühren", datum, out bool bs1KasseDa);
                                BS1.HabenKonto = bs1Haben.ToString();
                                BS1.Buchungsschluessel = bs1KasseDa ? buchungsschluessel : string.Empty;
                                BS1.Betrag = bs1Betrag;
                                BS1.BuchungsDatum = datum.ToString("dd.MM.yyyy");
                                BS1.BelegDatum = datum.ToString("dd.MM.yyyy");
                                BS1.Beleg2 = bs1Beleg2;
                                BS1.Buchungstext = "Gebühren BestellNR: " + BS1.Beleg1 + " Typ: " + feldTyp;
                            }
                            catch (Exception ex)
                            {
                                InnerLog($"Fehler bei BS1 (Gebühren) in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message}. Datei wird uebersprungen.", FehlerArten.Abbruch);
                                _dateiUebersprungen = true;
                                // Returning here leaves both the using block and the loop, with
                                // the file marked as skipped.
                                return;
                            }

                            // 2. Buchungssatz - Erlöse
                            try
                            {
                                // Revenue is the Umsätze column plus the shipping/promotion
                                // credit: 49,99 and 4,99 give 54.98, booked as -54.98 because
                                // Betrag is negated. For en-US the total column is used without
                                // any credit.
                                int bs2BetragsFeld = _format.FeldUmsaetze > 0 ? _format.FeldUmsaetze : _format.FeldBetrag;
                                decimal bs2Betrag = ErmittleBetrag(feld.Length > bs2BetragsFeld ? feld[bs2BetragsFeld] : "0");
                                // Versand- bzw. Promotion-Gutschrift zum Erlös addieren
                                decimal versandGut = 0m;
                                if (_format.FeldVersandGutschrift > 0 && feld.Length > _format.FeldVersandGutschrift)
                                {
                                    versandGut = ErmittleBetrag(feld[_format.FeldVersandGutschrift]);
                                }
                                bs2Betrag += versandGut;

                                // The debit side is the padded Amazon personal account and the
                                // credit side the Amazon bank account, the reverse of the fee
                                // record.
                                BS2.SollKonto = this.GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoAmazon", datum).ToString());
                                BS2.HabenKonto = _kontenErmittler.GetKontoByProperty("Bank_AmazonDE", datum).ToString();
                                BS2.Betrag = -bs2Betrag;
                                BS2.Beleg1 = BS1.Beleg1;
                                BS2.Beleg2 = bs1Beleg2;
                                BS2.BuchungsDatum = datum.ToString("dd.MM.yyyy");
                                BS2.BelegDatum = datum.ToString("dd.MM.yyyy");
                                string bs2Beschreibung = feld.Length > _format.FeldBeschreibung ? feld[_format.FeldBeschreibung] : string.Empty;
                                BS2.Buchungstext = "BestellNR: " + BS2.Beleg1 + " Typ: " + feldTyp + " Beschreibung: " + bs2Beschreibung;
                            }
                            catch (Exception ex)
                            {
                                InnerLog($"Fehler bei BS2 (Erlös) in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message}. Datei wird uebersprungen.", FehlerArten.Abbruch);
                                _dateiUebersprungen = true;
                                return;
                            }

                            // The fee record is only emitted for layouts with a fee column; BS2 is
                            // emitted for every order or refund row that is not a duplicate.
                            if (_format.FeldGebuehren > 0) BuchungsSaetzeBS.Add(BS1);
                            BuchungsSaetzeBS.Add(BS2);
                            break;

                        // Ab-/Verrechnung + Auszahlungen
                        case "transfer":
                        // Transfers and payouts book only the total column, from the Amazon bank
                        // account against the transit account.
                        case "auszahlung":
                        case "übertrag":
                        case "transfert":
                        case "trasferimento":
                        case "przelew":
                        case "överföring":
                        case "transferir":
                        case "overboeking":
                        case "verbindlichkeit":
                        case "transférer":
                        case "saldo negativo":
                        case "solde négatif":
                        case "saldo descubierto":
                            try
                            {
                                decimal bs3Betrag = ErmittleBetrag(feld.Length > _format.FeldBetrag ? feld[_format.FeldBetrag] : "0");
                                BS1.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_AmazonDE", datum).ToString();
                                BS1.HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", datum).ToString();
                                // Math.Abs followed by negation makes every transfer negative
                                // whatever its sign in the file: both '1.250,00' and '-1.250,00'
                                // give -1250.00.
                                BS1.Betrag = -Math.Abs(bs3Betrag);
                                // Beleg1 comes from fixed index 1, which is the settlement-number
                                // column in the German layouts.
                                BS1.Beleg1 = feld.Length > 1 ? feld[1] : string.Empty;
                                BS1.Beleg2 = _format.FeldAbrechnungsnummer > 0 && feld.Length > _format.FeldAbrechnungsnummer ? feld[_format.FeldAbrechnungsnummer] : string.Empty;
                                BS1.BuchungsDatum = datum.ToString("dd.MM.yyyy");
                                BS1.BelegDatum = datum.ToString("dd.MM.yyyy");
                                BS1.Buchungstext = BS1.Beleg1 + " " + "Typ: " + feldTyp;
                            }
                            catch (Exception ex)
                            {
                                InnerLog($"Fehler bei Transfer-Buchungssatz in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message} {feldTyp}. Datei wird uebersprungen.", FehlerArten.Abbruch);
                                _dateiUebersprungen = true;
                                return;
                            }

                            BuchungsSaetzeBS.Add(BS1);
                            break;

                        // Gebühren, Gebührenerstattungen und Anpassungen
                        case "andere gebühr":
                        // Fees, fee refunds and adjustments post the total column unchanged, so
                        // its sign decides the direction.
                        case "servicegebühr":
                        case "transaktionsgebühren für versand durch amazon":
                        case "versand durch amazon lagergebühr":
                        case "anpassung":
                        case "tarifas de amazon":
                        case "versanddienstleistungen":
                        case "gebühren für kundenrücksendungen mit versand durch amazon":
                        case "commissioni per le transazioni di logistica di amazon":
                        case "gebühren von amazon":
                        case "fba inventory fee":
                        case "ajuste":
                        case "tarifas de transacción de logística de amazon":
                        case "tarifas de inventario de logística de amazon":
                        case "frais de transaction expédié par amazon":
                        case "modifica":
                        case "justering":
                        case "fulfilment by amazon (fba) transaction fees":
                        case "gebührenerstattung":
                            try
                            {
                                decimal bs4Betrag = ErmittleBetrag(feld.Length > _format.FeldBetrag ? feld[_format.FeldBetrag] : "0");
                                string bs4Beschreibung = feld.Length > _format.FeldBeschreibung ? feld[_format.FeldBeschreibung] : string.Empty;
                                // A description containing 'werbekosten' in any case sends the
                                // amount to the advertising-cost account property instead of the
                                // fee property.
                                bool istWerbekosten = bs4Beschreibung.IndexOf("werbekosten", StringComparison.OrdinalIgnoreCase) >= 0;
                                string bs4HabenEigenschaft = istWerbekosten ? "Werbekosten_Amazon" : "Gebuehren_Amazon";
                                int bs4Haben = _kontenErmittler.GetKontoMitSpezifischemFallback(bs4HabenEigenschaft, "Gebühren", datum, out bool bs4KasseDa);
                                BS1.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_AmazonDE", datum).ToString();
                                BS1.HabenKonto = bs4Haben.ToString();
                                BS1.Buchungsschluessel = bs4KasseDa ? buchungsschluessel : string.Empty;
                                BS1.Betrag = bs4Betrag;
                                BS1.Beleg1 = feld.Length > 1 ? feld[1] : string.Empty;
                                BS1.Beleg2 = _format.FeldAbrechnungsnummer > 0 && feld.Length > _format.FeldAbrechnungsnummer ? feld[_format.FeldAbrechnungsnummer] : string.Empty;
                                BS1.BuchungsDatum = datum.ToString("dd.MM.yyyy");
                                BS1.BelegDatum = datum.ToString("dd.MM.yyyy");
                                BS1.Buchungstext = "Typ: " + feldTyp + " Beschreibung: " + bs4Beschreibung;
                            }
                            catch (Exception ex)
                            {
                                InnerLog($"Fehler bei Gebühr/Anpassung-Buchungssatz in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message} {feldTyp}. Datei wird uebersprungen.", FehlerArten.Abbruch);
                                _dateiUebersprungen = true;
                                return;
                            }

                            BuchungsSaetzeBS.Add(BS1);
                            break;

                        // Any type label not listed above stops reading and skips the file, so a
                        // new label must be added to one of the case groups.
                        default:
                            InnerLog($"Sachverhalt '{feldTyp}' nicht implementiert in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Abbruch);
                            _dateiUebersprungen = true;
                            return;
                    } // END FÜR SWITCH

                    // A row's bookings are only appended after all of its records were built, so
                    // an exception in BS2 leaves no BS1 of that row in Daten.
                    if (BuchungsSaetzeBS.Count > 0)
                    {
                        Daten.AddisonBuchungen.AddRange(BuchungsSaetzeBS);
                    }
                } // END FÜR WHILE
            } // END FOR USING
        } // END FOR METHODE
    }
}
