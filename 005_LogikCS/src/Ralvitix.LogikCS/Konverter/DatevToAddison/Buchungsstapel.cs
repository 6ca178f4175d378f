/*
 * Converts a DATEV booking batch, held as semicolon-separated text in Daten.DateiInhalt, into
 * AddisonBuchungssatz records and appends them to Daten.AddisonBuchungssaetze. All of the work
 * happens in the constructor. It parses each line by fixed field positions, links a PDF receipt to
 * each record, and then hands the receipts to the document system. Receipts are matched first by
 * the GUID in field 19 against Daten.XmlBelegIndex and otherwise by Beleg1 inside the folder's PDF
 * file names. LiegtImOrdner keeps file moves inside the batch folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Microsoft.VisualBasic.FileIO;
using Ralvitix.LogikCS.Tools;
using System.IO.Compression;
using System.IO;
namespace Ralvitix.LogikCS.Konverter.DatevToAddison
{
    public class Buchungsstapel : AddisonBase
    {
        public Buchungsstapel(Container daten) : base(daten)
        {
            // The text is re-encoded with Daten.Encoding into a memory stream and rewound to
            // position 0, so the parser, which reads stw.BaseStream, starts at the first line.
            MemoryStream memoryStream = new MemoryStream();
            StreamWriter stw = new StreamWriter(memoryStream, Daten.Encoding);
            stw.Write(Daten.DateiInhalt);
            stw.Flush();
            memoryStream.Position = 0;

            // The PDF list is taken once before parsing, so files renamed further down in the loop
            // are not part of this list.
            string[] pdfFiles = Directory.GetFiles(Daten.DateiInfo.DirectoryName, "*.pdf");

            using (var parser = new TextFieldParser(stw.BaseStream, Daten.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.Delimiters = new string[] { ";" };
                while (!parser.EndOfData)
                {
                    Guid currentBelegGuid;

                    // Every line the parser returns is mapped, with no header skipped. Each line
                    // therefore needs at least 124 fields, and a shorter one throws
                    // IndexOutOfRangeException out of the constructor.
                    string[] fields = parser.ReadFields();
                    AddisonBuchungssatz satz = new AddisonBuchungssatz();
                    satz.Beleg1 = fields[10];
                    // Beleg2 is filled only when field 47 holds exactly the label "Beleg2".
                    if (fields[47] == "Beleg2")
                    {
                        satz.Beleg2 = fields[48];
                    }
                    else
                    {
                        satz.Beleg2 = string.Empty;
                    }
                    satz.Buchungstext = fields[13];
                    satz.Waehrung = fields[2];
                    satz.HabenKonto = fields[7];
                    satz.SollKonto = fields[6];
                    satz.Buchungsschluessel = fields[8];

                    // Prüfung für die Gegenkonten, ob es beim Haben-Konto und Soll-Konto eine unterkonto gibt.
                    // Falls ja, übergabe als unterkonto
                    if (satz.HabenKonto.Split('.').Length > 1)
                    {
                        // Only the first two dot-separated parts are used: "1200.5" becomes
                        // account "1200" with sub-account "5", and in "1200.5.7" the "7" is
                        // dropped.
                        var mainAcc = satz.HabenKonto.Split('.')[0];
                        var subAcc = satz.HabenKonto.Split('.')[1];

                        satz.HabenKonto = mainAcc;
                        satz.HabenUnterKonto = subAcc;
                    }
                    if (satz.SollKonto.Split('.').Length > 1)
                    {
                        var mainAcc = satz.SollKonto.Split('.')[0];
                        var subAcc = satz.SollKonto.Split('.')[1];

                        satz.SollKonto = mainAcc;
                        satz.SollUnterkonto = subAcc;
                    }

                    DateTime datum;
                    // Field 9 carries only day and month (ddMM), and the year comes from the first
                    // four characters of WirtschaftsjahrBeginn. If parsing fails, datum stays
                    // DateTime.MinValue and is written out unchanged.
                    DateTime.TryParseExact(fields[9] + Daten.DatevHeader.WirtschaftsjahrBeginn.Substring(0, 4), "ddMMyyyy", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out datum);
                    // Dates that fall before the start of the fiscal year belong to its second
                    // calendar year. With a fiscal year starting on the first of July, "1503"
                    // first gets the start year, lands before the start, and is moved one year
                    // forward.
                    if (datum > DateTime.MinValue && datum < DateTime.ParseExact(Daten.DatevHeader.WirtschaftsjahrBeginn, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None))
                    {
                        datum = datum.AddYears(1);
                    }

                    // ToString uses the current culture, so the text format of both dates depends
                    // on the machine settings.
                    satz.BelegDatum = datum.ToString();
                    satz.BuchungsDatum = datum.ToString();
                    satz.Beleg2VonLinksNachRechtsAusgeben = false;
                    satz.Beleg1VonLinksNachRechtsAusgeben = false;

                    if (!string.IsNullOrEmpty(fields[114]))
                    {
                        // Turns DDMMYYYY into DD.MM.YYYY. A non-empty value shorter than eight
                        // characters throws ArgumentOutOfRangeException.
                        satz.LeistungsDatum = fields[114].Substring(0, 2) + "." + fields[114].Substring(2, 2) + "." + fields[114].Substring(4, 4);
                    }
                    else
                    {
                        satz.LeistungsDatum = string.Empty;
                    }


                    // The "BEDI " prefix is removed before parsing. If parsing fails,
                    // currentBelegGuid is Guid.Empty, which matches only index entries whose Guid
                    // is also empty.
                    Guid.TryParse(fields[19].Replace("BEDI ", string.Empty), out currentBelegGuid);
                    IEnumerable<Ralvitix.ModelsCS.GlobalRalvitixApi.Datev.BelegIndex> belegIndices = Daten.XmlBelegIndex.Where(x => x.Guid == currentBelegGuid);

                    if (belegIndices.Any())
                    {
                        // The target name is the GUID as 32 hex digits without hyphens plus
                        // ".pdf". An existing file with that name is used directly, and otherwise
                        // the indexed file is moved to that name.
                        string belegGuidText = belegIndices.First().Guid.ToString().Replace("-", string.Empty);
                        if (File.Exists(Path.Combine(Daten.DateiInfo.DirectoryName, belegGuidText + ".pdf")))
                        {
                            satz.BelegName = belegGuidText + ".pdf";
                        }
                        else
                        {
                            try
                            {
                                string pdfSrcPath = Path.Combine(Daten.DateiInfo.DirectoryName, belegIndices.First().BelegName);
                                string pdfDesPath = Path.Combine(Daten.DateiInfo.DirectoryName, belegGuidText + ".pdf");
                                // A BelegName that resolves outside the batch folder, for example
                                // through "..", is not moved, and the record gets no receipt. A
                                // missing source file makes File.Copy throw, and the catch also
                                // leaves the name empty.
                                if (LiegtImOrdner(Daten.DateiInfo.DirectoryName, pdfSrcPath))
                                {
                                    File.Copy(pdfSrcPath, pdfDesPath);
                                    File.Delete(pdfSrcPath);
                                    satz.BelegName = belegGuidText + ".pdf";
                                }
                                else
                                {
                                    satz.BelegName = String.Empty;
                                }
                            }
                            catch (Exception ex)
                            {
                                satz.BelegName = String.Empty;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(satz.Beleg1) && pdfFiles.Where(x => x.Contains(satz.Beleg1)).Count() > 0)
                    {
                        satz.BelegName = Path.GetFileName(pdfFiles.Where(x => x.Contains(satz.Beleg1)).FirstOrDefault());
                    }
                    else
                    {
                        satz.BelegName = string.Empty;
                    }

                    satz.Betrag = fields[0].TryParse();
                    // An "H" in field 1 (credit side), in either case, makes the amount negative.
                    if (fields[1].ToUpper() == "H") satz.Betrag *= -1;

                    satz.Kosten1 = fields[36];
                    satz.Kosten2 = fields[37];

                    if (!string.IsNullOrEmpty(fields[47]) && !string.IsNullOrEmpty(fields[48])) satz.Buchungssatz = fields[48];

                    if (satz.Buchungsschluessel != string.Empty && _steuerschluessel13b.Contains(satz.Buchungsschluessel))
                    {
                        satz.Fallart13b = "1";
                    }

                    // Blank means 0, and any other text goes through decimal.Parse with the
                    // current culture, so a non-numeric value throws FormatException out of the
                    // constructor.
                    satz.EuSteuersatzBestimmung = string.IsNullOrWhiteSpace(fields[40]) ? 0 : decimal.Parse(fields[40]);
                    satz.EuSteuersatzUrsprung = string.IsNullOrWhiteSpace(fields[123]) ? 0 : decimal.Parse(fields[123]);

                    satz.UmsatzSteuerId = fields[39];
                    satz.UmsatzSteuerIdUrsprung = fields[112];

                    satz.Wechselkurs = fields[3];

                    // This always overwrites Buchungssatz, including a value taken from field 48
                    // above: field 117 equal to "1" gives "2", and anything else gives an empty
                    // string.
                    if (fields[117] == "1")
                    {
                        satz.Buchungssatz = "2";
                    }
                    else
                    {
                        satz.Buchungssatz = string.Empty;
                    }

                    if (!string.IsNullOrEmpty(fields[116]))
                    {
                        // Same DDMMYYYY to DD.MM.YYYY reshaping as LeistungsDatum, with the same
                        // length requirement.
                        satz.NettoDatum = fields[116].Substring(0, 2) + "." + fields[116].Substring(2, 2) + "." + fields[116].Substring(4, 4);
                    }
                    else
                    {
                        satz.NettoDatum = string.Empty;
                    }

                    satz.Buchungskreis = string.Empty;
                    satz.MOOS_Land = string.Empty;

                    Daten.AddisonBuchungssaetze.Add(satz);
                }
            }
            stw.Close();
            try
            {
                // This runs only after every line has been added. Its failure is caught, so the
                // converted records remain in Daten.
                SetBelegeToDokumenteSystem();
            }
            catch (Exception ex)
            {
                // DocuWare-Belegablage ist kein harter Konverter-Fehler: in die Log-Datei vermerken und weiterkonvertieren.
                Console.Error.WriteLine("[Buchungsstapel] DocuWare-Belegablage uebersprungen (siehe auch Log): " + ex.Message);
                try
                {
                    // The fallback uses the same root and daily file naming scheme as
                    // InnerLogToFile.
                    string fallbackLogRoot = string.IsNullOrEmpty(Daten?.LogFilePath) ? @"C:\TaxPilotTemp" : Daten.LogFilePath;
                    if (!Directory.Exists(fallbackLogRoot)) Directory.CreateDirectory(fallbackLogRoot);
                    File.AppendAllText(Path.Combine(fallbackLogRoot, $"{DateTime.Now:yyyyMMdd}_Logging.txt"),
                        $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} WARNUNG: DocuWare-Belegablage fehlgeschlagen: {ex.GetType().Name}: {ex.Message}\n");
                }
                catch { /* Logging selbst darf NIEMALS den Konverter-Ablauf killen. */ }
            }
        }

        /// <summary>
        /// Both paths are made absolute first. A separator is appended to the base, so a sibling
        /// folder whose name only starts with the base name, such as "Daten2" against "Daten", does
        /// not count as inside. The comparison ignores case.
        /// </summary>
        private static bool LiegtImOrdner(string basisOrdner, string pfad)
        {
            string basis = Path.GetFullPath(basisOrdner).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(pfad).StartsWith(basis, StringComparison.OrdinalIgnoreCase);
        }
    }
}
