/*
 * Reads a delimited Check24 marketplace export into typed payment rows and condenses the whole
 * file into at most two collective Addison bookings: one for gross revenue and one for marketplace
 * fees. The constructor runs the read step first. It calls the inherited InnerDatevDatenErstellen
 * only when that step has not set the shared skip flag. A failing row or a booking date without a
 * fiscal year sets the flag and aborts, so a file contributes either all its bookings or none.
 * Results are appended to the Daten lists inherited from DatevBase.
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
    public class Check24Zahlungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set only by InnerReadFromFile on a fatal error; an empty file leaves it false, so the
        /// base step still runs for it.
        /// </summary>
        private bool _dateiUebersprungen = false;

        public Check24Zahlungen(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            // Parsing reads the BaseStream of the writer returned by the cleaning step rather than
            // the original file.
            StreamWriter datei = ToolsAllgemein.CleanDateiInhalt(_parser, "~~");

            var zahlungen = new List<Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.Check24Zahlungen>();
            using (TextFieldParser parser = new TextFieldParser(datei.BaseStream, _parser.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                // Delimiter and encoding come from the per-firm parser configuration, not from the
                // file.
                parser.Delimiters = new string[] { _parser.ParserTrenner };
                while (!parser.EndOfData)
                {
                    string[] fields = parser.ReadFields();
                    // Only the field conversion is guarded here. A row with fewer columns gets
                    // empty strings and zeros for the missing tail instead of failing.
                    try
                    {
                        var zahlung = new Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.Check24Zahlungen();
                        zahlung.Shop = fields.Length > 0 ? fields[0] : string.Empty;
                        // Both dates parse with the current culture. An unparsable value leaves
                        // DateTime's default, which later makes the booking date fall back to
                        // today.
                        if (fields.Length > 1 && DateTime.TryParse(fields[1], out var parsedBestellung)) zahlung.DatumBestellung = parsedBestellung;
                        if (fields.Length > 2 && DateTime.TryParse(fields[2], out var parsedVersand)) zahlung.DatumVersand = parsedVersand;
                        zahlung.BestellNummerMarktplatz = fields.Length > 3 ? fields[3] : string.Empty;
                        zahlung.BestellNummerShop = fields.Length > 4 ? fields[4] : string.Empty;
                        if (fields.Length > 5 && int.TryParse(fields[5], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var parsedAnzahl)) zahlung.ArtikelAnzahl = parsedAnzahl;
                        zahlung.VorNachNameBesteller = fields.Length > 6 ? fields[6] : string.Empty;
                        // Each amount has its dots swapped for commas before decimal.Parse with
                        // the current culture, so "12.50" becomes "12,50" and reads as 12.5 where
                        // the comma is the decimal separator. A value that still fails throws and
                        // ends the whole file.
                        zahlung.UmsatzBrutto = fields.Length > 7 ? decimal.Parse(fields[7].Replace(".", ",")) : decimal.Zero;
                        zahlung.UmsatzNetto = fields.Length > 8 ? decimal.Parse(fields[8].Replace(".", ",")) : decimal.Zero;
                        zahlung.MarktGebuehrBrutto = fields.Length > 9 ? decimal.Parse(fields[9].Replace(".", ",")) : decimal.Zero;
                        zahlung.MarktGebuehrNetto = fields.Length > 10 ? decimal.Parse(fields[10].Replace(".", ",")) : decimal.Zero;
                        zahlung.ZahlungsGebuehrBrutto = fields.Length > 11 ? decimal.Parse(fields[11].Replace(".", ",")) : decimal.Zero;
                        zahlung.ZahlungsGebuehrNetto = fields.Length > 12 ? decimal.Parse(fields[12].Replace(".", ",")) : decimal.Zero;
                        zahlung.KorrekturBuchungBrutto = fields.Length > 13 ? decimal.Parse(fields[13].Replace(".", ",")) : decimal.Zero;
                        zahlung.KorrekturBuchungNetto = fields.Length > 14 ? decimal.Parse(fields[14].Replace(".", ",")) : decimal.Zero;
                        zahlung.KorrekturText = fields.Length > 15 ? fields[15] : string.Empty;
                        zahlung.PartnerNummer = fields.Length > 16 ? fields[16] : string.Empty;
                        zahlung.ProduktName = fields.Length > 17 ? fields[17] : string.Empty;
                        zahlung.Steuersatz = fields.Length > 18 ? decimal.Parse(fields[18].Replace(".", ",")) : decimal.Zero;
                        zahlung.ZolltarifNummer = fields.Length > 19 ? fields[19] : string.Empty;
                        zahlungen.Add(zahlung);
                    }
                    catch (Exception ex)
                    {
                        // One bad row discards every row already collected; the flag stops the
                        // constructor from building DATEV data afterwards.
                        InnerLog($"Fehler beim Parsen einer Check24-Zeile in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message}. Datei wird uebersprungen.", Enumerations.FehlerArten.Fatal);
                        _dateiUebersprungen = true;
                        return;
                    }
                }
            }

            // No rows means no bookings, but the skip flag stays unset.
            if (zahlungen.Count == 0) return;

            // These defaults stand unless the matching lookup below returns a nonzero account.
            var bankKontoVolle = "1770";
            var bankKonto = "1466";
            var erloesKonto = "6770";
            var gebuehrKonto = "60700";
            var personenKonto = "4400";

            // The booking date is the last row's order date, or today when that date was missing
            // or unparsable.
            DateTime datumBuchung = zahlungen.Last().DatumBestellung == default(DateTime) ? DateTime.Today : zahlungen.Last().DatumBestellung;
            // Each lookup overwrites only its own default and only when the result for
            // datumBuchung is nonzero.
            var kontoInt = _kontenErmittler.GetKontoByProperty("Bank_Check24", datumBuchung);
            if (kontoInt != 0) { bankKontoVolle = kontoInt.ToString(); }
            kontoInt = _kontenErmittler.GetKontoByProperty("Bank_Check24", datumBuchung);
            if (kontoInt != 0) { bankKonto = kontoInt.ToString(); }
            kontoInt = _kontenErmittler.GetKontoByProperty("Gebühren", datumBuchung);
            if (kontoInt != 0) { erloesKonto = kontoInt.ToString(); }
            kontoInt = _kontenErmittler.GetKontoByProperty("sollKontoCheck24", datumBuchung);
            if (kontoInt != 0) { gebuehrKonto = kontoInt.ToString(); }
            kontoInt = _kontenErmittler.GetKontoByProperty("Bank_Check24", datumBuchung);
            if (kontoInt != 0) { personenKonto = kontoInt.ToString(); }

            // The revenue total keeps its sign, so refunds in the export reduce it.
            var buchungHauptBetrag = zahlungen.Sum(x => x.UmsatzBrutto);
            var buchungGebuehrenBetrag = zahlungen.Sum(x => x.MarktGebuehrBrutto);
            // The absolute value is taken of the total, not per row. Fees of -3.20 and -1.80 sum
            // to -5.00 and become 5.00, while -4 and +1 give -3 and become 3.
            if (buchungGebuehrenBetrag < decimal.Zero) buchungGebuehrenBetrag = Math.Abs(buchungGebuehrenBetrag);

            // Same rule as datumBuchung. This one date fills the document, booking and service
            // dates of both bookings.
            var datum = zahlungen.Last().DatumBestellung == default(DateTime) ? DateTime.Today : zahlungen.Last().DatumBestellung;
            var datumString = datum.ToString("dd.MM.yyyy");
            // A date outside every fiscal year ends the file with a fatal log and the skip flag,
            // before any booking is added.
            if (!_kontenErmittler.HatWirtschaftsjahr(datum))
            {
                InnerLog($"Kein Wirtschaftsjahr für das Datum {datum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", Enumerations.FehlerArten.Fatal);
                _dateiUebersprungen = true;
                return;
            }

            // The revenue booking debits the bank account with bankKontoVolle as sub-account and
            // credits the padded account derived from gebuehrKonto.
            var hauptBuchung = new AddisonBuchungssatz();
            hauptBuchung.Beleg1 = "Sammler";
            hauptBuchung.BelegDatum = datumString;
            hauptBuchung.BuchungsDatum = datumString;
            hauptBuchung.LeistungsDatum = datumString;
            hauptBuchung.Betrag = buchungHauptBetrag;
            hauptBuchung.Buchungstext = $"Sammel-Erlös, {zahlungen.Count} Positionen";
            hauptBuchung.Waehrung = "EUR";
            hauptBuchung.SollKonto = bankKonto;
            hauptBuchung.SollUnterkonto = bankKontoVolle;
            hauptBuchung.HabenKonto = GetPersonenkontoPadded(gebuehrKonto);

            // The fee booking debits erloesKonto and credits bankKonto; its amount is never
            // negative after the Abs step.
            var gebuehrBuchung = new AddisonBuchungssatz();
            gebuehrBuchung.Beleg1 = "Sammler";
            gebuehrBuchung.BelegDatum = datumString;
            gebuehrBuchung.BuchungsDatum = datumString;
            gebuehrBuchung.LeistungsDatum = datumString;
            gebuehrBuchung.Betrag = buchungGebuehrenBetrag;
            gebuehrBuchung.Buchungstext = $"Kosten aus Sammel-Erlös, {zahlungen.Count} Positionen";
            gebuehrBuchung.Waehrung = "EUR";
            gebuehrBuchung.SollKonto = erloesKonto;
            gebuehrBuchung.SollUnterkonto = bankKontoVolle;
            gebuehrBuchung.HabenKonto = bankKonto;

            var buchungen = new List<AddisonBuchungssatz>();
            // Zero-amount bookings are dropped, so a file without fees yields only the revenue
            // booking.
            if (hauptBuchung.Betrag != decimal.Zero) buchungen.Add(hauptBuchung);
            if (gebuehrBuchung.Betrag != decimal.Zero) buchungen.Add(gebuehrBuchung);
            if (buchungen.Count > 0)
            {
                // All three lists get one entry per booking in the same order, which keeps them
                // index-aligned.
                Daten.Buchungsstapel.AddRange([.. buchungen.Select(p => p.DatevBuchungsstapel)]);
                Daten.AddisonBuchungen.AddRange(buchungen);
                Daten.DatumsListe.AddRange([.. buchungen.Select(p => DatumsTools.TryParse(p.BelegDatum, "de"))]);
            }
        }
    }
}
