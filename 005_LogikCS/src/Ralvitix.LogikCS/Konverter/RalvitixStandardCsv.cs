/*
 * Reads a delimited CSV export row by row and turns each row into an AddisonBuchungssatz booking.
 * Each booking gets dates, document references, country-based tax rates, debit and credit
 * accounts, and a credit side completed by HabenErmittler. Bookings with a non-zero amount are
 * appended to the shared Daten collections. The constructor runs the read first and builds the
 * DATEV data only if no row set the skip flag. A row with no fiscal year for its date, no tax
 * rates for its country, or a failing credit-side step stops the read, and rows already appended
 * stay in Daten.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.DataCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System.Linq;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;

namespace Ralvitix.LogikCS.Konverter
{
    public class RalvitixStandardCsv : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by InnerReadFromFile when a row stops the read, and checked by the constructor
        /// before InnerDatevDatenErstellen runs.
        /// </summary>
        private bool _dateiUebersprungen = false;

        public RalvitixStandardCsv(vFirmenZuParser parser) : base(parser)
        {
            // Must run first, because it fills Daten and decides whether the file counts as
            // skipped.
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var csv = ToolsAllgemein.CleanDateiInhalt(_parser);

            using (TextFieldParser parser = new TextFieldParser(csv.BaseStream, _parser.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                // The delimiter comes from the parser settings, and TextFieldParser splits each
                // line on it into fields.
                parser.Delimiters = new string[] { _parser.ParserTrenner };

                while (!parser.EndOfData)
                {
                    // A null result becomes an empty array, so every Length guard below falls back
                    // to an empty string instead of failing.
                    var feld = parser.ReadFields() ?? Array.Empty<string>();
                    // The list is created fresh for each row, so it holds at most one booking.
                    var list = new List<AddisonBuchungssatz>();
                    var p = new AddisonBuchungssatz();
                    // The amount comes from column 14, and dots are turned into commas before
                    // parsing with a comma separator, so "12.50" is parsed from "12,50".
                    p.Betrag = DecimalExtentions.TryParse((feld.Length > 14 ? feld[14] ?? string.Empty : string.Empty).Replace(".", ","), ",");
                    //Datum wird gepaerst
                    string rawDate = feld.Length > 13 ? feld[13] ?? string.Empty : string.Empty;
                    DateTime parsedDate = DatumsTools.TryParse(rawDate, "de");
                    // The first row without a fiscal year for its date ends the read for the whole
                    // file.
                    if (!_kontenErmittler.HatWirtschaftsjahr(parsedDate))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {parsedDate:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", FehlerArten._07_Daten_fehlen);
                        _dateiUebersprungen = true;
                        return;
                    }
                    p.BelegDatum = parsedDate.ToString("dd.MM.yyyy");
                    p.BuchungsDatum = parsedDate.ToString("dd.MM.yyyy");

                    // Column 1 becomes Beleg1 and column 0 becomes Beleg2.
                    p.Beleg1 = feld.Length > 1 ? feld[1] ?? string.Empty : string.Empty;
                    p.Beleg2 = feld.Length > 0 ? feld[0] ?? string.Empty : string.Empty;
                    // Column 15 is followed by labelled country columns 9, 10 and 8.
                    p.Buchungstext = (feld.Length > 15 ? feld[15] ?? string.Empty : string.Empty) + ", Lieferland: " + (feld.Length > 9 ? feld[9] ?? string.Empty : string.Empty) + ", Lagerland: " +
                        (feld.Length > 10 ? feld[10] ?? string.Empty : string.Empty) + ", Rechnungsland: " + (feld.Length > 8 ? feld[8] ?? string.Empty : string.Empty);

                    // Column 18 names a document file, which is linked only if it exists in the
                    // AusgangsBelege folder.
                    if (feld.Length > 18 && !string.IsNullOrEmpty(feld[18]))
                    {
                        var qualifizierterPfad = Path.Combine(_parser.WarteschlangenPfade.AusgangsBelege, feld[18]);
                        if (File.Exists(qualifizierterPfad))
                        {
                            // The index entry is matched case-insensitively and reused, so rows
                            // that name the same file share one Guid.
                            var knownBeleg = Daten.ExportPaket.XmlBelegIndex.FirstOrDefault(x => string.Equals(x.BelegName, feld[18], StringComparison.OrdinalIgnoreCase));
                            if (knownBeleg == null)
                            {
                                knownBeleg = new BelegIndex { BelegName = feld[18] };
                                Daten.ExportPaket.XmlBelegIndex.Add(knownBeleg);
                            }
                            p.BelegName = $"BEDI {knownBeleg.Guid}";
                        }
                    }
                    // Columns 8, 9 and 10 are passed as raw values.
                    var l = InnerGetLaender(feld.Length > 8 ? feld[8] : string.Empty, feld.Length > 9 ? feld[9] : string.Empty, feld.Length > 10 ? feld[10] : string.Empty);
                    p.UmsatzSteuerId = feld.Length > 12 ? feld[12] ?? string.Empty : string.Empty;
                    p.UmsatzSteuerIdUrsprung = p.UmsatzSteuerId;
                    try
                    {
                        // "Voll" in column 16 selects the full rate and any other value selects
                        // Halb1; First() throws when a country has no rates, which leads to the
                        // catch below.
                        p.EuSteuersatzUrsprung = (feld.Length > 16 && feld[16] == "Voll") ? l.LieferLand.LaenderSteuersaetze.First().Voll : l.LieferLand.LaenderSteuersaetze.First().Halb1;
                        p.EuSteuersatzBestimmung = (feld.Length > 16 && feld[16] == "Voll") ? l.EmpfaengerLand.LaenderSteuersaetze.First().Voll : l.EmpfaengerLand.LaenderSteuersaetze.First().Halb1;
                    }
                    catch (Exception)
                    {
                        InnerLog("Mehrwertsteuer ist nicht gepflegt: " + l.EmpfaengerLand.LaenderName + " in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", FehlerArten._07_Daten_fehlen);
                        _dateiUebersprungen = true;
                        return;
                    }

                    p.FreiFeld_Empfaengerland = l.EmpfaengerLand.IsoCode2;
                    p.FreiFeld_Senderland = l.Lagerland.IsoCode2;
                    p.FreiFeld_3 = l.EmpfaengerLand.IsoCode2;

                    // Both accounts are looked up for the booking date, and only the debit account
                    // is padded as a personal account.
                    p.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKonto", parsedDate).ToString());
                    p.HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", parsedDate).ToString();

                    // --- Steuersatz aus CSV (Index 25 Artikelsteuersatz, Fallback Index 16) ---
                    decimal csvVat = 0m;
                    // Column 25 is tried first, then column 16, and the value stays 0 if neither
                    // parses; for example "19.00" becomes "19,00" and parses as 19 under de-DE.
                    if (feld.Length > 25 && decimal.TryParse((feld[25] ?? "0").Replace(".", ","), NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out var artikelsteuer))
                    {
                        csvVat = artikelsteuer;
                    }
                    else if (feld.Length > 16 && decimal.TryParse((feld[16] ?? "0").Replace(".", ","), NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out var csvVatFallback))
                    {
                        csvVat = csvVatFallback;
                    }

                    try
                    {
                        // Column 12 serves here as the delivery indicator, and it also fills
                        // UmsatzSteuerId above.
                        var lieferkennzeichen = feld.Length > 12 ? feld[12] ?? string.Empty : string.Empty;
                        Land landEmpfaengerland = AlleLaender.SingleOrDefault(land => land.IsoCode2 == feld[9]);
                        Land landSenderland = AlleLaender.SingleOrDefault(land => land.IsoCode2 == feld[10]);

                        // Any ISO code in column 9 or 10 that matches no country falls back to DE.
                        if (landEmpfaengerland == null) landEmpfaengerland = AlleLaender.Single(land => land.IsoCode2 == "DE");
                        if (landSenderland == null) landSenderland = AlleLaender.Single(land => land.IsoCode2 == "DE");
                        HabenErmittler.ErgaenzeHabenseite(p, csvVat, landEmpfaengerland, landSenderland, lieferkennzeichen);
                    }
                    catch (Exception ex)
                    {
                        InnerLog("Habenseite-Ermittlung fehlgeschlagen in " + _parser.AktuelleDatei.DateiNameOriginal + ": " + ex.Message + ". Datei wird uebersprungen.", FehlerArten._07_Daten_fehlen);
                        _dateiUebersprungen = true;
                        return;
                    }

                    // Zero amounts are dropped only after every lookup, so such a row can still
                    // cause the file to be skipped.
                    if (p.Betrag == 0) { continue; }

                    list.Add(p);
                    if (list.Count > 0)
                    {
                        // The booking, its DatevBuchungsstapel and its parsed BelegDatum are
                        // appended to three Daten lists in the same order.
                        Daten.Buchungsstapel.AddRange(list.Select(x => x.DatevBuchungsstapel).ToArray());
                        Daten.AddisonBuchungen.AddRange(list);
                        Daten.DatumsListe.AddRange(list.Select(x => DatumsTools.TryParse(x.BelegDatum, "de")).ToArray());
                    }
                }
            }
        }
    }
}
