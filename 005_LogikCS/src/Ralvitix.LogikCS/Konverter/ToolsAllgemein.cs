/*
 * Static helpers for reading and writing semicolon-separated booking batch files and their index
 * data. CleanDateiInhalt prepares an input file for a TextFieldParser by dropping its leading
 * lines and stripping tokens into an in-memory stream. The ReadDatevHeaderFromFile overloads split
 * a first line into fields and pass them to InnerReadDatevHeaderFromFile, which maps fixed column
 * positions to a Header. WandleDatevHeaderToString and SchreibeDatevBuchstapelDatei go the other
 * way, turning Header and Buchungsstapel properties into one line each by reflection, with
 * per-property rules for quoting and for leaving default values blank. ReadXmlIndexFromFile
 * collects guid and name pairs from XML files found under a folder.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Ralvitix.LogikCS.Konverter
{
    public class ToolsAllgemein
    {
        /// <summary>
        /// Returns true only for text of the form BEDI followed by a space and a GUID, with
        /// surrounding blanks and double quotes allowed. For example, "BEDI abc" returns false.
        /// </summary>
        public static bool IstBediBeleglink(string beleglinkFeld)
        {
            if (string.IsNullOrWhiteSpace(beleglinkFeld))
                return false;

            // Trimming is done in three steps so that blanks both outside and inside the quotes
            // are removed.
            string bereinigt = beleglinkFeld.Trim().Trim('"').Trim();

            if (!bereinigt.StartsWith("BEDI ", StringComparison.OrdinalIgnoreCase))
                return false;

            // Substring(5) drops the five-character prefix "BEDI "; the rest must parse as a GUID
            // in any format that Guid.TryParse accepts.
            return Guid.TryParse(bereinigt.Substring(5).Trim(), out _);
        }

        /// <summary>
        /// Konvertiert Währungswerte zu Decimal.
        /// <para>Ist ein Komma vorhanden, wird der Wert als deutsche Formatierung konvertiert.</para>
        /// <para>Sonst wird der Punkt durch ein Komma ersetzt und der Wert als deutsche Formatierung konvertiert.</para>
        /// </summary>
        /// <param name="wert"></param>
        /// <returns></returns>
        public static decimal ParseBetragPunktOderDeutsch(string wert)
        {
            // A comma means German notation, so dots are thousands separators and are removed:
            // "1.234,56" becomes "1234,56" and then 1234.56. A null value throws here, and text
            // that still does not parse throws FormatException.
            if (wert.Contains(","))
            {
                return decimal.Parse(wert.Replace(".", string.Empty), CultureInfo.GetCultureInfo("de-DE"));
            }
            else
            {
                // Without a comma every dot becomes the decimal comma: "12.5" becomes "12,5" and
                // then 12.5. "1.234" likewise becomes 1.234, not 1234.
                return decimal.Parse(wert.Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
            }
        }

        /// <summary>
        /// Entfernt die angegebenen Zeichen aus der Datei.
        /// <para>Gibt ein <seealso cref="StreamWriter"/> mit dem bereinigtem Inhalt aus.</para>
        /// </summary>
        /// <param name="parser"></param>
        /// <param name="replaceZeichen"></param>
        /// <returns></returns>
        public static StreamWriter CleanDateiInhalt(vFirmenZuParser parser, params string[] replaceZeichen)
        {
            // The detected encoding is written back to parser.Encoding, so callers that read
            // parser.Encoding afterwards use the detected value.
            Encoding enc = Tools.Strings.ErkenneEncoding(parser.AktuelleDatei.DateiPfad, parser.Encoding);
            parser.Encoding = enc;

            string[] lines = File.ReadAllLines(parser.AktuelleDatei.DateiPfad, enc);
            // ParserZeilenIgnorieren + 1 lines are dropped from the top; with a setting of 0 only
            // the first line is skipped. The remaining lines are joined with CRLF.
            string s = string.Join("\x0D\x0A", lines.Skip(parser.ParserZeilenIgnorieren + 1));

            if (replaceZeichen.Length > 0)
            {
                // Each token is removed wherever it appears in the whole text, across all lines.
                // With no tokens the text is left unchanged.
                foreach (string zeichen in replaceZeichen)
                    s = s.Replace(zeichen, string.Empty);
            }

            MemoryStream ms = new MemoryStream();
            // The writer uses the possibly updated encoding, so the bytes match what the caller
            // passes to its reader.
            StreamWriter streamwriter = new StreamWriter(ms, parser.Encoding);
            streamwriter.WriteLine(s);
            streamwriter.Flush();
            // Rewinding is required: without it a reader on BaseStream would start at the end and
            // find no data. The writer and its stream are not disposed here, so the caller owns
            // them.
            ms.Position = 0;
            return streamwriter;
        }

        /// <summary>
        /// Erzeugt ein <seealso cref="Header"/> aus der ersten Zeile einer Datevdatei.
        /// </summary>
        /// <param name="ersteZeile">Erste Zeile im Datevheader</param>
        /// <param name="delimeter">Optional: Jeweilige Trennzeichen in der ersten Zeile der Datevdatei.</param>
        /// <returns></returns>
        public static Header ReadDatevHeaderFromFile(string ersteZeile, string delimeter = ";")
        {
            // The single line is placed in an in-memory stream so that TextFieldParser applies its
            // usual quoting rules to it.
            MemoryStream memstream = new MemoryStream();
            StreamWriter streamwriter = new StreamWriter(memstream, Encoding.Default);
            streamwriter.WriteLine(ersteZeile);
            streamwriter.Flush();
            memstream.Position = 0;

            // Lade die programmatisch angepasste Datei, anstatt die physikalische aus der BU.
            TextFieldParser csvReader = new TextFieldParser(streamwriter.BaseStream, Encoding.Default);
            csvReader.TextFieldType = FieldType.Delimited;
            csvReader.Delimiters = new string[] { delimeter };

            // Only the first record is read. Quoted fields come back without their quotes.
            string[] ersteZeileFelder = csvReader.ReadFields();
            csvReader.Close();

            // The shared mapper needs at least 31 fields; a shorter line throws
            // IndexOutOfRangeException there.
            return InnerReadDatevHeaderFromFile(ersteZeileFelder);
        }

        /// <summary>
        /// Erzeugt ein <seealso cref="Header"/> aus der Datevdatei.
        /// <para>Existiert die Datei nicht oder ist sie leer, wird null zurückgegeben.</para>
        /// </summary>
        /// <param name="fileName">Die zu bearbeitende Datei</param>
        /// <param name="encoding">Optional: Angabe der Dateikodierung, sofern nichts angegeben wird die Default</param>
        /// <returns></returns>
        public static Header ReadDatevHeaderFromFile(string fileName, Encoding encoding)
        {
            // A missing file or a file with no lines yields null instead of a Header, so callers
            // must check for null.
            if (!File.Exists(fileName))
                return null;

            // This read only serves the emptiness check and uses File.ReadAllLines' own encoding
            // detection; the parser below opens the file again with the given encoding.
            string[] alleZeilen = File.ReadAllLines(fileName);
            if (alleZeilen.Length == 0)
                return null;

            if (encoding == null)
                encoding = Encoding.Default;

            // The file overload always splits on ";"; unlike the string overload, it has no
            // separator parameter.
            TextFieldParser csvReader = new TextFieldParser(fileName, encoding);
            csvReader.TextFieldType = FieldType.Delimited;
            csvReader.Delimiters = new string[] { ";" };

            string[] ersteZeileFelder = csvReader.ReadFields();
            csvReader.Close();

            return InnerReadDatevHeaderFromFile(ersteZeileFelder);
        }

        /// <summary>
        /// Liest eine XML-Datei aus und erzeugt ein <seealso cref="BelegIndex"/>
        /// </summary>
        /// <param name="pfadZuDenDatevDaten"></param>
        /// <returns></returns>
        public static List<BelegIndex> ReadXmlIndexFromFile(string pfadZuDenDatevDaten, string xmlDateiName = "document.xml")
        {
            // A missing folder or one with no matching files yields an empty list, never null.
            List<BelegIndex> ret = new List<BelegIndex>();

            if (!Directory.Exists(pfadZuDenDatevDaten))
                return ret;

            // The search is recursive, so index files in every subfolder are collected into one
            // list.
            string[] docXmlPfade = Directory.GetFiles(pfadZuDenDatevDaten, xmlDateiName, System.IO.SearchOption.AllDirectories);
            if (docXmlPfade.Count() > 0)
            {

                docXmlPfade.ToList().ForEach((pfad) =>
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.IgnoreComments = true;
                    settings.IgnoreWhitespace = true;
                    settings.IgnoreProcessingInstructions = true;
                    // Comments, whitespace and processing instructions are dropped, so only
                    // elements and text reach the loop.
                    using (var xmlReader = XmlReader.Create(pfad, settings))
                    {
                        // Ignoriere alles bis zum Beginn des Abschnittes
                        xmlReader.ReadToFollowing("content");

                        // The subtree is limited to the first "content" element; anything after it
                        // in the file is not read.
                        XmlReader subTree = xmlReader.ReadSubtree();
                        BelegIndex indexCurrentItem = new BelegIndex();

                        // The item is built up across elements: "document" sets the GUID, and
                        // "extension" sets the name. A missing or malformed guid attribute makes
                        // Guid.Parse throw and stops reading of all remaining files.
                        while (subTree.Read())
                        {
                            if (subTree.NodeType == XmlNodeType.Element)
                            {
                                switch (subTree.Name)
                                {
                                    case "document":
                                        indexCurrentItem.Guid = Guid.Parse(subTree.GetAttribute("guid"));
                                        break;

                                    case "extension":
                                        indexCurrentItem.BelegName = subTree.GetAttribute("name");
                                        break;

                                    default:
                                        break;
                                }

                                // Als alles verfügbar für den Eintrag in eine Item für den Index zu hinterlegen.
                                if (indexCurrentItem.BelegName != string.Empty)
                                {
                                    // After an element has made BelegName differ from
                                    // string.Empty, the item is stored and a new one is started. A
                                    // name is therefore paired with the GUID of the last
                                    // "document" seen before it.
                                    ret.Add(indexCurrentItem);
                                    indexCurrentItem = new BelegIndex();
                                }
                            }
                        }

                        xmlReader.Skip();
                    }
                });
            }

            return ret;
        }

        /// <summary>
        /// Ausgabe des <see cref="Header"/> als String
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        public static string WandleDatevHeaderToString(Header header)
        {
            // One value is produced per public property, in the order GetProperties returns them,
            // and the values are joined with ";".
            List<string> headerProperties = new List<string>();
            foreach (PropertyInfo prop in header.GetType().GetProperties())
            {
                string val = string.Empty;
                object value = prop.GetValue(header);
                if (value == null)
                {
                    // Null values become an empty quoted field, so the column count stays the
                    // same.
                    val = "\"\"";
                }
                else
                {
                    // These three are quoted whatever their type, even though enum properties
                    // would otherwise be written as numbers.
                    if (prop.Name == "Kennzeichen" || prop.Name == "Formatname" || prop.Name == "Waehrung")
                    {
                        val = string.Format("\"{0}\"", value);
                    }
                    else if (prop.Name == "ErzeugtAm")
                    {
                        // ErzeugtAm is written unquoted as given.
                        val = value.ToString();
                    }
                    else
                    {
                        // The switch uses the base type's name: enums have System.Enum, structs
                        // have System.ValueType, and classes such as string fall to the default
                        // branch and are quoted. The (int) cast only works for enums whose
                        // underlying type is int.
                        switch (prop.PropertyType.BaseType.Name.ToLower())
                        {
                            case "enum":
                                val = ((int)value).ToString();
                                break;

                            case "valuetype":
                                // Value types use ToString, so decimals and dates follow the
                                // current culture.
                                val = value.ToString();
                                break;

                            default:
                                val = string.Format("\"{0}\"", value);
                                break;
                        }
                    }
                }
                headerProperties.Add(val);
            }

            return string.Join(";", headerProperties.ToArray());
        }

        /// <summary>
        /// Maps fixed column positions of a header line to Header properties. Columns 22 to 25 and
        /// 27 to 29 are ignored, and at least 31 fields are required.
        /// </summary>
        private static Header InnerReadDatevHeaderFromFile(string[] ersteZeile)
        {
            // Enum.Parse cannot parse an empty string, so an empty column 19 is treated as 0
            // before it is parsed.
            if (ersteZeile[19] == string.Empty)
                ersteZeile[19] = "0";

            // Any parse failure throws instead of returning a partial header. Enum.Parse accepts
            // either a member name or a numeric string. Slashes are removed from column 3 before
            // parsing, so "A/B" is looked up as "AB".
            return new Header()
            {
                Kennzeichen = (DatevFormat)Enum.Parse(typeof(DatevFormat), ersteZeile[0]),
                Versionsnummer = int.Parse(ersteZeile[1]),
                Formatkategorie = (DatevFormatkategorie)Enum.Parse(typeof(DatevFormatkategorie), ersteZeile[2]),
                Formatname = (DatevFormatName)Enum.Parse(typeof(DatevFormatName), ersteZeile[3].Replace("/", string.Empty)),
                Formatversion = (DatevFormatversion)Enum.Parse(typeof(DatevFormatversion), ersteZeile[4]),
                ErzeugtAm = ersteZeile[5],
                Importiert = ersteZeile[6],
                Herkunft = ersteZeile[7],
                ExportiertVon = ersteZeile[8],
                ImportiertVon = ersteZeile[9],
                Beraternummer = int.Parse(ersteZeile[10]),
                Mandantennummer = ersteZeile[11],
                WirtschaftsjahrBeginn = ersteZeile[12],
                Sachkontenlaenge = int.Parse(ersteZeile[13]),
                DatumVon = ersteZeile[14],
                DatumBis = ersteZeile[15],
                Bezeichnung = ersteZeile[16],
                DiktatKuerzel = ersteZeile[17],
                Buchungstyp = (DatevBuchungstypHeader)Enum.Parse(typeof(DatevBuchungstypHeader), ersteZeile[18]),
                Rechnungslegungszweck = (DatevRechnungsLegungszweck)Enum.Parse(typeof(DatevRechnungsLegungszweck), ersteZeile[19]),
                Festschreibung = (DatevFestschreibung)Enum.Parse(typeof(DatevFestschreibung), ersteZeile[20]),
                Waehrung = (DatevWaehrung)Enum.Parse(typeof(DatevWaehrung), ersteZeile[21]),
                Sachkontenrahmen = (DatevSachkontenrahmen)Enum.Parse(typeof(DatevSachkontenrahmen), ersteZeile[26]),
                AnwendungsInformation = ersteZeile[30]
            };
        }

        /// <summary>
        /// Schreibt die Datevdatei für Buchungsstapel.
        /// </summary>
        public static void SchreibeDatevBuchstapelDatei(string pfad, Header header, List<Buchungsstapel> saetze)
        {
            // Writes with Encoding.Default.
            SchreibeDatevBuchstapelDatei(pfad, header, saetze, Encoding.Default);
        }

        public static void SchreibeDatevBuchstapelDatei(string pfad, Header header, List<Buchungsstapel> saetze, Encoding enc)
        {
            // Any existing file at the path is overwritten, and a null encoding falls back to
            // Encoding.Default.
            using (StreamWriter ltf = new StreamWriter(pfad, false, enc ?? Encoding.Default))
            {
                ltf.AutoFlush = true;
                List<string> iList = new List<string>();
                // Builds the first line from the header by the same rules as
                // WandleDatevHeaderToString, except that Mandantennummer is also written unquoted.
                foreach (PropertyInfo prop in header.GetType().GetProperties())
                {
                    object value = prop.GetValue(header);
                    if (value == null)
                    {
                        iList.Add("\"\"");
                    }
                    else
                    {
                        string name = prop.Name;
                        string val = string.Empty;
                        if (name == "Kennzeichen" || name == "Formatname" || name == "Waehrung")
                        {
                            val = string.Format("\"{0}\"", value);
                        }
                        else if (name == "ErzeugtAm" || name == "Mandantennummer")
                        {
                            val = $"{value}";
                        }
                        else
                        {
                            switch (prop.PropertyType.BaseType.Name.ToLower())
                            {
                                case "enum":
                                    val = ((int)value).ToString();
                                    break;

                                case "valuetype":
                                    val = value.ToString();
                                    break;

                                default:
                                    val = string.Format("\"{0}\"", value);
                                    break;
                            }
                        }
                        iList.Add(val);
                    }
                }
                ltf.WriteLine(string.Join(";", iList));
                // The second line lists the column names: each property's DisplayAttribute.Name if
                // set, otherwise the property name, in the same property order as the data rows.
                string spalten = string.Join(";", typeof(Buchungsstapel).GetProperties()
                    .Select(x => x.GetCustomAttribute<DisplayAttribute>()?.Name ?? x.Name).ToArray());
                ltf.WriteLine(spalten);
                // Each property adds exactly one value, null or not, so every data row lines up
                // with the column line.
                foreach (Buchungsstapel satz in saetze)
                {
                    List<string> data = new List<string>();
                    foreach (PropertyInfo prop in satz.GetType().GetProperties())
                    {
                        object value = prop.GetValue(satz);
                        if (value == null)
                        {
                            // A null string property becomes an empty quoted field; any other null
                            // property becomes an empty field.
                            data.Add(prop.PropertyType == typeof(string) ? "\"\"" : string.Empty);
                        }
                        else
                        {
                            string name = prop.Name;
                            string val = string.Empty;
                            // Both the flag and Generalumkehr are quoted, while Skontosperre below
                            // is written unquoted as 1 or 0.
                            if (name == "SollHabenKennzeichen")
                            {
                                val = string.Format("\"{0}\"", value);
                            }
                            else if (name == "Skontosperre")
                            {
                                val = ((bool)value) ? "1" : "0";
                            }
                            else if (name == "Generalumkehr")
                            {
                                val = ((bool)value) ? "\"1\"" : "\"0\"";
                            }
                            else if (name == "SachverhaltLL")
                            {
                                // For this and the following numeric fields, 0 means "not set" and
                                // is written as an empty field; any other value uses ToString
                                // under the current culture.
                                val = (decimal)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "FunktionsergaenzungLL")
                            {
                                val = (int)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "BU49Hauptfunktiontyp")
                            {
                                val = (int)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "BU49Hauptfunktionsnummer")
                            {
                                val = (int)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "BU49Funktionsergaenzung")
                            {
                                val = (int)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "Stueck")
                            {
                                val = (decimal)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "Gewicht")
                            {
                                val = (decimal)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "EuSteuersatzUrsprung")
                            {
                                val = (decimal)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "Kurs")
                            {
                                // Kurs is left empty at 1 rather than 0, so 1 gives "" and 1.5
                                // gives its ToString text.
                                val = (decimal)value == 1 ? string.Empty : value.ToString();
                            }
                            else if (name == "EuSteuersatzBestimmungsland")
                            {
                                val = (decimal)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "BasisUmsatz")
                            {
                                val = (decimal)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "Skonto")
                            {
                                val = (decimal)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "SachverhaltLLAnzahlungen")
                            {
                                val = (int)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "EuSteuersatzAnzahlungen")
                            {
                                val = (decimal)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "Beteiligtennummer")
                            {
                                val = (int)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "Steuersatz")
                            {
                                val = (decimal)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "KennzeichenSoBilBuchung")
                            {
                                // Written as "1" only when true; false leaves the field empty.
                                val = ((bool)value) == false ? string.Empty : "1";
                            }
                            else if (name == "AbwSkontokonto")
                            {
                                val = (int)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "Postensperre")
                            {
                                // For this and the following enum fields, the zero or Offen value
                                // is written empty; any other value goes through the same
                                // base-type formatting as the default branch, which for an enum
                                // gives its integer value.
                                val = ((DatevBuchungssperre)value) == 0 ? string.Empty :
                                    prop.PropertyType.BaseType.Name.ToLower() switch
                                    {
                                        "enum" => ((int)value).ToString(),
                                        "valuetype" => value.ToString(),
                                        _ => string.Format("\"{0}\"", value),
                                    };
                            }
                            else if (name == "Zahlweise")
                            {
                                val = (DatevZahlweise)value == 0 ? string.Empty :
                                    prop.PropertyType.BaseType.Name.ToLower() switch
                                    {
                                        "enum" => ((int)value).ToString(),
                                        "valuetype" => value.ToString(),
                                        _ => string.Format("\"{0}\"", value),
                                    };
                            }
                            else if (name == "Skontotyp")
                            {
                                val = (DatevSkontoTyp)value == 0 ? string.Empty :
                                    prop.PropertyType.BaseType.Name.ToLower() switch
                                    {
                                        "enum" => ((int)value).ToString(),
                                        "valuetype" => value.ToString(),
                                        _ => string.Format("\"{0}\"", value),
                                    };
                            }
                            else if (name == "BuchungsTyp")
                            {
                                // BuchungsTyp and AbwVersteuerungsart compare with their Offen
                                // member rather than with 0.
                                val = (DatevBuchungsTyp)value == DatevBuchungsTyp.Offen ? string.Empty :
                                    prop.PropertyType.BaseType.Name.ToLower() switch
                                    {
                                        "enum" => ((int)value).ToString(),
                                        "valuetype" => value.ToString(),
                                        _ => string.Format("\"{0}\"", value),
                                    };
                            }
                            else if (name == "AbwVersteuerungsart")
                            {
                                val = (DatevAbweichendeVersteuerungsart)value == DatevAbweichendeVersteuerungsart.Offen ? string.Empty :
                                    prop.PropertyType.BaseType.Name.ToLower() switch
                                    {
                                        "enum" => ((int)value).ToString(),
                                        "valuetype" => value.ToString(),
                                        _ => string.Format("\"{0}\"", value),
                                    };
                            }
                            else if (name == "Geschaeftspartnerbank")
                            {
                                val = (int)value == 0 ? string.Empty : value.ToString();
                            }
                            else if (name == "Sachverhalt")
                            {
                                val = (DatevSachverhalt)value == 0 ? string.Empty :
                                    prop.PropertyType.BaseType.Name.ToLower() switch
                                    {
                                        "enum" => ((int)value).ToString(),
                                        "valuetype" => value.ToString(),
                                        _ => string.Format("\"{0}\"", value),
                                    };
                            }
                            else if (name == "Zinssperre")
                            {
                                val = (DatevZinssperre)value == 0 ? string.Empty :
                                    prop.PropertyType.BaseType.Name.ToLower() switch
                                    {
                                        "enum" => ((int)value).ToString(),
                                        "valuetype" => value.ToString(),
                                        _ => string.Format("\"{0}\"", value),
                                    };
                            }
                            else if (name == "KostenstelleMenge")
                            {
                                val = (decimal)value == 0 ? string.Empty : value.ToString();
                            }
                            else
                            {
                                // Properties without a rule of their own are written by base type:
                                // enums as int, value types via ToString, and everything else
                                // quoted.
                                val = prop.PropertyType.BaseType.Name.ToLower() switch
                                {
                                    "enum" => ((int)value).ToString(),
                                    "valuetype" => value.ToString(),
                                    _ => string.Format("\"{0}\"", value),
                                };
                            }
                            data.Add(val);
                        }
                    }

                    // A row is written as soon as it is complete; with AutoFlush each line reaches
                    // the file immediately.
                    ltf.WriteLine(string.Join(";", data));
                }
            }
        }
    }
}
