/*
 * Converts a Scalapay payment export into bookings: each captured row yields a payment from the
 * Scalapay bank account against a padded personal account and, when a fee is present, a second
 * booking of the fee against the fees account. Accounts are looked up per booking date through
 * _kontenErmittler, and booked rows are appended to the three Daten lists that
 * InnerDatevDatenErstellen works on. Bad dates, statuses other than captured and zero payments
 * skip only their row, whereas a date outside every fiscal year skips the whole file and
 * suppresses InnerDatevDatenErstellen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;

using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;

namespace Ralvitix.LogikCS.Konverter {

    public class ScalapayZahlungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Only the fiscal-year check sets this; the constructor then leaves out
        /// InnerDatevDatenErstellen.
        /// </summary>
        private bool _dateiUebersprungen = false;
        public ScalapayZahlungen(vFirmenZuParser parser) : base(parser)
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
                    // Both bookings are created fresh for every row and share dates, currency,
                    // references and text; they differ only in accounts and amount.
                    List<AddisonBuchungssatz> ausgabeListe = new List<AddisonBuchungssatz>();
                    AddisonBuchungssatz buchungenZahlung = new AddisonBuchungssatz();
                    AddisonBuchungssatz buchungenGebuehren = new AddisonBuchungssatz();
                    string[] zeile = parser.ReadFields();

                    // Column 2 is read with a length guard, but columns up to index 10 are indexed
                    // directly later, so each row needs at least eleven fields.
                    string datum = zeile?.Length > 2 ? zeile[2]?.Trim() ?? string.Empty : string.Empty;     // 2026-05-09T00:08:20.000+02:00
                    DateTime buchungsdatum = DatumsTools.TryParse(datum, "de");

                    // Unlike the fiscal-year case below, an unreadable date drops only this row
                    // and reading goes on.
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

                    CultureInfo DeCulture = new CultureInfo("de-DE");

                    // Beträge auslesen und in Dezimal parsen, wobei der Dezimaltrennzeichen von Punkt in Komma geändert wird, um Fehler beim Parsen zu vermeiden
                    Decimal.TryParse(zeile[6].Replace(".", ","), NumberStyles.Any, DeCulture, out decimal betrag);
                    // The TryParse results are not checked: an unparsable amount or fee becomes 0,
                    // and a zero payment is then discarded by the Betrag check below. Example:
                    // "12.50" becomes "12,50" and is read as 12.50 under de-DE.
                    Decimal.TryParse(zeile[8].Replace(".", ","), NumberStyles.Any, DeCulture, out decimal gebuehren);
                    string buchungstext = "Scalapay " + zeile[5] + " | Kunde: " + zeile[0] + " | Bankreferenz: " + zeile[9];

                    buchungenZahlung.BelegDatum = buchungsdatum.ToString("dd.MM.yyyy");
                    buchungenZahlung.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");      //  Muss im bewegungsmonat sein.
                    buchungenZahlung.LeistungsDatum = buchungsdatum.ToString("dd.MM.yyyy");     // Optional, aber gut
                    buchungenZahlung.Waehrung = zeile[7];
                    buchungenZahlung.Beleg1 = zeile[0];      // CustomerId
                    buchungenZahlung.Beleg2 = zeile[10];     // PaymentSchedule-Id
                    buchungenZahlung.Buchungstext = buchungstext;

                    buchungenGebuehren.BelegDatum = buchungsdatum.ToString("dd.MM.yyyy");
                    buchungenGebuehren.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");      //  Muss im bewegungsmonat sein.
                    buchungenGebuehren.LeistungsDatum = buchungsdatum.ToString("dd.MM.yyyy");     // Optional, aber gut
                    buchungenGebuehren.Waehrung = zeile[7];
                    buchungenGebuehren.Beleg1 = zeile[0];      // CustomerId
                    buchungenGebuehren.Beleg2 = zeile[10];     // PaymentSchedule-Id
                    buchungenGebuehren.Buchungstext = buchungstext;


                    // Only the status "captured" is booked; the comparison ignores case and
                    // surrounding spaces.
                    switch (zeile[4].Trim().ToLower())
                    {
                        case "captured":    // Wird ausgebucht
                                            // es gibt haufenweise andere Status: "processing, pending_approval, client_approval_pending, error, canceled"
                            buchungenZahlung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Scalapay", buchungsdatum).ToString();
                            // The personal account comes from the sollKontoScalapay property and
                            // is padded by GetPersonenkontoPadded, while the bank and fee accounts
                            // are used as returned.
                            buchungenZahlung.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoScalapay", buchungsdatum).ToString());
                            buchungenZahlung.Betrag = betrag;

                            buchungenGebuehren.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Scalapay", buchungsdatum).ToString();
                            buchungenGebuehren.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", buchungsdatum).ToString();
                            buchungenGebuehren.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Scalapay", buchungsdatum).ToString();
                            // The fee's sign is flipped: a fee of -1.20 in column 8 is booked as
                            // 1.20, and a positive fee becomes negative.
                            buchungenGebuehren.Betrag = gebuehren * -1;
                            break;

                        default:
                            InnerLog($"Der ErfassungsStatus '{zeile[4]}' in {_parser.AktuelleDatei.DateiNameOriginal} wurde nicht programmiert. Zeile wird uebersprungen.", FehlerArten.Info);
                            // This continue ends the loop iteration, so the row adds nothing to
                            // Daten.
                            continue;

                    }

                    // einzelner Buchungssatz
                    if (buchungenZahlung.Betrag == 0)
                    {
                        // A zero payment also drops the fee booking, since neither has been added
                        // yet.
                        continue;
                    }

                    ausgabeListe.Add(buchungenZahlung);
                    // The fee booking is added only when nonzero, so a captured row yields one or
                    // two bookings.
                    if(buchungenGebuehren.Betrag != 0) ausgabeListe.Add(buchungenGebuehren);

                    if (ausgabeListe.Count > 0)
                    {
                        // Each booking contributes one entry to each of the three Daten lists,
                        // with the dates read back from BelegDatum.
                        Daten.Buchungsstapel.AddRange(ausgabeListe.Select(p => p.DatevBuchungsstapel).ToArray());

                        Daten.AddisonBuchungen.AddRange(ausgabeListe);
                        Daten.DatumsListe.AddRange(ausgabeListe.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                    }

                } // while
            }
        }
    }
}
