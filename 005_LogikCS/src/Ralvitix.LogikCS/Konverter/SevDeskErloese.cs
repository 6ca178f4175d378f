/*
 * Turns a SevDesk revenue export into one booking per invoice row: the gross total is debited to a
 * fixed padded personal account, and HabenErmittler fills the credit side using a tax rate
 * recovered from the document totals. Each row's date, amounts and derived rate are checked first;
 * bad dates or amounts skip the row, a date outside every fiscal year skips the file, and a rate
 * that does not reproduce the stated tax throws, which leaves the constructor before
 * InnerDatevDatenErstellen. Unlike the payment converters, results go only into
 * Daten.AddisonBuchungen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;

namespace Ralvitix.LogikCS.Konverter {

    // Erlösabrechnung von SevDesk?
    // abweichend vom üblichen PersonenKonto: hier das festgelegte Personenkonto
    public class SevDeskErloese : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set only by the fiscal-year check; the constructor reads it after InnerReadFromFile
        /// returns.
        /// </summary>
        private bool _dateiUebersprungen = false;
        public SevDeskErloese(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }
        public void InnerReadFromFile()
        {
            var datei = ToolsAllgemein.CleanDateiInhalt(_parser, new string[] { "~~" });

            using (TextFieldParser parser = new TextFieldParser(datei.BaseStream, _parser.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.Delimiters = new string[] { _parser.ParserTrenner };
                
                while (!parser.EndOfData)
                {
                    List<AddisonBuchungssatz> ausgabeListe = new List<AddisonBuchungssatz>();
                    AddisonBuchungssatz buchungenZahlung = new AddisonBuchungssatz();
                    string[] zeile = parser.ReadFields();

                    string datum = zeile?.Length > 2 ? zeile[2]?.Trim() ?? string.Empty : string.Empty;     // 2026-04-24T03:30:00+02:00
                    bool ok = false;
                    // DatumsHelfer.DatumParsen reports success through ok rather than a sentinel
                    // date, so the check tests the flag instead of DateTime.MinValue.
                    DateTime buchungsdatum = DatumsHelfer.DatumParsen(datum, ref ok, _parser, "de-DE");

                    if (!ok)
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

                    // Die Summen sind bereits auf 2 Nachkommastellen gerundet — der Steuersatz lässt
                    // sich daher nur als ganze Prozentzahl zurückrechnen; Rand durch die Rundung.
                    bool betraegeOk = decimal.TryParse(zeile[4].Replace(".", ","), NumberStyles.Any, DeCulture, out decimal zwischensumme) || string.IsNullOrWhiteSpace(zeile[4]);
                    // Net in column 4 and tax in column 5 may be blank and then count as 0,
                    // because TryParse sets its out value to 0 on failure; the gross total in
                    // column 6 must parse. Any other failure leaves betraegeOk false and skips the
                    // row.
                    betraegeOk &= decimal.TryParse(zeile[5].Replace(".", ","), NumberStyles.Any, DeCulture, out decimal mehrwertsteuer) || string.IsNullOrWhiteSpace(zeile[5]);
                    betraegeOk &= decimal.TryParse(zeile[6].Replace(".", ","), NumberStyles.Any, DeCulture, out decimal gesamtsumme);
                    if (!betraegeOk)
                    {
                        InnerLog($"Ungültige Beträge in Zeile mit Rechnung '{zeile[1]}' in {_parser.AktuelleDatei.DateiNameOriginal}. Zeile wird uebersprungen.", FehlerArten.Warnung);
                        continue;
                    }

                    // Steuersatz als ganze Zahl zurückrechnen. Bei Zwischensumme 0 (Kleinunternehmer,
                    // steuerfreier Beleg) kommt 0 heraus.
                    decimal mehrwertsteuer_prozent = zwischensumme != 0 ? Math.Round(mehrwertsteuer / zwischensumme * 100, 0) : 0;

                    // Example: net 100.00 and tax 19.00 give 19 %, recomputed 19.00, accepted. Net
                    // 30.00 with tax 3.80 gives 12.67, rounded to 13 %, recomputed 3.90, off by
                    // 0.10 > 0.02, so the row throws. Math.Round on decimals rounds midpoints to
                    // even, so 12.5 becomes 12.
                    if (zwischensumme != 0)
                    {
                        decimal rueckgerechnet = Decimal.Round(zwischensumme * mehrwertsteuer_prozent / 100, 2);
                        // The exception is not caught here, so it leaves InnerReadFromFile and the
                        // constructor, and InnerDatevDatenErstellen is not reached for this file.
                        if (Math.Abs(rueckgerechnet - mehrwertsteuer) > 0.02m)
                            throw new Exceptions.WarteschlangeException(
                                $"SevDesk-Rechnung {zeile[1]} (Id {zeile[0]}): Der aus den Summen zurückgerechnete " +
                                $"Steuersatz {mehrwertsteuer_prozent} % passt nicht zum ausgewiesenen Steuerbetrag " +
                                $"({mehrwertsteuer:N2} statt {rueckgerechnet:N2} bei {zwischensumme:N2} netto). " +
                                $"Das deutet auf einen Beleg mit mehreren Steuersätzen hin. Die Csv enthält nur " +
                                $"Dokumentsummen, eine Aufteilung ist daher nicht möglich — es wird bewusst nichts " +
                                $"gebucht, statt den gesamten Betrag mit einem Mischsatz auszuweisen.");
                    }

                    // Empfänger steht nur mit Freitext im Kunden-Feld; der wird, soweit vorhanden,
                    // an die Rechnungsnummer gehängt. Fehlt er, bleibt der Buchungstext unberührt.
                    string buchungstext = string.Join(" | ", new[] { zeile[1], zeile[12], zeile[13] }
                        .Where(s => !string.IsNullOrWhiteSpace(s)));


                    buchungenZahlung.BelegDatum = buchungsdatum.ToString("dd.MM.yyyy");
                    buchungenZahlung.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");      //  Muss im bewegungsmonat sein.
                    buchungenZahlung.LeistungsDatum = buchungsdatum.ToString("dd.MM.yyyy");     // Optional, aber gut
                    // The gross total is booked as is; no zero check follows, so a row with total
                    // 0 is still added.
                    buchungenZahlung.Betrag = gesamtsumme;      // Brutto inkl. MwSt
                    buchungenZahlung.Waehrung = zeile[7];
                    buchungenZahlung.Beleg1 = zeile[1];      // Rechnungsnummer
                    buchungenZahlung.Beleg2 = zeile[0];     // Id
                    buchungenZahlung.Buchungstext = buchungstext;

                    // The debit side is the fixed sollKonto property, padded by
                    // GetPersonenkontoPadded, rather than a per-customer account.
                    buchungenZahlung.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKonto", buchungsdatum).ToString());

                    // Haben-Seite aus den Dokumentsummen ergänzen, Land ist Deutschland.
                    Land landLeistung = AlleLaender.SingleOrDefault(l => l.IsoCode2 == "DE") ?? AlleLaender.First();
                    // ErgaenzeHabenseite receives the recovered rate and the same country twice;
                    // the country is DE when AlleLaender has exactly one such entry, otherwise the
                    // first country, and SingleOrDefault throws if DE occurs more than once.
                    HabenErmittler.ErgaenzeHabenseite(buchungenZahlung, mehrwertsteuer_prozent, landLeistung, landLeistung, string.Empty);

                    // einzelner Buchungssatz
                    ausgabeListe.Add(buchungenZahlung);

                    // Only AddisonBuchungen is filled; Buchungsstapel and DatumsListe receive
                    // nothing from this converter.
                    if (ausgabeListe.Count > 0)
                    {
                        Daten.AddisonBuchungen.AddRange(ausgabeListe);
                    }

                } // while
            }
        }
    }
}
