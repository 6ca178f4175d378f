/*
 * Converts a delimited export file into booking batch records. The constructor first reads every
 * data row into Daten.Buchungsstapel and calls InnerDatevDatenErstellen only if no row forced the
 * file to be skipped. Each row maps fixed column positions to booking fields, and the signed gross
 * amount becomes an absolute amount plus a debit/credit flag. An unreadable document date, or one
 * for which no fiscal year is known, ends reading at once and sets _dateiUebersprungen, which the
 * constructor checks afterwards.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Ralvitix.LogikCS.Konverter
{
    public class MileTorBuchungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by InnerReadFromFile when a row makes the whole file unusable. It is never reset, so
        /// one bad row blocks output for the file.
        /// </summary>
        bool _dateiUebersprungen = false;

        public MileTorBuchungen(vFirmenZuParser parser) : base(parser)
        {
            // Reading must come first: it fills Daten and decides through the flag whether
            // building the output may run at all.
            InnerReadFromFile();

            if (_dateiUebersprungen == false)
                InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            // The returned writer's stream holds the file without its leading header lines and
            // with every "~~" removed, already positioned at 0. CleanDateiInhalt may also replace
            // _parser.Encoding with a detected encoding, so the reader below gets the updated
            // value.
            StreamWriter streamwriter = ToolsAllgemein.CleanDateiInhalt(_parser, new string[] { "~~" });

            using (TextFieldParser csvReader = new TextFieldParser(streamwriter.BaseStream, _parser.Encoding))
            {
                csvReader.TextFieldType = FieldType.Delimited;
                // The separator comes from the parser configuration, not from the file itself.
                csvReader.Delimiters = new string[] { _parser.ParserTrenner };
                while (!csvReader.EndOfData)
                {
                    // Columns 0 to 19 are read by position below, so a row with fewer than 20
                    // fields throws IndexOutOfRangeException and aborts the whole read.
                    string[] fields = csvReader.ReadFields();

                    Buchungsstapel buchung = new Buchungsstapel();

                    // Parsing uses invariant culture with thousands separators allowed, so
                    // "-1,234.50" becomes -1234.50. If parsing fails the amount stays 0 and the
                    // row is still booked.
                    decimal.TryParse(fields[5], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal dbBruttobetrag);
                    buchung.Umsatz = Math.Abs(dbBruttobetrag);
                    // The sign is moved into the flag: -12.50 gives Umsatz 12.50 with H, while
                    // 12.50 or 0 gives S.
                    buchung.SollHabenKennzeichen = dbBruttobetrag < 0 ? DatevSollHabenKennzeichen.H : DatevSollHabenKennzeichen.S;

                    // A trimmed, case-insensitive "x" in column 19 marks a reversal row. It is
                    // tagged with the additional-information pair "Buchungsschluessel" = "2".
                    if (fields[19].Trim().ToLower() == "x")
                    {
                        buchung.Buchungstext = "STORNO " + buchung.Buchungstext;
                        buchung.Zusatzinformation_Art1 = "Buchungsschluessel";
                        buchung.Zusatzinformation_Inhalt1 = "2";
                    }

                    DateTime datumLeistung = DatumsTools.TryParse(fields[1], "de");

                    // Extrahiere aus dem Belegdatum das Jahr für den Index bzw. den Schlüssel in den wirtschaftsjahren
                    DateTime datumBeleg = DatumsTools.TryParse(fields[0], "de");
                    // DatumsTools.TryParse signals an unreadable date with DateTime.MinValue. Rows
                    // added before this one stay in Daten, but the flag stops
                    // InnerDatevDatenErstellen.
                    if (datumBeleg == DateTime.MinValue)
                    {
                        InnerLog($"Ungültiges Datum '{fields[0]}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Warnung);
                        _dateiUebersprungen = true;
                        return;
                    }

                    // The document date must fall into a fiscal year known to _kontenErmittler;
                    // otherwise the whole file is skipped in the same way as for a bad date.
                    if (!_kontenErmittler.HatWirtschaftsjahr(datumBeleg))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {datumBeleg:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", FehlerArten.Warnung);
                        _dateiUebersprungen = true;
                        return;
                    }


                    buchung.Leistungsdatum = datumLeistung.ToString("ddMMyyyy");
                    // Only day and month are written here, for example 05.03.2024 becomes "0503";
                    // the full date is kept in Daten.DatumsListe below.
                    buchung.Belegdatum = datumBeleg.ToString("ddMM");

                    DateTime datumFaelligkeit = DatumsTools.TryParse(fields[15], "de");
                    // A missing or unreadable due date leaves the field empty instead of writing a
                    // MinValue date.
                    buchung.Faelligkeit = datumFaelligkeit == DateTime.MinValue ? string.Empty : datumFaelligkeit.ToString("ddMMyyyy");
                    buchung.Belegfeld1 = fields[4];
                    buchung.Belegfeld2 = fields[18];
                    buchung.Buchungstext = fields[19].Trim().ToLower() == "x" ? "STORNO " + fields[13] : fields[13];
                    buchung.Konto = fields[10];
                    buchung.Gegenkonto = fields[11];

                    // 12.03.2025 Konkrete Vorgabe von MileTor für die Art Eintrag von Paypal in der Datev. Abstimmung mit Teamleitung 
                    // Gibt es für die 10852 - MileTor hart im Code.
                    string mandantennummer = Daten.Header.Mandantennummer;
                    // For client number "10852" only, account 8200 is replaced by 1710 and 220146
                    // by 227056, on both the account and the offset account. Every other value and
                    // every other client number passes through unchanged.
                    switch (mandantennummer)
                    {
                        case "10852":
                            buchung.Konto = buchung.Konto == "8200" ? "1710" : buchung.Konto == "220146" ? "227056" : buchung.Konto;
                            buchung.Gegenkonto = buchung.Gegenkonto == "8200" ? "1710" : buchung.Gegenkonto == "220146" ? "227056" : buchung.Gegenkonto;
                            break;
                    }

                    buchung.Kostenstelle1 = fields[2];
                    // Only the text before the first '}' is kept, so "K12}abc" becomes "K12"; text
                    // without '}' is taken as is.
                    buchung.Kostenstelle2 = fields[3].Contains("}") ? fields[3].Split(new[] { '}' }).First() : fields[3];

                    // All spaces are removed, so "AB 12 34" becomes "AB1234".
                    buchung.EU_Land_UStID = fields[14].Replace(" ", string.Empty);

                    // Sammeln alle betroffenen Monate der Datei um nachher die Datei im richtigen Mandanten im richtigen Zeitraum abzulegen.
                    Daten.DatumsListe.Add(datumBeleg);

                    Daten.Buchungsstapel.Add(buchung);
                }
            }
        }
    }
}
