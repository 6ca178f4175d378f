/*
 * Converts SevDesk payment rows into one booking each between the SevDesk bank account and the
 * fixed padded personal account, with the sign of the amount choosing the direction. Per row, date
 * and amount are validated, the booking is built with the absolute amount, and nonzero bookings go
 * into the three Daten lists used by InnerDatevDatenErstellen. Bad dates, bad amounts and zero
 * amounts skip only their row; a date outside every fiscal year skips the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;

namespace Ralvitix.LogikCS.Konverter {
    // abweichend vom üblichen PersonenKonto: hier das festgelegte Personenkonto
    public class SevDeskZahlungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set only by the fiscal-year check; the constructor reads it after InnerReadFromFile
        /// returns.
        /// </summary>
        private bool _dateiUebersprungen = false;
        public SevDeskZahlungen(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }
        public void InnerReadFromFile()
        {
            var datei = ToolsAllgemein.CleanDateiInhalt(_parser, "~~");

            using (TextFieldParser parser = new TextFieldParser(datei.BaseStream, _parser.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.Delimiters = new string[] { _parser.ParserTrenner };
                while (!parser.EndOfData)
                {
                    List<AddisonBuchungssatz> ausgabeListe = new List<AddisonBuchungssatz>();
                    AddisonBuchungssatz buchungen = new AddisonBuchungssatz();
                    string[] zeile = parser.ReadFields();

                    // Column 1 holds the date; the length guard covers only this column, while
                    // columns up to index 7 are read directly later.
                    string datum = zeile?.Length > 1 ? zeile[1]?.Trim() ?? string.Empty : string.Empty;
                    DateTime buchungsdatum = DatumsTools.TryParse(datum, "de");

                    if (buchungsdatum == DateTime.MinValue)
                    {
                        InnerLog($"Ungültiges Datum '{datum}' in {_parser.AktuelleDatei.DateiNameOriginal}. Zeile wird uebersprungen.", FehlerArten.Warnung);
                        continue;
                    }

                    if (!_kontenErmittler.HatWirtschaftsjahr(buchungsdatum))
                    {
                        InnerLog($"Kein Wirtschaftsjahr fuer {buchungsdatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. " +
                            $"Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird uebersprungen.", FehlerArten.Info);
                        _dateiUebersprungen = true;
                        return;
                    }

                    // The amount must parse; dots become commas first, so "-25.00" is read as
                    // -25.00 under de-DE.
                    bool zahlen = Decimal.TryParse(zeile[2].Replace(".", ","), NumberStyles.Any, new CultureInfo("de-DE"), out decimal betrag);
                    if (!zahlen)
                    {
                        InnerLog($"Ungültiger Betrag '{zeile[2]}' in {_parser.AktuelleDatei.DateiNameOriginal}. Zeile wird uebersprungen.", FehlerArten.Warnung);
                        continue;
                    }

                    // Zero counts as incoming here but is discarded by the Betrag check further
                    // down.
                    bool istEingang = betrag >= 0;

                    // Columns 3 and 4 are joined with " | " only when nonblank, so one empty
                    // column leaves just the other.
                    string buchungstext = string.Join(" | ", new[] { zeile[3], zeile[4] }
                        .Where(s => !string.IsNullOrWhiteSpace(s)));


                    buchungen.BelegDatum = buchungsdatum.ToString("dd.MM.yyyy");
                    buchungen.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");      //  Muss im bewegungsmonat sein.
                    buchungen.LeistungsDatum = buchungsdatum.ToString("dd.MM.yyyy");     // Optional, aber gut
                    // The booking always carries the absolute amount; the direction lies entirely
                    // in which account is debited.
                    buchungen.Betrag = Math.Abs(betrag);
                    buchungen.Beleg1 = zeile[0];      // Auftragsnummer
                    buchungen.Beleg2 = zeile[7];     // id
                    buchungen.Buchungstext = buchungstext;

                    // Example: 40.00 debits the bank and credits the personal account; -25.00
                    // debits the personal account and credits the bank, each with a positive
                    // amount.
                    if (istEingang)
                    {
                        buchungen.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_SevDesk", buchungsdatum).ToString();
                        buchungen.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKonto", buchungsdatum).ToString());
                    } else {
                        buchungen.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKonto", buchungsdatum).ToString());
                        buchungen.HabenKonto = _kontenErmittler.GetKontoByProperty("Bank_SevDesk", buchungsdatum).ToString();
                    }

                    if (buchungen.Betrag == 0)
                    {
                        continue;
                    }

                    // einzelner Buchungssatz
                    ausgabeListe.Add(buchungen);

                    if (ausgabeListe.Count > 0)
                    {
                        // ausgabeListe holds one booking here, so each Daten list receives one
                        // matching entry, with dates read back from BelegDatum.
                        Daten.Buchungsstapel.AddRange(ausgabeListe.Select(p => p.DatevBuchungsstapel).ToArray());

                        Daten.AddisonBuchungen.AddRange(ausgabeListe);
                        Daten.DatumsListe.AddRange(ausgabeListe.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                    }

                } // while
            }
        }
    }
}
