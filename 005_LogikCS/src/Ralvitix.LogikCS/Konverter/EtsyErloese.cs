/*
 * Reads an Etsy sales export row by row and maps each row onto an EtsyErloese import record, using
 * one of two column layouts. The records are then turned into Addison booking records, which are
 * appended to the shared Daten collections. The constructor sets the order: InnerReadFromFile runs
 * first, and InnerDatevDatenErstellen runs only if reading did not set _dateiUebersprungen. If any
 * row fails to parse, or any sale date has no financial year, the whole file is dropped. Nothing
 * reaches Daten in either case, because bookings are collected in a local list and appended only
 * at the very end.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Linq;

using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;

namespace Ralvitix.LogikCS.Konverter
{
 /// <summary>
 /// Each row yields up to two bookings, the gross receipt and the card fee, and the file as a whole
 /// adds one collective payout booking built from the summed net amounts.
 /// </summary>
 public class EtsyErloese : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set when a row fails to parse or a sale date has no financial year; the constructor
        /// reads it to decide whether to call InnerDatevDatenErstellen.
        /// </summary>
        private bool _dateiUebersprungen = false;

        public EtsyErloese(vFirmenZuParser parser) : base(parser)
        {
            // Reading must come before the flag check, because only InnerReadFromFile sets the
            // flag. An empty file leaves the flag false, so InnerDatevDatenErstellen still runs.
            InnerReadFromFile();
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {

            // The cleaned content is handed on as a reader whose BaseStream feeds the
            // TextFieldParser below; the delimiter and the encoding both come from _parser.
            var datei = ToolsAllgemein.CleanDateiInhalt(_parser, new[] { "~~" });

            var data = new List<Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.EtsyErloese>();

            using (var reader = new TextFieldParser(datei.BaseStream, _parser.Encoding))
            {
                reader.TextFieldType = FieldType.Delimited;
                reader.Delimiters = new[] { _parser.ParserTrenner };
                // TextFieldParser treats quoted fields as enclosed by default, so a delimiter
                // inside quotes does not split a column.
                while (!reader.EndOfData)
                {
                    var feld = reader.ReadFields()!;
                    var element = new Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.EtsyErloese();

                    try
                    {
                        // The layout is chosen by column count alone. Exactly 26 fields selects
                        // this branch, and every other count goes to the older layout. That layout
                        // reads up to index 35, so it needs at least 36 fields; with fewer, the
                        // index access throws and the catch skips the file.
                        if (feld.Length == 26) // Neue Version
                        {
                            element.Zahlungsmethode1 = feld[0];
                            element.Bestell_ID = feld[3];                                                       
                            // Dots are turned into commas before parsing with de-DE, so 12.50
                            // becomes 12,50 and parses as 12.50. A text that already holds a
                            // comma, such as 1,234.50, becomes 1,234,50 and fails to parse. A
                            // failed TryParse leaves the property unset instead of throwing.
                            if (decimal.TryParse(feld[4].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue))
                                element.Wert_der_Bestellung = decValue;
                            if (decimal.TryParse(feld[5].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue2))
                                element.Kartenbearbeitungsgebuehr = decValue2;
                            if (decimal.TryParse(feld[6].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue3))
                                element.Bestellung_Netto = decValue3;
                            element.Waehrung = feld[13];
                            if (decimal.TryParse(feld[17].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue8))
                                element.Sales_Tax = decValue8;
                            element.Status = feld[19];
                            // Dates are read with en-US rules, so the month comes first. An
                            // unparseable date leaves Verkaufsdatum at its default, and that value
                            // then meets the financial-year check further down.
                            if (DateTime.TryParse(feld[21], CultureInfo.GetCultureInfo("en-US"), System.Globalization.DateTimeStyles.None, out DateTime dtValue))
                                element.Verkaufsdatum = dtValue;
                            element.Kaeufer = feld[22];
                            element.Typ_der_Bestellung = feld[23];
                            element.Zahlungsmethode = feld[24];
                        }
                        else
                        {
                            // In the older layout the sale date is the first column, and the
                            // shipping date is a separate column parsed the same month-first way.
                            if (DateTime.TryParse(feld[0], CultureInfo.GetCultureInfo("en-US"), System.Globalization.DateTimeStyles.None, out DateTime dtValue))
                                element.Verkaufsdatum = dtValue;
                            element.Bestell_ID = feld[1];
                            element.Mitgliedsnummer_des_Kaeufer = feld[2];
                            element.Name = feld[3];
                            element.Vorname = feld[4];
                            element.Nachname = feld[5];
                            element.Anzahl_der_Artikel = feld[6];
                            element.Zahlungsmethode = feld[7];
                            if (DateTime.TryParse(feld[8], CultureInfo.GetCultureInfo("en-US"), System.Globalization.DateTimeStyles.None, out DateTime dtValue2))
                                element.Versanddatum = dtValue2;
                            element.Strasse_1 = feld[9];
                            element.Strasse_2 = feld[10];
                            element.Stadt_des_Versands = feld[11];
                            element.Bundesland_des_Versands = feld[12];
                            element.Versand_Postleitzahl = feld[13];
                            element.Versandland = feld[14];
                            element.Waehrung = feld[15];
                            if (decimal.TryParse(feld[16].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue))
                                element.Wert_der_Bestellung = decValue;

                            element.Coupon = feld[17];
                            element.Coupondetails = feld[18];
                            if (decimal.TryParse(feld[19].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue2))
                                element.Nachlassbetrag = decValue2;
                            if (decimal.TryParse(feld[20].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue3))
                                element.Versandrabatt = decValue3;
                            if (decimal.TryParse(feld[21].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue4))
                                element.Versand = decValue4;
                            if (decimal.TryParse(feld[22].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue8))
                                element.Sales_Tax = decValue8;
                            if (decimal.TryParse(feld[23].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue5))
                                element.Gesamtsumme = decValue5;
                            element.Status = feld[24];
                            if (decimal.TryParse(feld[25].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue6))
                                element.Kartenbearbeitungsgebuehr = decValue6;
                            // Columns from index 26 onward exist only in this layout. The 26-field
                            // branch never fills Nachlassbetrag, Versand, Name or the adjusted
                            // amounts.
                            if (decimal.TryParse(feld[26].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue7))
                                element.Bestellung_Netto = decValue7;
                            if (decimal.TryParse(feld[27].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue9))
                                element.Neue_Gesamtsumme = decValue9;
                            if (decimal.TryParse(feld[28].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue10))
                                element.Angepasste_Kartenbearbeitungsgebuehr = decValue10;
                            if (decimal.TryParse(feld[29].Replace(".", ","), System.Globalization.NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out decimal decValue11))
                                element.Neuer_Nettobetrag = decValue11;
                            element.Kaeufer = feld[30];
                            element.Typ_der_Bestellung = feld[31];
                            element.Zahlungsmethode1 = feld[32];
                            element.InPerson_Ort = feld[33];
                            element.InPerson_Rabatt = feld[34];
                            element.Bestandseinheit = feld[35];

                        }
                        // A record is added only after all of its fields have been read, so a row
                        // that throws never leaves a half-filled record in the list.
                        data.Add(element);
                    }
                    catch (Exception ex)
                    {
                        // Any exception aborts the whole file, not just the current row. Rows
                        // gathered so far are discarded, because Daten stays untouched until the
                        // end.
                        InnerLog($"Fehler beim Parsen einer Etsy-Zeile in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message}. Datei wird uebersprungen.", FehlerArten.Pruefung);
                        _dateiUebersprungen = true;
                        return; // ganze ImportDatei überspringen
                    }
                }
            }

            // With no rows there is nothing to post, not even a zero payout booking, and the flag
            // stays false.
            if (data.Count == 0)
                return;

            var zBuchungsDaten = new List<AddisonBuchungssatz>();

            decimal summeNetto = 0m;

            foreach (var d in data)
            {
                // The check runs for each row before that row's bookings are built. One unmatched
                // date also discards the bookings already built for earlier rows, since those
                // exist only in the local list.
                if (!_kontenErmittler.HatWirtschaftsjahr(d.Verkaufsdatum))
                {
                    InnerLog($"Kein Wirtschaftsjahr für das Datum {d.Verkaufsdatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", FehlerArten.Pruefung);
                    _dateiUebersprungen = true;
                    return;
                }

                // The gross receipt is order value plus shipping minus discount, e.g. 40.00 + 5.00
                // - 3.00 = 42.00. It is debited to the SollKontoEtsy account, passed through
                // GetPersonenkontoPadded, and credited to BankEtsy. The 26-field layout does not
                // fill shipping or discount.
                AddisonBuchungssatz zBuchung = new()
                {
                    Beleg1 = d.Bestell_ID,
                    Beleg2 = string.Empty,
                    Betrag = d.Wert_der_Bestellung + d.Versand - d.Nachlassbetrag,
                    BuchungsDatum = d.Verkaufsdatum.ToString("dd.MM.yyyy"),
                    Buchungstext = d.Name ?? "",
                    BelegDatum = d.Verkaufsdatum.ToString("dd.MM.yyyy"),
                    SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollKontoEtsy", d.Verkaufsdatum).ToString()),
                    HabenKonto = _kontenErmittler.GetKontoByProperty("BankEtsy", d.Verkaufsdatum).ToString(),
                    Waehrung = d.Waehrung
                };
                // Zero amounts are skipped, so a row never adds an empty booking.
                if (zBuchung.Betrag != 0.0M)
                    zBuchungsDaten.Add(zBuchung);

                // The card fee booking debits BankEtsy and credits the fee account, with BankEtsy
                // also given as the HabenUnterKonto.
                zBuchung = new()
                {
                    Beleg1 = d.Bestell_ID,
                    Beleg2 = string.Empty,
                    Betrag = d.Kartenbearbeitungsgebuehr,
                    BuchungsDatum = d.Verkaufsdatum.ToString("dd.MM.yyyy"),
                    Buchungstext = d.Name ?? "",
                    BelegDatum = d.Verkaufsdatum.ToString("dd.MM.yyyy"),
                    SollKonto = _kontenErmittler.GetKontoByProperty("BankEtsy", d.Verkaufsdatum).ToString(),
                    HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", d.Verkaufsdatum).ToString(),
                    HabenUnterKonto = _kontenErmittler.GetKontoByProperty("BankEtsy", d.Verkaufsdatum).ToString(),
                    Waehrung = d.Waehrung
                };
                if (zBuchung.Betrag != 0.0M)
                    zBuchungsDaten.Add(zBuchung);
                // Every row's net amount feeds the payout total, including rows whose bookings
                // were skipped as zero; e.g. nets of 37.20 and 18.60 give 55.80.
                summeNetto += d.Bestellung_Netto;
            }
            // The payout takes the date of the last row in file order, not the latest date. That
            // date has already passed the financial-year check, so the account lookups below use a
            // date inside a known financial year.
            var datum = data.Last().Verkaufsdatum;
            // The currency is fixed to EUR, whatever the Waehrung values of the rows are.
            var zBuchungSammel = new AddisonBuchungssatz()
            {
                Beleg1 = "Auszahlungsbertag",
                Beleg2 = string.Empty,
                Betrag = summeNetto,
                BuchungsDatum = datum.ToString("dd.MM.yyyy"),
                Buchungstext = "Erechneter Auszahlungsbetrag auf Transferkonto",
                BelegDatum = datum.ToString("dd.MM.yyyy"),
                SollKonto = _kontenErmittler.GetKontoByProperty("BankEtsy", datum).ToString(),
                HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", datum).ToString(),
                HabenUnterKonto = _kontenErmittler.GetKontoByProperty("BankEtsy", datum).ToString(),
                Waehrung = "EUR"
            };
            // A total of zero, for example when net amounts cancel out, produces no payout
            // booking.
            if (zBuchungSammel.Betrag!=0.0M)
            zBuchungsDaten.Add(zBuchungSammel);

            // The list can still be empty here if every amount was zero, and in that case nothing
            // is appended.
            if (zBuchungsDaten.Count > 0)
            {
                // All three lists are filled from the same zBuchungsDaten in the same order, so
                // each position refers to the same booking. BelegDatum is parsed back from its
                // dd.MM.yyyy text with the de setting.
                Daten.Buchungsstapel.AddRange(zBuchungsDaten.Select(p=>p.DatevBuchungsstapel).ToArray());
                Daten.AddisonBuchungen.AddRange(zBuchungsDaten);
                Daten.DatumsListe.AddRange(zBuchungsDaten.Select(p=> DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
            }

        }


    }
}
