/*
 * Turns each row of a delimited Klarna export into up to two Addison bookings. One is a payment
 * booked from the Klarna bank account against a personal account; the other is a fee booked
 * against the Klarna fee account. Rows are read in order with TextFieldParser after
 * ToolsAllgemein.CleanDateiInhalt has processed the content, and each finished row is appended at
 * once to Daten.Buchungsstapel, Daten.AddisonBuchungen and Daten.DatumsListe. An unreadable date,
 * a date outside every financial year or an unknown transaction type stops reading and sets the
 * skip flag. That flag keeps the constructor from calling InnerDatevDatenErstellen, while bookings
 * from earlier rows stay in Daten.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.LogikCS.Konverter
{
    public class KlarnaZahlungen : DatevBase, IReaderBase
    {
        private bool _dateiUebersprungen = false;
        /// <summary>
        /// InnerReadFromFile must finish before the flag is checked; the conversion runs only for
        /// files that were read to the end.
        /// </summary>
        public KlarnaZahlungen(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var bereinigterInhalt = ToolsAllgemein.CleanDateiInhalt(_parser, ["~~"]);

            // The delimiter comes from the parser configuration. The cleaned content is read
            // through its BaseStream in the parser's encoding.
            using var tfp = new TextFieldParser(bereinigterInhalt.BaseStream, _parser.Encoding)
            {
                TextFieldType = FieldType.Delimited,
                Delimiters = new string[] { _parser.ParserTrenner }
            };

            while (!tfp.EndOfData)
            {
                // New objects are created for every row, so accounts and amounts from a previous
                // row cannot carry over into the next one.
                var bzListe = new List<AddisonBuchungssatz>();
                var zahlung = new AddisonBuchungssatz();
                var gebFee = new AddisonBuchungssatz();

                var currentLine = tfp.ReadFields();

                // Only columns 0 to 3 and 33 are length-checked and get defaults. Columns 4, 6, 7,
                // 9, 16 and 27 are indexed directly further down, so a row needs at least 28
                // fields to get through them.
                string booking = currentLine.Length > 0 ? currentLine[0]?.Trim() ?? string.Empty : string.Empty;
                string bookingtime = currentLine.Length > 1 ? currentLine[1]?.Trim() ?? string.Empty : string.Empty;
                string lfdate = currentLine.Length > 2 ? currentLine[2]?.Trim() ?? string.Empty : string.Empty;
                decimal feeIncVat = currentLine.Length > 33 ? currentLine[33].TryParse(",") : decimal.Zero;

                bool istDatum = false;
                // The same istDatum flag is passed by reference to all three calls, so the first
                // result is copied into istBuchDatum before the flag is reused. The check below
                // then tests the booking date together with the state the last two calls left in
                // the flag.
                DateTime buchDatum = DatumsHelfer.DatumParsen($"{booking}", ref istDatum, _parser, "de-DE");
                bool istBuchDatum = istDatum;
                DateTime buchDatum2 = DatumsHelfer.DatumParsen($"{bookingtime}", ref istDatum, _parser, "de-DE");
                DateTime lfdDatum = DatumsHelfer.DatumParsen($"{lfdate}", ref istDatum, _parser, "de-DE");

                // A bad date aborts the whole file rather than just the row, and the log message
                // quotes only the first column's text.
                if (!istBuchDatum || !istDatum)
                {
                    InnerLog($"Ungültiges Datum '{booking}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.AbbruchDatei);
                    _dateiUebersprungen = true;
                    return;
                }

                // The financial year is checked against the first column's date, while all account
                // lookups below use buchDatum2 from the second column.
                if (!_kontenErmittler.HatWirtschaftsjahr(buchDatum))
                {
                    InnerLog($"Kein Wirtschaftsjahr für das Datum {buchDatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", FehlerArten.AbbruchDatei);
                    _dateiUebersprungen = true;
                    return;
                }

                    // --- Zahlung ---
                    zahlung.BelegDatum = buchDatum.ToString("dd.MM.yyyy");
                    zahlung.BuchungsDatum = buchDatum.ToString("dd.MM.yyyy");
                    zahlung.LeistungsDatum = lfdDatum.ToString("dd.MM.yyyy");
                    // Currency (column 16), customer (column 27), transaction id (column 4) and
                    // document number (column 3) are shared by both bookings.
                    zahlung.Waehrung = currentLine[16];
                    zahlung.Buchungstext = $"Kunde: {currentLine[27]}, Gebühren Klarna, Transaktions - Id: {currentLine[4]}";
                    zahlung.Beleg1 = currentLine.Length > 3 ? currentLine[3] : string.Empty;

                // --- Gebühren ---
                gebFee.BelegDatum = buchDatum2.ToString("dd.MM.yyyy");
                // The fee booking is dated from the second column and the payment from the first.
                // Only the payment gets a service date, taken from the third column.
                gebFee.BuchungsDatum = buchDatum2.ToString("dd.MM.yyyy");
                gebFee.Waehrung = currentLine[16];
                gebFee.Buchungstext = $"Kunde: {currentLine[27]}, Gebühren Klarna, Transaktions - Id: {currentLine[4]}";
                gebFee.Beleg1 = currentLine.Length > 3 ? currentLine[3] : string.Empty;

                // Konten ermitteln
                var hkGebKla = _kontenErmittler.GetKontoMitSpezifischemFallback("Gebuehren_Klarna", "Gebühren", buchDatum2, out _);

                // Column 9 is converted to UTF-8, trimmed and lower-cased, so matching ignores
                // case. The six payment methods and "captured" are booked identically: the payment
                // takes column 6 as it is and the fee is negated. "refunded" takes column 7 and
                // negates it, while the fee keeps its sign. For example, if column 7 parses to
                // 25.00 and the fee is 1.50, the result is a payment of -25.00 and a fee booking
                // of 1.50.
                switch (currentLine[9].KonvertiereZuUtf8().Trim().ToLower())
                {
                    case "slice it (fixed-sum credit)":
                    case "slice it (fixed payments by card)":
                    case "direct bank transfer":
                    case "direct debit":
                    case "pay later":
                    case "pay by card":
                        zahlung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Klarna", buchDatum2).ToString();
                        zahlung.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoKlarna", buchDatum2).ToString());
                        zahlung.Betrag = ToolsAllgemein.ParseBetragPunktOderDeutsch(currentLine[6]);

                        gebFee.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Klarna", buchDatum2).ToString();
                        gebFee.HabenKonto = hkGebKla.ToString();
                        gebFee.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Klarna", buchDatum2).ToString();
                        gebFee.Betrag = feeIncVat * decimal.MinusOne;
                        break;

                    case "captured":
                        zahlung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Klarna", buchDatum2).ToString();
                        zahlung.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoKlarna", buchDatum2).ToString());
                        zahlung.Betrag = ToolsAllgemein.ParseBetragPunktOderDeutsch(currentLine[6]);

                        gebFee.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Klarna", buchDatum2).ToString();
                        gebFee.HabenKonto = hkGebKla.ToString();
                        gebFee.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Klarna", buchDatum2).ToString();
                        gebFee.Betrag = feeIncVat * decimal.MinusOne;
                        break;

                    case "refunded":
                        zahlung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Klarna", buchDatum2).ToString();
                        zahlung.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoKlarna", buchDatum2).ToString());
                        zahlung.Betrag = ToolsAllgemein.ParseBetragPunktOderDeutsch(currentLine[7]) * decimal.MinusOne;

                        gebFee.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Klarna", buchDatum2).ToString();
                        gebFee.HabenKonto = hkGebKla.ToString();
                        gebFee.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Klarna", buchDatum2).ToString();
                        gebFee.Betrag = feeIncVat;
                        break;

                    // Any other transaction type aborts the file instead of skipping the row, so
                    // one unmapped value stops the conversion of the whole file.
                    default:
                        InnerLog($"Der Sachverhalt {currentLine[9].Trim()} in {_parser.AktuelleDatei.DateiNameOriginal} wurde nicht programmiert. Datei wird uebersprungen.", FehlerArten.AbbruchDatei);
                        _dateiUebersprungen = true;
                        return;
                }

                    // A zero payment skips the row entirely, including any fee it carries. It is
                    // logged as ImportFormatUeberschreitung and does not abort the file.
                    if (zahlung.Betrag == decimal.Zero)
                    {
                        InnerLog($"Betrag 0 übersprungen: Transaktions-Id {currentLine[4]}, Datei {_parser.AktuelleDatei.DateiNameOriginal}.", FehlerArten.ImportFormatUeberschreitung);
                        continue;
                    }
                    bzListe.Add(zahlung);
                    // A zero fee, which is also the result when column 33 is missing, produces no
                    // second booking.
                    if (gebFee.Betrag != decimal.Zero) bzListe.Add(gebFee);

                    // At this point the list always holds the payment. Each booking adds one entry
                    // to each of the three Daten lists, in the same order.
                    if (bzListe.Count > 0)
                    {
                        Daten.Buchungsstapel.AddRange(bzListe.Select(p => p.DatevBuchungsstapel).ToArray());
                        Daten.AddisonBuchungen.AddRange(bzListe);
                        Daten.DatumsListe.AddRange(bzListe.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                    }
                }
            }
        }
}
