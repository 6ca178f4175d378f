/*
 * Merges one or more DATEV-style booking CSVs and their PDFs into a single import CSV, a zip of
 * document links and PDFs, and a JSON logbook. The constructor logs how many files there are,
 * validates them with CheckIncomingFiles, and only then runs Verarbeitung. Verarbeitung parses
 * each CSV (header at index 0, column titles at 1, bookings from 2), keeps only the first
 * fiscal-year group, links bookings to PDFs by document number, and writes the outputs. The
 * inherited file list, output folder, encoding, logbook, counters and result list are shared by
 * both steps.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using KaConnectDienste = Ralvitix.DataCS.ZALLABEX_GLOBAL_API.KaConnectDienste;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Schnittstellen;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
    
namespace Ralvitix.LogikCS.Konverter.KaConnect
{
    public class ExtfAmaInvoicePaket : KaConnectBasis, IKaConnect
    {
        /// <summary>
        /// All work, including writing output files, happens during construction, so creating an
        /// instance is the whole run.
        /// </summary>
        public ExtfAmaInvoicePaket(KaConnectUser user, KaConnectDienste dienst, string speicherPfad, Encoding encoding, bool isDebug = false)
           : base(user, dienst, speicherPfad, encoding, isDebug)
        {
            var anzahlDateien = _dateien.Count();
            if (anzahlDateien > 0)
                InnerSetLogbucheintrag($"{anzahlDateien} Datei(en) werden verarbeitet.");

            // A failed check skips processing entirely, leaving only the log entries written so
            // far.
            if (CheckIncomingFiles()) Verarbeitung();
        }

        public bool CheckIncomingFiles()
        {
            if (_dateien.Count() == 0)
            {
                InnerSetLogbucheintrag("Keine Dateien vorhanden.", 0, 1);
                return false;
            }
            else
            {
                // Lower-casing makes the extension test case-insensitive, so ".CSV" also counts.
                var csvFiles = _dateien.Where(x => x.ToLower().EndsWith(".csv"));
                if (csvFiles.Count() == 0)
                {
                    InnerSetLogbucheintrag("Keine Csv-Dateien vorhanden.", 0, 1);
                    return false;
                }
                // Stops at the first CSV that fails InnerCheckDatevCsv, so one bad file rejects
                // the whole batch without checking the rest.
                foreach (var f in csvFiles) if (!InnerCheckDatevCsv(f)) return false;
                return true;
            }
        }

        public void Verarbeitung()
        {
            InnerSetLogbucheintrag("Beginne Verarbeitung");
            var containers = new List<InnerDatevContainer>();
            var csvFiles = _dateien.Where(x => x.ToLower().EndsWith(".csv"));
            foreach (var fil in csvFiles)
            {
                var fi = new FileInfo(fil);
                InnerSetLogbucheintrag("Oeffne " + fi.Name);
                var lines = File.ReadAllLines(fi.FullName, _globalEncoding);
                InnerSetLogbucheintrag($"Anzahl gelesene Zeilen in der Datei {fi.Name} gesamt: {lines.Count()}");
                // Fewer than three lines means only the header and column titles are present; such
                // a file is skipped and contributes no container.
                if (lines.Count() < 3)
                {
                    InnerSetLogbucheintrag("Keine Buchungszeilen in der Datei " + fi.Name + " vorhanden.", 2, 1);
                    continue;
                }
                var container = new InnerDatevContainer();
                container.Header = ToolsAllgemein.ReadDatevHeaderFromFile(lines[0]);
                /// ab Zeile 2 sind die Kopfdaten des Datevs (Kontonamen), ab Zeile 3 beginnen die Buchungszeilen
                foreach (var bcl in lines.Skip(2))
                {
                    // Fields are read by position, so each booking line needs at least eleven
                    // semicolon-separated fields here and twenty for the document link later, or
                    // indexing throws.
                    var bres = bcl.Split(';');
                    var bs = new InnerDatevBuchungssatz();
                    bs.RohDaten = bcl;
                    // Field 11 is the document number, with whitespace and quotes removed, e.g.
                    // "RE-123" in quotes becomes RE-123.
                    bs.Belegfeld1 = bres[10].Trim().Replace("\"", string.Empty);
                    DateTime datu;
                    // The date field holds only day and month (ddMM), so the year comes from the
                    // fiscal-year start. Example: start 20230701 and field 1503 give 20231503,
                    // parsed as 15 March 2023.
                    DateTime.TryParseExact(container.Header.WirtschaftsjahrBeginn.Substring(0, 4) + bres[9], "yyyyddMM", _deDE, DateTimeStyles.None, out datu);
                    // A date before the fiscal-year start must belong to the following calendar
                    // year, so 15 March 2023 is re-parsed as 15 March 2024. A failed first parse
                    // leaves DateTime.MinValue, which also triggers this retry; if both fail the
                    // date stays MinValue.
                    if (datu < DateTime.ParseExact(container.Header.WirtschaftsjahrBeginn, "yyyyMMdd", _deDE)) DateTime.TryParseExact((int.Parse(container.Header.WirtschaftsjahrBeginn.Substring(0, 4)) + 1) + bres[9], "yyyyddMM", _deDE, DateTimeStyles.None, out datu);
                    bs.BuchungsDatum = datu;
                    container.Buchungssaetze.Add(bs);
                }
                containers.Add(container);
            }
            if (containers.Count == 0)
            {
                InnerSetLogbucheintrag("Keine Buchungszeilen vorhanden.", 0, 1);
                return;
            }
            var datev = new InnerDatevContainer();
            datev.Header = containers[0].Header;
            // The column-title line is read from the first CSV in the file list, which is not
            // necessarily the file that supplied containers[0] if that file was skipped.
            datev.Tabellenkopf = File.ReadAllLines(_dateien.Where(x => x.ToLower().EndsWith(".csv")).First(), _globalEncoding)[1];
            /// die Datevwerte aus den CSVs werden vor der Zusammenfassung neu initialisiert
            datev.Header.ErzeugtAm = DateTime.Now.ToString("yyyyMMddHHmmss");
            datev.Header.Herkunft = "KaConnect ralvitix IT & service gmbh.";
            /*letzte Bearbeitung der Header, Zeilen und Datei-Attribute bzw. Strukturen*/
            // Bei mehreren Containern müssen die Container mit demselben WJ zusammengefasst werden, weil die alleine aus
            // verschiedenen Source-Docs (CSVs) stammen
            var containerGroup = containers.GroupBy(x => x.Header.WirtschaftsjahrBeginn);

            InnerSetLogbucheintrag(".");

            // GroupBy keeps groups in order of first appearance, so the exported fiscal year is
            // that of the first container with bookings.
            InnerSetLogbucheintrag($"Es werden jetzt {containerGroup.First().Select(x => x.Buchungssaetze.Count()).Sum()} Buchungen fuer das WJ (Beginn {datev.Header.WirtschaftsjahrBeginn}) zusammengefasst");
            // Every later fiscal-year group is only reported, and its bookings are left out of the
            // output.
            foreach (var weiteresWj in containerGroup.Skip(1)) InnerSetLogbucheintrag($"Die {weiteresWj.Sum(x => x.Buchungssaetze.Count())} Buchungen des WJ (Beginn {weiteresWj.Key}) werden nicht exportiert; bitte gesondert hochladen", 0, 1);
            
            // Bookings are concatenated in container order and then in line order within each
            // file.
            datev.Buchungssaetze = containerGroup.First().SelectMany(x => x.Buchungssaetze).ToList();
            var datumBelege = new List<DateTime>();
            datev.Buchungssaetze.ForEach(x => datumBelege.Add(x.BuchungsDatum));
            // The list cannot be empty because each kept container has at least one booking line.
            // Example: bookings on 2024-01-05 and 2024-03-15 give DatumVon 20240105 and DatumBis
            // 20240315.
            datev.Header.DatumVon = datumBelege.Min().ToString("yyyyMMdd");
            // The counter rises once for each header field rewritten here and once for each
            // booking linked to a PDF.
            InhaltManipulationen++;
            datev.Header.DatumBis = datumBelege.Max().ToString("yyyyMMdd");
            InhaltManipulationen++;
            var pdfs = _dateien.Where(x => x.ToLower().EndsWith(".pdf")).ToArray();
            /// Aus dem Datev-Content erzuegen wir wie anfangs erwaehnt zwei Listen
            // 1. Liste: Wir schreiben den Rohdaten der Datev-Dateien jetzt einen Verweis hinein auf die jeweilige Datei (PDF)
            var xdd = new List<InnerDatevXmlDaten>();
            if (pdfs.Length > 0)
            {
                // Bookings without a document number are left unchanged, text field included.
                foreach (var bu in datev.Buchungssaetze.Where(x => x.Belegfeld1 != string.Empty))
                {
                    var bslines = bu.RohDaten.Split(';');
                    // Matching is a case-insensitive substring test on the full path, so number 12
                    // would also match a file named RE-123.pdf; only the first match is used.
                    var res = pdfs.Where(x => x.ToLower().Contains(bu.Belegfeld1.ToLower()));
                    if (res.Count() > 0)
                    {
                        var foinfo = new FileInfo(res.First());
                        // A fresh GUID per linked booking ties the CSV line to its XML document
                        // entry, so two bookings sharing one PDF produce two entries.
                        var guid = Guid.NewGuid().ToString();
                        xdd.Add(new InnerDatevXmlDaten { BelegNummer = bu.Belegfeld1, Guid = guid, PdfDateiName = foinfo.Name, Datum = bu.BuchungsDatum.ToString("yyyy/MM") });
                        // Field 20 gets the link text "BEDI" plus the GUID; unmatched bookings
                        // have this field cleared instead.
                        bslines[19] = "BEDI " + guid; // Feld 20 in Datev ist buchungszeilentext - dort stehen die XDD-Daten
                        InhaltManipulationen++;
                    }
                    else { bslines[19] = string.Empty; /* Buchungszeilentext löschen */ }
                    // Joining on the same separator rebuilds the line with every other field
                    // untouched.
                    bu.RohDaten = string.Join(";", bslines);
                }
            }
            InhaltZeilenVerarbeitet = datev.Buchungssaetze.Count();
            InnerSetLogbucheintrag($"Zeilen analysiert: {InhaltZeilen}");
            InnerSetLogbucheintrag($"Zeilen verarbeitet: {InhaltZeilenVerarbeitet}");
            InnerSetLogbucheintrag($"Manipulationen/Änderungen: {InhaltManipulationen}");
            InnerSetLogbucheintrag("Beende Verarbeitung");
            /// Fangen wir mit der XML an
            // 2. Liste: Wir schreiben die XML-Datei, die Verweise auf alle echten Dateien enthält (PDFs aus der AMA)
            if (xdd.Count() > 0 && pdfs.Count() > 0)
            {
                // The XML is only built when at least one booking was linked to a PDF.
                var doc = new XmlDocument();
                var decl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                doc.AppendChild(decl);
                var archive = doc.CreateElement("archive");
                archive.SetAttribute("version", "4.0");
                archive.SetAttribute("generatingSystem", "KaConnect");
                archive.SetAttribute("xmlns", "http://xml.datev.de/bedi/tps/document/v04.0");
                // schemaLocation must sit in the XML Schema instance namespace, hence the prefixed
                // attribute rather than SetAttribute.
                archive.Attributes.Append(doc.CreateAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance")).Value = "http://xml.datev.de/bedi/tps/document/v04.0/Document_v040.xsd";
                archive.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                var header = doc.CreateElement("header");
                var date = doc.CreateElement("date");
                date.InnerText = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                header.AppendChild(date);
                var description = doc.CreateElement("description");
                description.InnerText = "DatevExport Merge a AI-Export";
                header.AppendChild(description);
                archive.AppendChild(header);
                var content = doc.CreateElement("content");
                foreach (var x in xdd)
                {
                    // Each entry carries the booking's GUID, the PDF file name and a three-level
                    // repository path ending in the booking month.
                    var document = doc.CreateElement("document");
                    document.SetAttribute("guid", x.Guid);
                    document.SetAttribute("processID", "1");

                    var extension = doc.CreateElement("extension");
                    extension.Attributes.Append(doc.CreateAttribute("xsi", "type", "http://www.w3.org/2001/XMLSchema-instance")).Value = "File";
                    extension.SetAttribute("name", x.PdfDateiName);
                    document.AppendChild(extension);

                    var repository = doc.CreateElement("repository");

                    var level1 = doc.CreateElement("level");
                    level1.SetAttribute("id", "1");
                    level1.SetAttribute("name", "Amainvoice");
                    repository.AppendChild(level1);

                    var level2 = doc.CreateElement("level");
                    level2.SetAttribute("id", "2");
                    level2.SetAttribute("name", "Belege");
                    repository.AppendChild(level2);

                    var level3 = doc.CreateElement("level");
                    level3.SetAttribute("id", "3");
                    // The third level is the booking month, e.g. 2024/03.
                    level3.SetAttribute("name", x.Datum);
                    repository.AppendChild(level3);

                    document.AppendChild(repository);
                    content.AppendChild(document);
                }
                archive.AppendChild(content);
                doc.AppendChild(archive);
                // The link XML goes into the output folder so it can be packed next to the PDFs.
                doc.Save(Path.Combine(_speicherPfad, _datevBelegLinkXml));
                // Die gescannten  Referenzbelege für die erstellte Exportdatei im XML Format (Zuordnung zwischen der Buchung und dem zugehörigen Pdf)
                // Die betreffenden Pdf-Dateien
                var zipFiles = new List<string>();
                // The zip receives every PDF in the input, not just the linked ones, plus the link
                // XML.
                zipFiles = pdfs.ToList();
                zipFiles.Add(Path.Combine(_speicherPfad, _datevBelegLinkXml));
                ZipTools.ZipAnlegen( Path.Combine(_speicherPfad, "Belege.zip"), zipFiles.ToArray(), true);
                ErgebnisDateien.Add(Path.Combine(_speicherPfad, "Belege.zip"));
            }

            /// Logbuch schreiben
            var logbook = Tools.ProtokolleUndReporte.GeneriereLogbuchDatei(new KaConnectWebUser { Nachname = _user.Nachname, Vorname = _user.Vorname },
                _speicherPfad, Logbuch, GlobalApiFirmenProtokollArt.Json);
            // The logbook is generated after the closing entries, so it covers the whole run.
            ErgebnisDateien.Add(Path.Combine(_speicherPfad, logbook));
            /// Datev-Datei schreiben
            var outfile = Path.Combine(_speicherPfad, "EXTF_KaConnect_IMPORT.csv");
            var sb = new StringBuilder();
            // Output order is rewritten header, original column titles, then each booking line as
            // possibly modified above.
            sb.AppendLine(ToolsAllgemein.WandleDatevHeaderToString(datev.Header));
            sb.AppendLine(datev.Tabellenkopf);
            datev.Buchungssaetze.ForEach(x => sb.AppendLine(x.RohDaten));
            // File.WriteAllText replaces any earlier file of the same fixed name in the output
            // folder.
            File.WriteAllText(outfile, sb.ToString(), _globalEncoding);
            ErgebnisDateien.Add(outfile);
        }
    }
}
