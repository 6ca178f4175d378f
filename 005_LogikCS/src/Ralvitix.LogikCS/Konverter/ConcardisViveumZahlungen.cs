/*
 * Reads a delimited Concardis card-payment export into one record per line. Each record with a
 * non-zero gross sale becomes an Addison revenue posting followed by a fee posting. Accounts come
 * from property lookups on the account resolver, with hard-coded fallbacks when a lookup returns
 * zero or throws. A line that fails to parse, a record without a fiscal year, or an error while
 * building postings each set _dateiUebersprungen and return before Daten is touched. The
 * constructor then skips InnerDatevDatenErstellen and the file yields nothing; otherwise all
 * postings are appended together at the end.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Enumerations = Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.Konverter
{
    public class ConcardisViveumZahlungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Tells the constructor to skip DATEV creation; it is set only on the abort paths of the
        /// reader.
        /// </summary>
        private bool _dateiUebersprungen = false;

        public ConcardisViveumZahlungen(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            StreamWriter datei = ToolsAllgemein.CleanDateiInhalt(_parser, "~~");

            var zahlungen = new List<Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.ConcardisViveumZahlungen>();
            using (TextFieldParser parser = new TextFieldParser(datei.BaseStream, _parser.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.Delimiters = new string[] { _parser.ParserTrenner };
                while (!parser.EndOfData)
                {
                    string[] fields = parser.ReadFields();
                    try
                    {
                        var zahlung = new Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.ConcardisViveumZahlungen();
                        // Line breaks inside the document number are flattened to spaces so it
                        // stays on one line in the posting.
                        zahlung.Belegnummer = fields.Length > 0 ? fields[0].ToString().Replace("\r\n", " ").Replace("\n", " ") : string.Empty;
                        zahlung.Kartenart = fields.Length > 1 ? fields[1] : string.Empty;
                        // Column 2 sets both date and time; when it does not parse, both stay at
                        // default.
                        if (fields.Length > 2 && DateTime.TryParse(fields[2], out var _parsedDate)) { zahlung.TransaktionsDatum = _parsedDate; zahlung.TransaktionsUhrzeit = _parsedDate; }
                        else { zahlung.TransaktionsDatum = default; zahlung.TransaktionsUhrzeit = default; }
                        if (fields.Length > 3 && !string.IsNullOrWhiteSpace(fields[3]))
                        {
                            var _uhrzeitStr = fields[3];
                            try
                            {
                                // Column 3 is read by fixed positions as HH:mm:ss, so "14:05:33"
                                // gives 14, 5 and 33, which replace the time of the column 2 date
                                // in both properties. Any error here is swallowed and the column 2
                                // value stands. If column 2 did not parse, the time is joined to
                                // 01.01.0001 and the result no longer equals default, so the later
                                // fallbacks to today do not apply.
                                if (_uhrzeitStr.Length >= 8)
                                {
                                    int h = int.Parse(_uhrzeitStr.Substring(0, 2));
                                    int m = int.Parse(_uhrzeitStr.Substring(3, 2));
                                    int s = int.Parse(_uhrzeitStr.Substring(6, 2));
                                    var combined = new DateTime(zahlung.TransaktionsDatum.Year, zahlung.TransaktionsDatum.Month, zahlung.TransaktionsDatum.Day, h, m, s);
                                    zahlung.TransaktionsUhrzeit = combined;
                                    zahlung.TransaktionsDatum = combined;
                                }
                            }
                            catch { }
                        }
                        zahlung.TerminalId = fields.Length > 4 ? fields[4] : string.Empty;
                        zahlung.TerminalIdEp2 = fields.Length > 5 ? fields[5] : string.Empty;
                        zahlung.Organisationseinheit = fields.Length > 6 ? fields[6] : string.Empty;
                        zahlung.Filialnummer = fields.Length > 7 ? fields[7] : string.Empty;
                        zahlung.Vertragspartnernummer = fields.Length > 8 ? fields[8] : string.Empty;
                        zahlung.Zahlungswaehrung = fields.Length > 9 ? fields[9] : string.Empty;
                        // Amounts go through the string extension TryParse with a comma argument,
                        // after dots are turned into commas, rather than through decimal.Parse.
                        zahlung.Zahlbetrag = fields.Length > 10 ? fields[10].Replace(".", ",").TryParse(",") : decimal.Zero;
                        zahlung.UmsatzBrutto = fields.Length > 11 ? fields[11].Replace(".", ",").TryParse(",") : decimal.Zero;
                        zahlung.WaehrungEntgelt = fields.Length > 12 ? fields[12] : string.Empty;
                        zahlung.EntgeltGesamtAbrWaehrung = fields.Length > 13 ? fields[13].Replace(".", ",").TryParse(",") : decimal.Zero;
                        zahlung.MehrwertsteuerAufEntgelt = fields.Length > 14 ? fields[14].Replace(".", ",").TryParse(",") : decimal.Zero;
                        zahlung.TransaktionsWaehrung = fields.Length > 15 ? fields[15] : string.Empty;
                        zahlung.TransaktionsBetrag = fields.Length > 16 ? fields[16].Replace(".", ",").TryParse(",") : decimal.Zero;
                        zahlung.HaendlerReferenz = fields.Length > 17 ? fields[17] : string.Empty;
                        zahlungen.Add(zahlung);
                    }
                    catch (Exception ex)
                    {
                        // A failing line discards every line read so far and skips the file.
                        InnerLog($"Fehler beim Parsen einer Concardis-Zeile in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message}. Datei wird uebersprungen.", Enumerations.FehlerArten.Fatal);
                        _dateiUebersprungen = true;
                        return;
                    }
                }
            }

            if (zahlungen.Count == 0) return;

            // Fallback accounts, kept when a lookup returns zero or throws.
            var bankKonto = "69998";
            var concardisGegenKonto = "9999";
            var gebuehrKonto = "9999";

            // All rows share this lookup date: the last record's transaction date, or today when
            // it is default. A throwing lookup leaves the remaining accounts at their fallbacks.
            DateTime datumBuchung = zahlungen.Last().TransaktionsDatum == default(DateTime) ? DateTime.Today : zahlungen.Last().TransaktionsDatum;
            try
            {
                var kontoInt = _kontenErmittler.GetKontoByProperty("Concardis_Kreditkarte", datumBuchung);
                if (kontoInt != 0) bankKonto = kontoInt.ToString();
                kontoInt = _kontenErmittler.GetKontoByProperty("Concardis_Gegenkonto", datumBuchung);
                if (kontoInt != 0) concardisGegenKonto = kontoInt.ToString();
                kontoInt = _kontenErmittler.GetKontoByProperty("Concardis_Gebuehren", datumBuchung);
                if (kontoInt != 0) gebuehrKonto = kontoInt.ToString();
            }
            catch { }

            var buchungen = new List<AddisonBuchungssatz>();
            foreach (var buchung in zahlungen)
            {
                try
                {
                    var b = new AddisonBuchungssatz();
                    // The date strings fall back to today, but the fiscal-year check below uses
                    // the raw transaction date, so a record whose date stayed default is checked
                    // against that default value.
                    DateTime datum = buchung.TransaktionsDatum == default(DateTime) ? DateTime.Today : buchung.TransaktionsDatum;
                    var datumString = datum.ToString("dd.MM.yyyy");
                    // One record without a fiscal year aborts the whole file, including postings
                    // already built in this loop.
                    if (!_kontenErmittler.HatWirtschaftsjahr(buchung.TransaktionsDatum))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {buchung.TransaktionsDatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", Enumerations.FehlerArten.Fatal);
                        _dateiUebersprungen = true;
                        return;
                    }

                    b.Beleg1 = buchung.Belegnummer;
                    b.BelegDatum = datumString;
                    b.BuchungsDatum = datumString;
                    b.LeistungsDatum = datumString;
                    // The transaction currency wins; the payment currency is used only when it is
                    // blank.
                    b.Waehrung = string.IsNullOrWhiteSpace(buchung.TransaktionsWaehrung) ? buchung.Zahlungswaehrung : buchung.TransaktionsWaehrung;
                    b.Betrag = buchung.UmsatzBrutto;
                    b.Buchungstext = $"Transaktion, Kartenart: {buchung.Kartenart}, Händler-Referenz: {buchung.HaendlerReferenz}";
                    b.SteuersatzProzent = "0";
                    b.HabenKonto = bankKonto;
                    var sollKonto = concardisGegenKonto;
                    try
                    {
                        // The debit account is chosen per card type through the property
                        // "netsease_" plus the lowercased card type, e.g. "VISA" gives
                        // "netsease_visa". A zero result keeps the Concardis counter-account and
                        // logs a warning; a throwing lookup keeps it silently.
                        var kartenKey = "netsease_" + (buchung.Kartenart ?? string.Empty).ToLowerInvariant();
                        var ki = _kontenErmittler.GetKontoByProperty(kartenKey, datumBuchung);
                        if (ki != 0) sollKonto = ki.ToString();
                        else
                        {
                            InnerLog($"Fehlendes Konto-Mapping für Concardis Kartenart '{buchung.Kartenart}' (erwartet Property '{kartenKey}')", Enumerations.FehlerArten.Warning);
                        }
                    }
                    catch { }
                    b.SollKonto = sollKonto;
                    // A zero gross sale skips both the revenue posting and the fee posting for
                    // this record.
                    if (b.Betrag == decimal.Zero) continue;
                    buchungen.Add(b);

                    var gb = new AddisonBuchungssatz();
                    gb.Beleg1 = buchung.Belegnummer;
                    gb.BelegDatum = datumString;
                    gb.BuchungsDatum = datumString;
                    gb.LeistungsDatum = datumString;
                    // The fallback to EUR applies only to null; a missing column was set to
                    // string.Empty and stays empty.
                    gb.Waehrung = buchung.WaehrungEntgelt ?? "EUR";
                    // Fee plus its VAT, e.g. 0.50 + 0.10 gives 0.60. Unlike the revenue posting, a
                    // zero fee posting is still added.
                    gb.Betrag = buchung.EntgeltGesamtAbrWaehrung + buchung.MehrwertsteuerAufEntgelt;
                    gb.Buchungstext = $"Transaktions-Kosten (brutto) {buchung.EntgeltGesamtAbrWaehrung} + {buchung.MehrwertsteuerAufEntgelt}, Kartenart: {buchung.Kartenart}, Händler-Referenz: {buchung.HaendlerReferenz}";
                    gb.SteuersatzProzent = "9";
                    // The fee is credited to the same card-type account the revenue was debited
                    // to. It is debited to the account from "netsease_gebuehren", or to
                    // gebuehrKonto when that lookup gives zero or throws.
                    gb.HabenKonto = b.SollKonto;
                    var ggKonto = gebuehrKonto;
                    try
                    {
                        var gi = _kontenErmittler.GetKontoByProperty("netsease_gebuehren", datumBuchung);
                        if (gi != 0) ggKonto = gi.ToString();
                    }
                    catch { }
                    gb.SollKonto = ggKonto;
                    buchungen.Add(gb);
                }
                catch (Exception ex)
                {
                    // Any other error while building postings also discards all of them and skips
                    // the file.
                    InnerLog($"Fehler beim Erzeugen der Addison-Buchungen fuer Concardis-Zeile in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message}. Datei wird uebersprungen.", Enumerations.FehlerArten.Fatal);
                    _dateiUebersprungen = true;
                    return;
                }
            }

            // Revenue and fee postings stay interleaved per record, and each one's DATEV record,
            // Addison record and parsed document date are appended in that same order.
            if (buchungen.Count > 0)
            {
                Daten.Buchungsstapel.AddRange([.. buchungen.Select(p => p.DatevBuchungsstapel)]);
                Daten.AddisonBuchungen.AddRange(buchungen);
                Daten.DatumsListe.AddRange([.. buchungen.Select(p => DatumsTools.TryParse(p.BelegDatum, "de"))]);
            }
        }
    }
}
