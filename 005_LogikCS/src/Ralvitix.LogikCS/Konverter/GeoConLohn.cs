/*
 * Reads a delimited payroll export row by row into GeoConLohn model objects, then copies each one
 * into a RalvitixLohn entry appended to Daten.Lohn. The constructor drives the work: reading and
 * storing finish before the inherited InnerDatevDatenErstellen runs, so Daten.Lohn is already
 * filled at that point. Most fields are parsed leniently: a missing column or unreadable text
 * yields 0 or DateTime.MinValue instead of an exception. Failures while copying or storing are
 * logged as warnings rather than thrown.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GeoConLohnModel = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.GeoConLohn;

namespace Ralvitix.LogikCS.Konverter
{
    public class GeoConLohn : DatevBase, IReaderBase
    {
        public GeoConLohn(vFirmenZuParser parser) : base(parser)
        {
            // Must run first, because InnerDatevDatenErstellen follows directly and relies on
            // Daten.Lohn being filled.
            InnerReadFromFile();
            InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var lohnZeilen = new List<GeoConLohnModel>();
            StreamWriter filestream = ToolsAllgemein.CleanDateiInhalt(_parser, new[] { "~~" });
            // TextFieldParser reads the underlying stream of the StreamWriter returned by
            // CleanDateiInhalt, so rows come from that returned content with the configured
            // encoding.
            using (TextFieldParser myReader = new TextFieldParser(filestream.BaseStream, _parser.Encoding))
            {
                myReader.TextFieldType = FieldType.Delimited;
                myReader.Delimiters = new[] { _parser.ParserTrenner };

                while (!myReader.EndOfData)
                {
                    // Every record becomes one model row. The company number is taken from the
                    // parser for each row, and int.Parse throws if that value is not a whole
                    // number, which ends the reading loop.
                    var lohnZeile = new GeoConLohnModel();
                    // A null field array is treated as empty, so every column falls back to its
                    // default. Field numbers in the comments are 1-based, so F2 is felder[1].
                    string[] felder = myReader.ReadFields() ?? Array.Empty<string>();

                    // ---- Spaltenzuordnung (1-basiert in der Datei, 0-basiert im Array) ----
                    // Firmennummer aus dem Parser
                    lohnZeile.Firmennummer = int.Parse(_parser?.FirmenNummer ?? "0");

                    // F2: Personalnummer
                    string persRaw = (felder.Length > 1 ? (felder[1]?.Trim() ?? string.Empty) : string.Empty);
                    long persNr = 0;
                    if (!string.IsNullOrWhiteSpace(persRaw)) // z.B. "1050" oder "1.050"
                    {
                        // For example, "1050" parses directly. "1.050" fails because
                        // NumberStyles.Integer allows no group separator, so the fallback strips
                        // commas and dots and yields 1050. If the cleaned text still fails, persNr
                        // stays 0.
                        if (!long.TryParse(persRaw, NumberStyles.Integer, CultureInfo.InvariantCulture, out persNr))
                        {
                            // Fallback: Tausendertrennzeichen entfernen
                            string cleanedInt = persRaw.Replace(",", "").Replace(".", "");
                            long.TryParse(cleanedInt, out persNr);
                        }
                    }
                    lohnZeile.Personalnummer = (int)persNr;

                    // F3: Lohnart
                    string lohnartRaw = (felder.Length > 2 ? (felder[2]?.Trim() ?? string.Empty) : string.Empty);
                    long lohnart = 0;
                    if (!string.IsNullOrWhiteSpace(lohnartRaw))
                    {
                        // Uses the same two-step integer parsing as the personnel number: "1.234"
                        // becomes 1234, and unreadable text leaves the wage type at 0.
                        if (!long.TryParse(lohnartRaw, NumberStyles.Integer, CultureInfo.InvariantCulture, out lohnart))
                        {
                            string cleanedInt = lohnartRaw.Replace(",", "").Replace(".", "");
                            long.TryParse(cleanedInt, out lohnart);
                        }
                    }
                    lohnZeile.Lohnart = (int)lohnart;

                    // F4: Kostenstelle
                    string kostRaw = (felder.Length > 3 ? (felder[3]?.Trim() ?? string.Empty) : string.Empty);
                    long kost = 0;
                    if (!string.IsNullOrWhiteSpace(kostRaw))
                    {
                        if (!long.TryParse(kostRaw, NumberStyles.Integer, CultureInfo.InvariantCulture, out kost))
                        {
                            string cleanedInt = kostRaw.Replace(",", "").Replace(".", "");
                            long.TryParse(cleanedInt, out kost);
                        }
                    }
                    lohnZeile.Kostenstelle = kost;

                    // F5,F6 (unbenutzt) – weiterreichen
                    lohnZeile.leer1 = (felder.Length > 4 ? (felder[4] ?? string.Empty) : string.Empty);
                    // Columns 5, 6, 8 and 9 are kept as raw, untrimmed text and are not copied
                    // further below. For the period in column 7, a short row or any exception from
                    // DatumsTools.TryParse leaves DateTime.MinValue.
                    lohnZeile.leer2 = (felder.Length > 5 ? (felder[5] ?? string.Empty) : string.Empty);

                    // F7: Abrechnungszeitraum
                    try { lohnZeile.Abrechnungszeitraum = (felder.Length > 6 ? DatumsTools.TryParse(felder[6], "de") : DateTime.MinValue); } catch { lohnZeile.Abrechnungszeitraum = DateTime.MinValue; }

                    // F8,F9 (unbenutzt) – weiterreichen
                    lohnZeile.leer3 = (felder.Length > 7 ? (felder[7] ?? string.Empty) : string.Empty);
                    lohnZeile.leer4 = (felder.Length > 8 ? (felder[8] ?? string.Empty) : string.Empty);

                    // F10: AnzahlTage -> int (z.B. "1,00" -> 1)
                    {
                        string rawTage = (felder.Length > 9 ? (felder[9]?.Trim() ?? string.Empty) : string.Empty);
                        decimal tage = 0m;
                        if (!string.IsNullOrWhiteSpace(rawTage))
                        {
                            string cleaned = rawTage.Replace(" ", "");
                            // Decides whether a lone dot is a decimal point. The swap to a comma
                            // happens only when there is no comma, exactly one dot, and the dot is
                            // not followed by exactly three characters. For example, "1.5" becomes
                            // "1,5" and reads as 1.5, while "1.050" keeps its dot (5 - 1 = 4), so
                            // de-DE treats it as a group separator and yields 1050.
                            if (cleaned.IndexOf(',') < 0 && cleaned.Count(c => c == '.') == 1 && cleaned.Length - cleaned.IndexOf('.') != 4) cleaned = cleaned.Replace(".", ",");
                            // de-DE is tried first, then the invariant culture. For example,
                            // "1,234.56" is rejected by de-DE because a group separator follows
                            // the decimal comma, but reads as 1234.56 invariantly.
                            if (!decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out tage))
                            {
                                if (!decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.InvariantCulture, out tage))
                                {
                                    // As a last resort every dot is turned into a comma for a
                                    // final de-DE attempt. If that fails too, tage stays 0.
                                    cleaned = cleaned.Replace(".", ",");
                                    decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out tage);
                                }
                            }
                        }
                        // Days are stored as whole numbers with rounding away from zero, so 1.5
                        // becomes 2, -1.5 becomes -2, and "1,00" gives 1.
                        lohnZeile.AnzahlTage = (int)Math.Round(tage, 0, MidpointRounding.AwayFromZero);
                    }

                    // F11: AnzahlStunden
                    {
                        string rawSt = (felder.Length > 10 ? (felder[10]?.Trim() ?? string.Empty) : string.Empty);
                        decimal stunden = 0m;
                        if (!string.IsNullOrWhiteSpace(rawSt))
                        {
                            string cleaned = rawSt.Replace(" ", "");
                            // Hours use the same three-step parsing as days but keep the fraction,
                            // so "7.5" becomes "7,5" and is stored as 7.5.
                            if (cleaned.IndexOf(',') < 0 && cleaned.Count(c => c == '.') == 1 && cleaned.Length - cleaned.IndexOf('.') != 4) cleaned = cleaned.Replace(".", ",");
                            if (!decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out stunden))
                            {
                                if (!decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.InvariantCulture, out stunden))
                                {
                                    cleaned = cleaned.Replace(".", ",");
                                    decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out stunden);
                                }
                            }
                        }
                        lohnZeile.AnzahlStunden = stunden;
                    }

                    // F12: Betrag
                    {
                        string rawBetrag = (felder.Length > 11 ? (felder[11]?.Trim() ?? string.Empty) : string.Empty);
                        decimal betrag = 0m;
                        if (!string.IsNullOrWhiteSpace(rawBetrag))
                        {
                            string cleaned = rawBetrag.Replace(" ", "");
                            // Amounts follow the same rules, so "12.345", which has three digits
                            // after its only dot, is read as 12345.
                            if (cleaned.IndexOf(',') < 0 && cleaned.Count(c => c == '.') == 1 && cleaned.Length - cleaned.IndexOf('.') != 4) cleaned = cleaned.Replace(".", ",");
                            if (!decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out betrag))
                            {
                                if (!decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.InvariantCulture, out betrag))
                                {
                                    cleaned = cleaned.Replace(".", ",");
                                    decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out betrag);
                                }
                            }
                        }
                        lohnZeile.Betrag = betrag; // absolut wie geliefert (Vorzeichen behalten)
                    }

                    lohnZeilen.Add(lohnZeile);
                }
            }

            // Geocon-Zeilen übernehmen
            var adapted = new List<object>();
            // Each parsed row is copied into a fresh model instance with only eight properties, so
            // leer1 to leer4 do not travel further. A failure logs a warning and drops that row
            // while the rest continue.
            foreach (var g in lohnZeilen)
            {
                try
                {
                    var gh = new Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.GeoConLohn
                    {
                        Firmennummer = g.Firmennummer,
                        Abrechnungszeitraum = g.Abrechnungszeitraum,
                        AnzahlStunden = g.AnzahlStunden,
                        AnzahlTage = g.AnzahlTage,
                        Kostenstelle = g.Kostenstelle,
                        Betrag = g.Betrag,
                        Lohnart = g.Lohnart,
                        Personalnummer = g.Personalnummer
                    };
                    adapted.Add(gh);
                }
                catch
                {
                    // Mapping-Fehler protokollieren
                    InnerLog("Mapping Geocon -> Addison.Lohn fehlgeschlagen.", Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.warning);
                }
            }

            // Daten aus dem geparsten Geocon-Import in Daten.Lohn ablegen.
            try
            {
                // Creates the container if absent and keeps any existing Lohn list, so new rows
                // are appended after earlier entries.
                if (Daten == null)
                {
                    Daten = new Ralvitix.ModelsCS.GlobalRalvitixApi.Datev.Container();
                }

                Daten.Lohn = Daten.Lohn ?? new System.Collections.Generic.List<Ralvitix.ModelsCS.GlobalRalvitixApi.Datev.RalvitixLohn>();

                foreach (var item in adapted)
                {
                    // The type test passes for every adapted entry, since only this model type is
                    // added to the list above.
                    if (item is Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.GeoConLohn lohnRalvitix)
                    {
                        var tempLohn = new Ralvitix.ModelsCS.GlobalRalvitixApi.Datev.RalvitixLohn
                        {
                            Firmennummer = lohnRalvitix.Firmennummer,
                            Abrechnungszeitraum = lohnRalvitix.Abrechnungszeitraum,
                            AnzahlStunden = lohnRalvitix.AnzahlStunden,
                            AnzahlTage = lohnRalvitix.AnzahlTage,
                            Kostenstelle = lohnRalvitix.Kostenstelle,
                            Betrag = lohnRalvitix.Betrag,
                            Lohnart = lohnRalvitix.Lohnart,
                            Personalnummer = lohnRalvitix.Personalnummer
                        };
                        Daten.Lohn.Add(tempLohn);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception while storing is logged with its message as a warning. Rows added
                // before the failure stay in Daten.Lohn.
                InnerLog(string.Concat("Fehler beim Ablegen der Lohn-Daten: ", e.Message), Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.warning);
            }
        }
    }
}
