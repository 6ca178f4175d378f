/*
 * Reads a delimited credit-note export and turns each row into an Addison booking appended to
 * Daten, choosing column positions by customer. Each row must pass a chain of checks: enough
 * columns, a readable date, a fiscal year for that date and a listed payment type. The first
 * failing row logs an error, sets _dateiUebersprungen and stops reading. Rows processed before
 * that stay in Daten, but the constructor then skips InnerDatevDatenErstellen. Bookings with a
 * zero amount are dropped.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ralvitix.LogikCS.Konverter
{
    public class JtlGutschrift : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by InnerReadFromFile when it abandons the file. The constructor reads it afterwards
        /// to decide whether InnerDatevDatenErstellen runs.
        /// </summary>
        private bool _dateiUebersprungen = false;

        public JtlGutschrift(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            StreamWriter filestream = ToolsAllgemein.CleanDateiInhalt(_parser);
            using (TextFieldParser myReader = new TextFieldParser(filestream.BaseStream, _parser.Encoding))
            {
                myReader.TextFieldType = FieldType.Delimited;
                myReader.Delimiters = new[] { _parser.ParserTrenner };

                // Spalten-Positionen: Standard-Layout; ein Kunde liefert ein abweichendes Layout.
                int spaltenIndexDatum = 13;
                // Indexes are 0-based into the field array. In the standard layout the customer
                // column at 37 is the highest, so each row needs at least 38 fields.
                int spaltenIndexUstId = 29;
                int spaltenIndexLieferland = 25;
                int spaltenIndexLagerland = 22;
                int spaltenIndexZahlart = 21;       // primär Name
                int spaltenIndexZahlartId = 22;     // Fallback, wenn der Name fehlt
                int spaltenIndexBruttobetrag = 7;
                int spaltenIndexSteuersatz = 9;
                int spaltenIndexSollKonto = 11;
                int spaltenIndexWaehrung = 15;
                int spaltenIndexKunde = 37;
                int spaltenIndexKundennummer = 28;

                // Company customer 124608 uses a shifted layout in which every index moves. The
                // payment name sits at 82, so its rows need 83 fields.
                if (_parser.FirmenKundenId == 124608)
                {
                    // array starts at 0 and tfp at 1
                    spaltenIndexDatum = 16;
                    spaltenIndexUstId = 34;
                    spaltenIndexLieferland = 28;
                    spaltenIndexLagerland = 25;
                    spaltenIndexZahlart = 82;
                    spaltenIndexZahlartId = 24;
                    spaltenIndexBruttobetrag = 10;
                    spaltenIndexSteuersatz = 12;
                    spaltenIndexSollKonto = 14;
                    spaltenIndexWaehrung = 18;
                    spaltenIndexKunde = 42;
                    spaltenIndexKundennummer = 33;
                }

                // max column number used already
                int maxSpaltenIndexGenutztBisher = new[]
                {
                    spaltenIndexDatum, spaltenIndexUstId, spaltenIndexLieferland, spaltenIndexLagerland,
                    spaltenIndexZahlart, spaltenIndexZahlartId, spaltenIndexBruttobetrag, spaltenIndexSteuersatz,
                    spaltenIndexSollKonto, spaltenIndexWaehrung, spaltenIndexKunde, spaltenIndexKundennummer
                }.Max();

                List<Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz> buchungen;

                while (!myReader.EndOfData)
                {
                    buchungen = new List<Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz>();
                    var buchung = new Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz();
                    var fields = myReader.ReadFields();

                    // Checking once against the largest index guards every fields[...] access
                    // below. For example, a 30-field row in the standard layout is below the
                    // required 38, and that single short row skips the rest of the file.
                    if (fields == null || fields.Length <= maxSpaltenIndexGenutztBisher)
                    {
                        InnerLog($"Zeile hat zu wenige Spalten ({fields?.Length ?? 0}, benoetigt mind. {maxSpaltenIndexGenutztBisher + 1}) in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.error);
                        _dateiUebersprungen = true;
                        return;
                    }

                    var rechnungsDatumText = fields.Length > 0 ? (fields[spaltenIndexDatum]?.Trim() ?? string.Empty) : string.Empty;

                    DateTime rechnungsDatum;
                    bool parsed = false;
                    // Empty date text skips the en-US attempt and leaves MinValue, so it still
                    // goes through the DatumsTools attempt below.
                    if (!string.IsNullOrEmpty(rechnungsDatumText))
                    {
                        // Versuch 1: en-US
                        parsed = DateTime.TryParse(rechnungsDatumText, new CultureInfo("en-US"),
                            DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite |
                            DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal, out rechnungsDatum);
                    }
                    else
                    {
                        rechnungsDatum = DateTime.MinValue;
                    }

                    // Versuch 2: DatumsTools.TryParse
                    if (!parsed)
                    {
                        try
                        {
                            rechnungsDatum = DatumsTools.TryParse(rechnungsDatumText, "de");
                            // A result equal to DateTime.MinValue counts as a failure, and any
                            // exception from DatumsTools is caught and treated the same way.
                            parsed = rechnungsDatum > DateTime.MinValue;
                        }
                        catch
                        {
                            parsed = false;
                        }
                    }

                    if (!parsed)
                    {
                        InnerLog($"Ungültiges Datum '{rechnungsDatumText}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.error);
                        _dateiUebersprungen = true;
                        return;
                    }

                    // A date outside every fiscal year known to _kontenErmittler stops the file.
                    // The log names the customer number, id and short name.
                    if (!_kontenErmittler.HatWirtschaftsjahr(rechnungsDatum))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {rechnungsDatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.error);
                        _dateiUebersprungen = true;
                        return;
                    }

                    var ustId = fields[spaltenIndexUstId];

                    // Unknown or blank country codes fall back to Germany. SingleOrDefault throws
                    // if a code appears twice in AlleLaender, and Single throws unless exactly one
                    // DE entry exists.
                    var lieferland = AlleLaender.SingleOrDefault(land => land.IsoCode2 == fields[spaltenIndexLieferland])
                        ?? AlleLaender.Single(land => land.IsoCode2 == "DE");
                    var lagerland = AlleLaender.SingleOrDefault(land => land.IsoCode2 == fields[spaltenIndexLagerland])
                        ?? AlleLaender.Single(land => land.IsoCode2 == "DE");

                    // Beleg-, Buchungs- und Leistungsdatum = Rechnungsdatum
                    buchung.BelegDatum = rechnungsDatum.ToString("dd.MM.yyyy");
                    // All three dates hold the invoice date as dd.MM.yyyy text. DatumsListe later
                    // parses BelegDatum back from this text.
                    buchung.BuchungsDatum = rechnungsDatum.ToString("dd.MM.yyyy");
                    buchung.LeistungsDatum = rechnungsDatum.ToString("dd.MM.yyyy");

                    // Fehlt der Name der Zahlart, wird die ID verwendet.
                    if (string.IsNullOrEmpty(fields[spaltenIndexZahlart]))
                    {
                        // The ID is written back into fields, so Beleg1, the booking text and any
                        // error message below show the ID instead of an empty name.
                        fields[spaltenIndexZahlart] = fields[spaltenIndexZahlartId];
                    }
                    // The name is passed through KonvertiereZuUtf8, trimmed and lowercased before
                    // the switch, so blanks around it and its case in the file do not affect
                    // matching.
                    var zahlungsartName = Strings.KonvertiereZuUtf8(fields[spaltenIndexZahlart]).Trim().ToLower();
                    switch (zahlungsartName)
                    {
                        case "JtlGutschriften":
                        case "17 tage, netto":
                        case "kostenlos":
                        case "amazon payment":
                        case "paypal":
                        case "rechnung, 14 tage netto":
                        case "klarna pay later.":
                        case "klarna pay later":
                        case "kredit-/debitkarte":
                        case "apple pay":
                        case "JtlRechnungen":
                        case "rechnung":
                        case "überweisung":
                        case "rechnung, 30 tage netto":
                        case "7 tage 2% skonto, 14 tage netto":
                        case "klarna pay now":
                        case "50 % vorkasse, 50 % bei lieferung":
                        case "amazon pay":
                        case "karte":
                        case "rechnung, 7 tage netto":
                        case "vorauskasse":
                        case "7 tage unter abzug von 4% skonto, 60 tage ohne abzug nach wareneingang und rechnungserhalt":
                        case "amazon.de":
                        case "onlineshop":
                        case "ls-pos":
                        case "ebay.de":
                        case "ebay.com":
                        case "ebay.co.uk":
                        case "jtl-wawi":
                        case "amazon.it":
                        case "amazon.fr":
                        case "paypal checkout":
                        case "paypal checkout_grail":
                        case "teilzahlung":
                        case "vorkasse überweisung":
                        case "kostenfrei":
                            // Every listed payment type is booked the same way. Beleg1 keeps the
                            // payment text as found in the file, and Beleg2 and the ReNr. in the
                            // text come from column 1.
                            buchung.Beleg1 = fields[spaltenIndexZahlart];
                            buchung.Beleg2 = fields[1];
                            buchung.Betrag = ToolsAllgemein.ParseBetragPunktOderDeutsch(fields[spaltenIndexBruttobetrag]);
                            buchung.UmsatzSteuerId = ustId;
                            // Takes the first number in the tax column. For example, "19 %" gives
                            // 19, "7,0%" becomes "7.0" and 7.0, and text without digits yields 0,
                            // which is also passed to the credit-side step.
                            var steuersatzDecimal = decimal.TryParse(
                                System.Text.RegularExpressions.Regex.Match(fields[spaltenIndexSteuersatz] ?? "", @"\d+([.,]\d+)?").Value.Replace(",", "."),
                                NumberStyles.Number, CultureInfo.InvariantCulture, out var st) ? st : decimal.Zero;
                            buchung.SteuersatzProzent = steuersatzDecimal.ToString();
                            buchung.Waehrung = fields[spaltenIndexWaehrung];
                            buchung.Buchungstext = Strings.KonvertiereZuUtf8(
                                $"Kunde: {fields[spaltenIndexKunde]}, ReNr.: {fields[1]}, Kundennr.: {fields[spaltenIndexKundennummer]}, Zahlart: {fields[spaltenIndexZahlart]}, VersandLand: {fields[spaltenIndexLagerland]}, Lieferland: {fields[spaltenIndexLieferland]}");
                            // The debit account comes straight from the file. In the text above,
                            // the Lagerland column is labelled VersandLand.
                            buchung.SollKonto = fields[spaltenIndexSollKonto];
                            // Called last, once amount, debit account and VAT ID are set, with the
                            // parsed rate and both resolved countries.
                            HabenErmittler.ErgaenzeHabenseite(buchung, steuersatzDecimal, lieferland, lagerland, ustId);
                            break;
                        default:
                            // Any payment type not listed abandons the file at this row.
                            InnerLog($"Der Sachverhalt {fields[spaltenIndexZahlart].Trim()} in {_parser.AktuelleDatei.DateiNameOriginal} wurde nicht programmiert. Datei wird uebersprungen.", Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.error);
                            _dateiUebersprungen = true;
                            return;
                    }

                    // 0-Beträge werden nicht exportiert
                    if (buchung.Betrag == decimal.Zero)
                        continue;

                    // Zero amounts have already left via continue, so only non-zero bookings reach
                    // this point.
                    buchungen.Add(buchung);

                    // buchungen is recreated for every row, so this block always handles just the
                    // one booking added above. It appends that booking's DATEV batch line, the
                    // booking itself and its date to the three Daten lists in step.
                    if (buchungen.Count > 0)
                    {
                        Daten.Buchungsstapel.AddRange(
                            buchungen
                                .Select(p => p.DatevBuchungsstapel)
                                .ToArray()
                        );
                        Daten.AddisonBuchungen.AddRange(buchungen);
                        // The date is parsed back from the BelegDatum string with the "de" rule,
                        // matching the dd.MM.yyyy format written earlier.
                        Daten.DatumsListe.AddRange(
                            buchungen
                                .Select(p => DatumsTools.TryParse(p.BelegDatum, "de"))
                                .ToArray()
                        );
                    }
                }
            }
        }
    }
}
