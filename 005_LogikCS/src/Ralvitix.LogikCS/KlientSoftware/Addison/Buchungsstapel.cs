/*
 * Imports booking records into the client's Addison accounting, one import run per fiscal year.
 * The constructor runs Init and then Import on an STA thread. Init selects the client and resets
 * the counters. Import asks InnerGetWirtschaftsjahre for the fiscal year ranges. For each range
 * with matching records, it writes a temporary control file and a CSV file built by
 * GetAddisonCsvContent, hands both to the afibu COM import, and logs what the import reports.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Ralvitix.LogikCS.Tools;

namespace Ralvitix.LogikCS.KlientSoftware.Addison
{
    public class Buchungsstapel : Connect, IImportToKlientSoftware
    {
        /// <summary>
        /// Aufbau des Objektes mit Start des Imports in ein neu erzeugtes STA-Thread
        /// </summary>
        /// <param name="daten"></param>
        public Buchungsstapel(ModelsCS.GlobalRalvitixApi.Addison.Container daten) : base(daten)
        {
            // Init and Import run in this order inside the same STA thread, because Import needs
            // the _mandant that Init sets.
            ThreadHelfer.RunInSTAThread(() => 
            {
                Init();
                Import();
            });
        }

        /// <summary>
        /// Wird (STA) nur einmalig aufgerufen, ggf. sind Mandanten mit mehreren WJ im AddisonContainer.AddisonBuchungssaetze vorhanden
        /// </summary>
        public void Init()
        {
            // With no records, the method returns before any client lookup, so _mandant stays
            // unset; Import returns at its own matching check.
            if (Daten.AddisonBuchungssaetze.Count == 0)
                return;

            var alleMandanten = _addisonConnection.GetMandanten;
            // int.Parse throws if the client number in the header is not numeric.
            _mandant = _addisonConnection.GetMandant[int.Parse(Daten.DatevHeader.Mandantennummer)];
            if (_mandant == null)
                throw new Exception(GetType().Namespace + "." + GetType().Name + ": Mandant (" + Daten.DatevHeader.Mandantennummer + ") konnte nicht gewaehlt werden.");
                        
            // The counters are reset only here, because Import adds the results of every fiscal
            // year to them.
            Daten.ImportCounter = 0;
            Daten.ImportCounterZeilen = 0;
        }

        /// <summary>
        /// Erzeugt für jedes Wirtschaftsjahr eine Steuerdatei
        /// So das im aktuellem WJ erfolgreich importiert wird
        /// </summary>
        public void Import()
        {
            if (Daten.AddisonBuchungssaetze.Count == 0)
                return;

            // Keys are fiscal year starts at 00:00:00 and values are fiscal year ends at 23:59:59.
            // An empty result means the client or its fiscal years could not be read, which aborts
            // the whole import.
            Dictionary<DateTime, DateTime> wj = InnerGetWirtschaftsjahre();
            if (wj == null || wj.Count == 0)
                throw new Exception("Wirtschaftsjahre nicht vorhanden.");

            List<AddisonBuchungssatz> saetze;

            foreach (var periods in wj)
            {
                // Compares the date part of BelegDatum with the range, including both ends. For
                // example, a record dated 2023-12-31 falls inside 2023-01-01 00:00:00..2023-12-31
                // 23:59:59. Records outside every range are never imported.
                saetze = Daten.AddisonBuchungssaetze.Where(x => DateTime.Parse(x.BelegDatum).Date >= periods.Key && DateTime.Parse(x.BelegDatum).Date <= periods.Value).ToList();
                if (saetze.Count == 0)
                    continue;

                // A GUID without dashes gives each fiscal year its own base name, so the .cfg and
                // .csv files of one run belong together and do not collide.
                string fileName = Guid.NewGuid().ToString().Replace("-", string.Empty);

                try
                {
                    // The control file is generated from an empty record instance, so its content
                    // depends only on the record type, not on the data.
                    string addisonSteuerDateiInhalt = ConfigGenerator<AddisonBuchungssatz>.GeneriereSteuerDateiInhalt(Daten.DateiInfo.DirectoryName, new AddisonBuchungssatz());

                    string steuerDatei = Path.Combine(Daten.DateiInfo.DirectoryName, fileName + ".cfg");
                    File.WriteAllText(steuerDatei, addisonSteuerDateiInhalt, Daten.Encoding);

                    StringBuilder csvInhalt = GetAddisonCsvContent(saetze);
                    string csvFile = Path.Combine(Daten.DateiInfo.DirectoryName, fileName + ".csv");
                    File.WriteAllText(csvFile, csvInhalt.ToString(), Daten.Encoding);

                    dynamic fibuProjekt = _mandant.GetFibuProject();

                    // Without a Fibu project, no import takes place, but the two files are still
                    // written and then deleted below.
                    if (fibuProjekt != null)
                    {
                        dynamic rwImport = _afibuInterOp.CreateInstance("afibu.AddFibuProjectImpClass");
                        rwImport.AttachMandantenNr(_mandant.m_MandantenNr);

                        dynamic rwObj = _afibuInterOp.CreateInstance("afibu.RwBuchungsImportClass");
                        rwObj.str_ConfigDatei = steuerDatei;
                        rwObj.strImportDatei = csvFile;
                        rwObj.DefaultBuchungsstapelName = Daten.DatevHeader.Bezeichnung;
                        rwObj.str_BuchungsText = Daten.DatevHeader.Bezeichnung;
                        // All import options are set before StartImport, which receives the client
                        // number and the CSV path.
                        rwObj.m_SichernUndLoeschen = false;
                        rwObj.str_ImportVariante = "Addison";

                        var result = rwObj.StartImport(_mandant.m_MandantenNr, csvFile);

                        Daten.ImportLogging.Add(new ImportRueckmeldung { Fehler = FehlerArten.Information, Meldung = string.Format("StartImport(Mandant={0}, CSV={1}) = {2}", _mandant.m_MandantenNr, Path.GetFileName(csvFile), result), Rueckmeldung = string.Empty, Zeilennummer = 0 });

                        string fst, msg;
                        int pos;
                        // Reads the error list of the import object: the first entry here, the
                        // rest through NextErrorDescription until it returns null or empty.
                        fst = rwObj.FirstErrorDescription(out msg, out pos);
                        if (fst != null)
                        {
                            Daten.ImportLogging.Add(new ImportRueckmeldung
                            {
                                Fehler = fst.IndexOf("Fehler", StringComparison.OrdinalIgnoreCase) >= 0 ? FehlerArten.Fehler : FehlerArten.Information,
                                Meldung = msg,
                                Rueckmeldung = fst,
                                Zeilennummer = pos
                            });

                            while (!string.IsNullOrEmpty(fst = rwObj.NextErrorDescription(out msg, out pos)))
                            {
                                Daten.ImportLogging.Add(new ImportRueckmeldung
                                {
                                    Fehler = fst.Contains("Fehler") ? FehlerArten.Warnung : FehlerArten.Information,
                                    Meldung = msg,
                                    Rueckmeldung = fst,
                                    Zeilennummer = pos
                                });
                            }
                        }

                        int buchungen = (int)rwObj.AnzahlImportierteBuchungen;
                        int zeilen = (int)rwObj.AnzahlImportierteZeilen;

                        // Adds the counts from the import object to the totals across all fiscal
                        // years.
                        Daten.ImportCounter += buchungen;
                        Daten.ImportCounterZeilen += zeilen;

                        Daten.ImportLogging.Add(new ImportRueckmeldung { Fehler = FehlerArten.Information, Meldung = string.Format("AnzahlImportierteBuchungen={0}, AnzahlImportierteZeilen={1}", buchungen, zeilen), Rueckmeldung = string.Empty, Zeilennummer = 0 });

                        rwObj = null;
                        rwImport = null;
                        fibuProjekt = null;
                    }

                    File.Delete(steuerDatei);
                    File.Delete(csvFile);
                }
                catch (Exception exp)
                {
                    // Wraps the error into a new exception carrying the class name, message, inner
                    // message and stack trace; the original exception is not attached as
                    // InnerException.
                    throw new Exception(GetType().Namespace + "." + GetType().Name + ": " + exp.Message + " " + exp.InnerException?.Message + " " + exp.StackTrace);
                }
            }
            // Clears the client after all fiscal years, so a further Import needs a new Init
            // first.
            _mandant = null;
        }

        /// <summary>
        /// Erzeugt die CSV-Datei für Afibu
        /// </summary>
        /// <returns>den fertigen Inhalt der Datei</returns>
        private StringBuilder GetAddisonCsvContent(List<AddisonBuchungssatz> saetze)
        {
            StringBuilder csvInhalt = new StringBuilder();

            foreach (var satz in saetze)
            {
                string zeile = string.Empty;

                // The fields come from the same ConfigGenerator type that produced the control
                // file.
                foreach (var feld in ConfigGenerator<AddisonBuchungssatz>.GetImportFelder(satz))
                {
                    // Each field value is put in double quotes and followed by "~". For example,
                    // fields A and B give "A"~"B"~, with a trailing separator.
                    zeile += string.Format("\"{0}\"~", feld.GetValue(satz));
                }

                // string.Join over a one-element array returns that element unchanged, so the line
                // is appended as built.
                csvInhalt.AppendLine(string.Join("~", new string[] { zeile }));
            }

            return csvInhalt;
        }

        /// <summary>
        /// Ermittelt überschneidungsfreie Wirtschaftsjahre
        /// </summary>
        /// <returns>Wirtschaftsjahre</returns>
        private Dictionary<DateTime, DateTime> InnerGetWirtschaftsjahre()
        {
            Dictionary<DateTime, DateTime> wirtschaftsjahre = new Dictionary<DateTime, DateTime>();
            int mandantenNummer = int.Parse(Daten.DatevHeader.Mandantennummer);
            var alleMandanten = _addisonConnection.GetMandanten;
            // The client is looked up again here with its own number parse, independently of the
            // _mandant set in Init.
            var mandant = _addisonConnection.GetMandant[mandantenNummer];

            if (mandant == null)
            {
                // A missing client is only logged and gives an empty result, which Import turns
                // into an exception.
                InnerLogToFile(string.Format("{0}: Mandant {1} konnte nicht ermittelt werden.", GetType().Name, mandantenNummer), FehlerArten.Fehler);
                return wirtschaftsjahre;
            }
            dynamic fibuProjekt = mandant.GetFibuProject();
            if (fibuProjekt != null)
            {
                dynamic fibuProjektImport = _afibuInterOp.CreateInstance("afibu.AddFibuProjectImpClass");
                if (fibuProjektImport == null)
                {
                    InnerLogToFile(GetType().Name + ": afibu.AddFibuProjectImpClass konnte nicht instanziiert werden.", FehlerArten.Fehler);
                    return wirtschaftsjahre;
                }
                fibuProjektImport.AttachMandantenNr(mandantenNummer);

                // Walks backwards from the latest fiscal year. Each next year is searched by the
                // month and year of the day before the current start. For example, a start of
                // 2024-01-01 leads to SearchFibuWJ(12, 2023).
                dynamic aktuellesWirtschaftsjahr = fibuProjektImport.GetLastWJ();
                while (aktuellesWirtschaftsjahr != null)
                {
                    // Stops when a start date is already stored, so a search that returns the same
                    // year again cannot loop forever. It also stops when SearchFibuWJ returns
                    // null.
                    if (wirtschaftsjahre.ContainsKey(aktuellesWirtschaftsjahr.m_Beginn))
                    {
                        aktuellesWirtschaftsjahr = null;
                    }
                    else
                    {
                        // Only the date parts are kept, so the range covers the whole first and
                        // last day.
                        wirtschaftsjahre.Add(new DateTime(aktuellesWirtschaftsjahr.m_Beginn.Year, aktuellesWirtschaftsjahr.m_Beginn.Month, aktuellesWirtschaftsjahr.m_Beginn.Day, 0, 0, 0), new DateTime(aktuellesWirtschaftsjahr.m_Ende.Year, aktuellesWirtschaftsjahr.m_Ende.Month, aktuellesWirtschaftsjahr.m_Ende.Day, 23, 59, 59));

                        DateTime ende = aktuellesWirtschaftsjahr.m_Beginn.AddDays(-1);
                        aktuellesWirtschaftsjahr = fibuProjektImport.SearchFibuWJ(ende.Month, ende.Year);
                    }
                }
            }

            return wirtschaftsjahre;
        }
    }
}
