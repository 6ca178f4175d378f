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
            InnerReadFromFile();
            InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var temporaryFileCreated = new List<GeoConLohnModel>();
            StreamWriter filestream = ToolsAllgemein.CleanDateiInhalt(_parser, new[] { "~~" });
            using (TextFieldParser myReader = new TextFieldParser(filestream.BaseStream, _parser.Encoding))
            {
                myReader.TextFieldType = FieldType.Delimited;
                myReader.Delimiters = new[] { _parser.ParserTrenner };

                while (!myReader.EndOfData)
                {
                    var tempLohnZeile = new GeoConLohnModel();
                    string[] insertFieldsOld = myReader.ReadFields() ?? Array.Empty<string>();

                    // ---- Spaltenzuordnung (1-basiert in der Datei, 0-basiert im Array) ----
                    // Firmennummer aus dem Parser
                    tempLohnZeile.Firmennummer = int.Parse(_parser?.FirmenNummer ?? "0");

                    // F2: Personalnummer
                    string persRaw = (insertFieldsOld.Length > 1 ? (insertFieldsOld[1]?.Trim() ?? string.Empty) : string.Empty);
                    long persNr = 0;
                    if (!string.IsNullOrWhiteSpace(persRaw)) // z.B. "1050" oder "1.050"
                    {
                        if (!long.TryParse(persRaw, NumberStyles.Integer, CultureInfo.InvariantCulture, out persNr))
                        {
                            // Fallback: Tausendertrennzeichen entfernen
                            string cleanedInt = persRaw.Replace(",", "").Replace(".", "");
                            long.TryParse(cleanedInt, out persNr);
                        }
                    }
                    tempLohnZeile.Personalnummer = (int)persNr;

                    // F3: Lohnart
                    string lohnartRaw = (insertFieldsOld.Length > 2 ? (insertFieldsOld[2]?.Trim() ?? string.Empty) : string.Empty);
                    long lohnart = 0;
                    if (!string.IsNullOrWhiteSpace(lohnartRaw))
                    {
                        if (!long.TryParse(lohnartRaw, NumberStyles.Integer, CultureInfo.InvariantCulture, out lohnart))
                        {
                            string cleanedInt = lohnartRaw.Replace(",", "").Replace(".", "");
                            long.TryParse(cleanedInt, out lohnart);
                        }
                    }
                    tempLohnZeile.Lohnart = (int)lohnart;

                    // F4: Kostenstelle
                    string kostRaw = (insertFieldsOld.Length > 3 ? (insertFieldsOld[3]?.Trim() ?? string.Empty) : string.Empty);
                    long kost = 0;
                    if (!string.IsNullOrWhiteSpace(kostRaw))
                    {
                        if (!long.TryParse(kostRaw, NumberStyles.Integer, CultureInfo.InvariantCulture, out kost))
                        {
                            string cleanedInt = kostRaw.Replace(",", "").Replace(".", "");
                            long.TryParse(cleanedInt, out kost);
                        }
                    }
                    tempLohnZeile.Kostenstelle = kost;

                    // F5,F6 (unbenutzt) – weiterreichen
                    tempLohnZeile.leer1 = (insertFieldsOld.Length > 4 ? (insertFieldsOld[4] ?? string.Empty) : string.Empty);
                    tempLohnZeile.leer2 = (insertFieldsOld.Length > 5 ? (insertFieldsOld[5] ?? string.Empty) : string.Empty);

                    // F7: Abrechnungszeitraum
                    try { tempLohnZeile.Abrechnungszeitraum = (insertFieldsOld.Length > 6 ? DatumsTools.TryParse(insertFieldsOld[6], "de") : DateTime.MinValue); } catch { tempLohnZeile.Abrechnungszeitraum = DateTime.MinValue; }

                    // F8,F9 (unbenutzt) – weiterreichen
                    tempLohnZeile.leer3 = (insertFieldsOld.Length > 7 ? (insertFieldsOld[7] ?? string.Empty) : string.Empty);
                    tempLohnZeile.leer4 = (insertFieldsOld.Length > 8 ? (insertFieldsOld[8] ?? string.Empty) : string.Empty);

                    // F10: AnzahlTage -> int (z.B. "1,00" -> 1)
                    {
                        string rawTage = (insertFieldsOld.Length > 9 ? (insertFieldsOld[9]?.Trim() ?? string.Empty) : string.Empty);
                        decimal tage = 0m;
                        if (!string.IsNullOrWhiteSpace(rawTage))
                        {
                            string cleaned = rawTage.Replace(" ", "");
                            if (cleaned.IndexOf(',') < 0 && cleaned.Count(c => c == '.') == 1 && cleaned.Length - cleaned.IndexOf('.') != 4) cleaned = cleaned.Replace(".", ",");
                            if (!decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out tage))
                            {
                                if (!decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.InvariantCulture, out tage))
                                {
                                    cleaned = cleaned.Replace(".", ",");
                                    decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out tage);
                                }
                            }
                        }
                        tempLohnZeile.AnzahlTage = (int)Math.Round(tage, 0, MidpointRounding.AwayFromZero);
                    }

                    // F11: AnzahlStunden
                    {
                        string rawSt = (insertFieldsOld.Length > 10 ? (insertFieldsOld[10]?.Trim() ?? string.Empty) : string.Empty);
                        decimal stunden = 0m;
                        if (!string.IsNullOrWhiteSpace(rawSt))
                        {
                            string cleaned = rawSt.Replace(" ", "");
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
                        tempLohnZeile.AnzahlStunden = stunden;
                    }

                    // F12: Betrag
                    {
                        string rawBetrag = (insertFieldsOld.Length > 11 ? (insertFieldsOld[11]?.Trim() ?? string.Empty) : string.Empty);
                        decimal betrag = 0m;
                        if (!string.IsNullOrWhiteSpace(rawBetrag))
                        {
                            string cleaned = rawBetrag.Replace(" ", "");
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
                        tempLohnZeile.Betrag = betrag; // absolut wie geliefert (Vorzeichen behalten)
                    }

                    temporaryFileCreated.Add(tempLohnZeile);
                }
            }

            // Geocon-Zeilen übernehmen
            var adapted = new List<object>();
            foreach (var g in temporaryFileCreated)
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
                if (Daten == null)
                {
                    Daten = new Ralvitix.ModelsCS.GlobalRalvitixApi.Datev.Container();
                }

                Daten.Lohn = Daten.Lohn ?? new System.Collections.Generic.List<Ralvitix.ModelsCS.GlobalRalvitixApi.Datev.RalvitixLohn>();

                foreach (var item in adapted)
                {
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
                InnerLog(string.Concat("Fehler beim Ablegen der Lohn-Daten: ", e.Message), Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.warning);
            }
        }
    }
}
