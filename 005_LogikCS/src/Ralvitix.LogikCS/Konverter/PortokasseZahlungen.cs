/*
 * Reads a delimited postage-account export row by row and turns each accepted row into one booking
 * between the postage account and the stamp account, collected in Daten. The constructor drives
 * the flow: InnerReadFromFile fills Daten and may mark the file as skipped, and
 * InnerDatevDatenErstellen runs only when it was not skipped. An unreadable date, a date outside
 * every fiscal year or an unknown transaction type ends the read for the whole file, while a zero
 * amount drops only its row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;

using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;

namespace Ralvitix.LogikCS.Konverter {

public class PortokasseZahlungen: DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by InnerReadFromFile on the first rejected row; the constructor reads it once
        /// reading has finished to decide whether InnerDatevDatenErstellen runs.
        /// </summary>
        private bool _dateiUebersprungen = false;
        public PortokasseZahlungen(vFirmenZuParser parser) : base(parser) {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }
        public void InnerReadFromFile()
        {
            // The cleaned content is read through its BaseStream with the encoding and delimiter
            // configured on _parser, so those settings decide both decoding and field splitting.
            var datei = ToolsAllgemein.CleanDateiInhalt(_parser, "~~");
            
            List<AddisonBuchungssatz> _addisonBuchungsListe = new List<AddisonBuchungssatz>();
            using (TextFieldParser parser = new TextFieldParser(datei.BaseStream, _parser.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.Delimiters = new string[] { _parser.ParserTrenner };
                while (!parser.EndOfData)
                {
                    string[] line = parser.ReadFields();

                    List<AddisonBuchungssatz> ausgabeListe = new List<AddisonBuchungssatz>();

                    AddisonBuchungssatz ausgabeEins = new AddisonBuchungssatz();
                    string datumStr = line[0];

                    // Column 1 holds the booking date; DatumsTools.TryParse signals failure by
                    // returning DateTime.MinValue, which the next check tests for.
                    DateTime buchungsdatum = DatumsTools.TryParse(line[1], "de");

                    if (buchungsdatum == DateTime.MinValue)
                    {
                        InnerLog($"Ungültiges Datum '{line[1]}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Info);
                        _dateiUebersprungen = true;
                        return;
                    }

                    // A date without a fiscal year in _kontenErmittler aborts the whole file, not
                    // just this row.
                    if (!_kontenErmittler.HatWirtschaftsjahr(buchungsdatum))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {buchungsdatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. " +
                            $"Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", FehlerArten.Info);
                        _dateiUebersprungen = true;
                        return;
                    }

                    // betrag
                    decimal betrag = Decimal.Parse(line[2], System.Globalization.NumberStyles.Any, new System.Globalization.CultureInfo("de-DE"));

                    // buchungstext: Portokasse Aufladung ...
                    string sachverhalt = line[3];
                    string werte1 = line[4];
                    string werte2 = line[5];
                    string mitarbeiter = line[6];
                    // Default account pair; the Id check below replaces both numbers for one
                    // customer, so account changes have to be made in both places.
                    string kontoPortokasse = "1796";     // Portokasse
                    string kontoBriefmarke = "1472";     //  Briefmarke
                    // The null-conditional chain yields 0 when the file, its customer or the Id is
                    // missing, so such files keep the default accounts.
                    long id = (_parser?.AktuelleDatei?.FirmenKunden?.Id).GetValueOrDefault();
                    if (id == 3)
                    {
                        kontoPortokasse = "1196";     // Portokasse
                        kontoBriefmarke = "1362";     //  Briefmarke
                    }

                    // Example: type "Kauf" with values "A", "B" and staff "M" gives "Briefmarke
                    // Deutsche Post Kauf A B M"; empty columns leave double spaces.
                    string buchungstext = "Briefmarke Deutsche Post " + sachverhalt + " " + werte1 + " " + werte2 + " " + mitarbeiter;

                    // da kann also auch "Aufladung: bzw "Minusbuchung wegen ruecklastschrift" auftauchen.

                    string beschreibung = sachverhalt?.Trim().ToLower();
                    // The match uses column 3 after UTF-8 conversion, trimming and lowercasing, so
                    // " Kauf " matches "kauf".
                    switch (Strings.KonvertiereZuUtf8(line[3]).Trim().ToLower())
                    {
                        // Both case groups set identical fields, so purchases and top-ups are
                        // booked in the same direction; treating them differently means editing
                        // one group only.
                        case "kauf":
                        case "minusbuchung wegen ruecklastschrift":      // ausgabe
                            ausgabeEins.SollKonto = kontoPortokasse;
                            ausgabeEins.HabenKonto = kontoBriefmarke;
                            ausgabeEins.HabenUnterKonto = kontoPortokasse;
                            ausgabeEins.Beleg1 = werte2;
                            ausgabeEins.Beleg2 = string.Empty;
                            ausgabeEins.Betrag = betrag;
                            ausgabeEins.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");
                            ausgabeEins.Buchungstext = buchungstext;

                            // Inside a switch, continue applies to the enclosing while loop, so a
                            // zero amount drops this row without touching Daten.
                            if (ausgabeEins.Betrag == 0)
                            {
                                continue;
                            }

                            ausgabeListe.Add(ausgabeEins);
                            break;

                        case "rueckerstattung":
                        case "aufladung":
                        case "servicebuchung":          // einnahme
                            ausgabeEins.SollKonto = kontoPortokasse;
                            ausgabeEins.HabenKonto = kontoBriefmarke;
                            ausgabeEins.HabenUnterKonto = kontoPortokasse;
                            ausgabeEins.Beleg1 = werte2;
                            ausgabeEins.Beleg2 = string.Empty;
                            ausgabeEins.Betrag = betrag;
                            ausgabeEins.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");
                            ausgabeEins.Buchungstext = buchungstext;

                            if (ausgabeEins.Betrag == 0)
                            {
                                continue;
                            }

                            ausgabeListe.Add(ausgabeEins);
                            break;

                        // Any other type ends the read and marks the file as skipped, so one
                        // unexpected row stops booking for the whole file.
                        default:
                            InnerLog($"Der Sachverhalt {line[3].Trim()} in {_parser.AktuelleDatei.DateiNameOriginal} wurde nicht programmiert. Datei wird uebersprungen.", FehlerArten.Info);
                            _dateiUebersprungen = true;
                            return;

                    }



                    // einzelner Buchungssatz

                    if (ausgabeListe.Count > 0)
                    {
                        // ausgabeListe is created anew for each row and holds at most one booking,
                        // so each of the three Daten lists receives one entry per booked row.
                        Daten.Buchungsstapel.AddRange(ausgabeListe.Select(p => p.DatevBuchungsstapel).ToArray());
                        Daten.AddisonBuchungen.AddRange(ausgabeListe);
                        Daten.DatumsListe.AddRange(ausgabeListe.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                    }
                }
            }
        }
    }
}
