using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ralvitix.LogikCS.Konverter
{
    public class JtlRechnung : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by any rejected row. The constructor uses it to skip data creation.
        /// </summary>
        private bool _dateiUebersprungen = false;

        public JtlRechnung(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            // Data creation runs only when reading did not stop early. Rows added before the
            // rejected row stay in Daten.AddisonBuchungen.
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var csv = ToolsAllgemein.CleanDateiInhalt(_parser);

            using (TextFieldParser parser = new TextFieldParser(csv.BaseStream, _parser.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                // The separator comes from the parser configuration, and fields may be quoted
                // according to TextFieldParser's delimited rules.
                parser.Delimiters = new string[] { _parser.ParserTrenner };
                int spaltenIndexDatum = 13,
                    spaltenIndexUmsatzSteuerId = 60,
                    spaltenIndexLieferland = 95,
                    spaltenIndexLagerland = 38,
                    spaltenIndexZahlart = 41,
                    spaltenIndexBuchungstext = 21,
                    spaltenIndexBetrag = 7,
                    spaltenIndexSteuersatz = 9,
                    spaltenIndexSollKonto = 11,
                    spaltenIndexAusgangskunde = 67,
                    spaltenIndexKundenNr = 59;

                // For this FirmenKundenId, every column sits at a different position. All eleven
                // indices must be changed together, or fields are read from the wrong columns.
                if (_parser.FirmenKundenId == 124608)
                {
                    spaltenIndexDatum = 18;
                    spaltenIndexUmsatzSteuerId = 77;
                    spaltenIndexLieferland = 112;
                    spaltenIndexLagerland = 51;
                    spaltenIndexZahlart = 58;
                    spaltenIndexBuchungstext = 33;
                    spaltenIndexBetrag = 10;
                    spaltenIndexSteuersatz = 13;
                    spaltenIndexSollKonto = 15;
                    spaltenIndexAusgangskunde = 84;
                    spaltenIndexKundenNr = 76;
                }
                // The highest column the code reads decides the minimum row width. In the default
                // layout that is 95, so a row needs at least 96 fields; in the alternate layout it
                // needs 113. feld[1] is covered as well.
                int spaltenIndexMaxNoetig = new[] { spaltenIndexDatum, spaltenIndexUmsatzSteuerId, spaltenIndexLieferland, spaltenIndexLagerland, spaltenIndexZahlart, spaltenIndexBuchungstext, spaltenIndexBetrag, spaltenIndexSteuersatz, spaltenIndexSollKonto, spaltenIndexAusgangskunde, spaltenIndexKundenNr }.Max();
                while (!parser.EndOfData)
                {
                    var list = new List<AddisonBuchungssatz>();
                    var p = new AddisonBuchungssatz();
                    var feld = parser.ReadFields();
                    // Defensive: Zeilen mit zu wenigen Spalten machen die Datei unbrauchbar,
                    // Datei wird uebersprungen, sonst waere IndexOutOfRange die Folge.
                    if (feld == null || feld.Length <= spaltenIndexMaxNoetig)
                    {
                        InnerLog($"Zeile hat zu wenige Spalten ({feld?.Length ?? 0}, benoetigt mind. {spaltenIndexMaxNoetig + 1}) in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten._07_Daten_fehlen);
                        _dateiUebersprungen = true;
                        return;
                    }
                    string raw = (feld.Length > spaltenIndexDatum) ? feld[spaltenIndexDatum]?.Trim() ?? string.Empty : string.Empty;
                    DateTime parsedDate = DateTime.MinValue;
                    bool parsed = false;

                    if (!string.IsNullOrEmpty(raw))
                    {
                        // Versuch: zuerst US-Format, Fallback auf Datumstools
                        parsed = DateTime.TryParse(raw, new CultureInfo("en-US"),
                            DateTimeStyles.AssumeLocal | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite,
                            out parsedDate);
                    }
                    else
                    {
                        parsedDate = DateTime.MinValue;
                    }

                    // An empty or non-US value falls through to DatumsTools. A DateTime.MinValue
                    // result or any exception counts as unparsed.
                    if (!parsed)
                    {
                        try
                        {
                            parsedDate = DatumsTools.TryParse(raw, "de");
                            parsed = parsedDate > DateTime.MinValue;
                        }
                        catch
                        {
                            parsed = false;
                        }
                    }

                    if (!parsed)
                    {
                        InnerLog($"Ungültiges Datum '{raw}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten._07_Daten_fehlen);
                        _dateiUebersprungen = true;
                        return;
                    }

                    // A date outside every configured fiscal year stops the file, because accounts
                    // cannot be determined for it.
                    if (!_kontenErmittler.HatWirtschaftsjahr(parsedDate))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {parsedDate:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", FehlerArten._07_Daten_fehlen);
                        _dateiUebersprungen = true;
                        return;
                    }
                    var ust = feld[spaltenIndexUmsatzSteuerId];

                    // Missing or unknown country codes default to DE. SingleOrDefault and Single
                    // throw if a code appears twice in AlleLaender, and Single also throws if DE
                    // is absent.
                    Land landLieferland = AlleLaender.SingleOrDefault(land => land.IsoCode2 == feld[spaltenIndexLieferland]);
                    Land landLagerland = AlleLaender.SingleOrDefault(land => land.IsoCode2 == feld[spaltenIndexLagerland]);
                    if (landLieferland == null) landLieferland = AlleLaender.Single(land => land.IsoCode2 == "DE");
                    if (landLagerland == null) landLagerland = AlleLaender.Single(land => land.IsoCode2 == "DE");
                    // The payment method is matched after UTF-8 conversion, Trim and ToLower, so
                    // every case label must be lowercase and trimmed. An empty value is accepted.
                    // Any method not listed stops the whole file.
                    switch (Strings.KonvertiereZuUtf8(feld[spaltenIndexZahlart]).Trim().ToLower())
                    {
                        case "17 tage, netto":
                        case "kostenlos":
                        case "amazon payment":
                        case "paypal":
                        case "rechnung, 14 tage netto":
                        case "klarna pay later.":
                        case "klarna pay later":
                        case "kredit-/debitkarte":
                        case "apple pay":
                        case "jtlrechnungen":
                        case "rechnung":
                        case "überweisung":
                        case "rechnung, 30 tage netto":
                        case "7 tage 2% skonto, 14 tage netto":
                        case "klarna pay now":
                        case "50 % vorkasse, 50 % bei lieferung":
                        case "paypal checkout":
                        case "ebay managed payments":
                        case "amazon pay":
                        case "barzahlung":
                        case "":
                        case "rechnung, 7 tage netto":
                        case "vorauskasse":
                        case "banktransfer":
                        case "karte":
                        case "klarna pay now.":
                        case "7 tage unter abzug von 4% skonto, 60 tage ohne abzug nach wareneingang und rechnungserhalt":
                        case "easycredit-ratenkauf":
                        case "grail zahlungsplan-6 monate":
                        case "kredit- und debitkarte":
                        case "messekauf":
                        case "paypal checkout_grail":
                        case "teilzahlung":
                        case "vorkasse überweisung":
                        case "kostenfrei":
                        case "2% skonto bei vorauskasse":
                        case "händler überweisung":
                        case "mollie_creditcard":
                            {
                                // Document, booking and service date all take the single parsed
                                // row date.
                                p.BelegDatum = parsedDate.ToString("dd.MM.yyyy");
                                p.BuchungsDatum = parsedDate.ToString("dd.MM.yyyy");
                                p.LeistungsDatum = parsedDate.ToString("dd.MM.yyyy");
                                // The invoice number is taken from column 1 in both layouts.
                                p.Beleg1 = feld[1];
                                p.Beleg2 = feld[spaltenIndexBuchungstext];
                                p.Betrag = ToolsAllgemein.ParseBetragPunktOderDeutsch(feld[spaltenIndexBetrag]);
                                p.UmsatzSteuerId = ust;
                                // Robust gegen leere/falsche Steuersatz-Spalte
                                decimal _steuersatzParsed;
                                // Only the first number in the column is used, and a comma is
                                // treated as the decimal point. For example, "19,00 %" gives 19.00
                                // and "7%" gives 7. Text with no digits gives 0. The same value,
                                // including that 0, goes to HabenErmittler.
                                p.SteuersatzProzent = (decimal.TryParse(
                                    System.Text.RegularExpressions.Regex.Match(feld[spaltenIndexSteuersatz] ?? "", @"\d+([.,]\d+)?").Value.Replace(",", "."),
                                    System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out _steuersatzParsed)
                                    ? _steuersatzParsed : 0m).ToString();
                                // "VersandLand" in the text comes from the storage-country column,
                                // not the delivery column.
                                p.Buchungstext = Strings.KonvertiereZuUtf8("Kunde: " + feld[spaltenIndexAusgangskunde] + ", ReNr.: " + feld[1] + ", Kundennr.: " + feld[spaltenIndexKundenNr] + ", UstID: " + ust + ", Zahlart: " + feld[spaltenIndexZahlart] + ", VersandLand: " + feld[spaltenIndexLagerland] + ", Lieferland: " + feld[spaltenIndexLieferland]);
                                p.SollKonto = feld[spaltenIndexSollKonto];
                                HabenErmittler.ErgaenzeHabenseite(p, _steuersatzParsed, landLieferland, landLagerland, ust);
                                break;
                            }
                        default:
                            {
                                InnerLog("Der Sachverhalt " + feld[spaltenIndexZahlart].Trim() + " in " + _parser.AktuelleDatei.DateiNameOriginal + " wurde nicht programmiert. Datei wird uebersprungen.", FehlerArten._07_Daten_fehlen);
                                _dateiUebersprungen = true;
                                return;
                            }
                    }

                    list.Add(p);
                    if (list.Count > 0)
                    {
                        Daten.AddisonBuchungen.AddRange(list);
                    }
                }
            }
        }
    }
}
