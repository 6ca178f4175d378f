/*
 * Reads booking batches and fiscal years of an Addison client through the afibu project API, and
 * imports booking records into it. Each public method attaches a new AddFibuProjectImp to the
 * client number before use. The reading methods walk the fiscal years backwards from the last one
 * by stepping to the day before a year's start. ImportFibu first calls GetAlleWirtschaftsjahre and
 * splits the records by fiscal year. For each year it writes a control file and a tilde-separated
 * CSV to the temp path, runs RwBuchungsImport on them, and collects messages and counters into one
 * ImportReturn. InnerFillStapel maps afibu batches and their posting lines into the model types.
 */
using Ralvitix.AddisonToKK.Logik;
using Ralvitix.AddisonToKK.Models.Addison;
using Ralvitix.AddisonToKK.Models.Import;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Buchungsstapel = Ralvitix.AddisonToKK.Models.Addison.Buchungsstapel;

namespace Ralvitix.AddisonToKK
{
    /// <summary>
    /// Financial accounting access for one Addison login; the credentials go to AddisonBaseConnect,
    /// whose _addisonConnect indexer supplies the client objects used here.
    /// </summary>
    public class Finanzbuchhaltung : AddisonBaseConnect
    {
       
        public Finanzbuchhaltung(string addisonUser, string addisonPasswort) : base(addisonUser, addisonPasswort)
        {            
        }

        /// <summary>
        /// Liest die Buchungsstapel aus und gibt diese zurueck
        /// </summary>
        /// <returns></returns>
        public List<Buchungsstapel> GetBuchungsStapelListe(int mandantId, DateTime datum)
        {
            List<Buchungsstapel> retVal = new List<Buchungsstapel>();
            addisonbasics.AddMandant mandant = _addisonConnect[mandantId];            
            afibu.AddFibuProjectImp fibu = new afibu.AddFibuProjectImp();
            fibu.AttachMandantenNr(mandantId);
            // The fiscal year is looked up only by the month and year of datum, so the day within
            // the month does not affect which year is chosen.
            afibu.RwFibuWJ wj = fibu[datum.Month, datum.Year];
            if (wj == null)
                return null;
            afibu.RwBuchungsstapelWJ stapel = wj.getBuchungsstapelWJ;
            // Null is returned both when no fiscal year matches and when the year has no batches,
            // so callers never receive an empty list from these cases.
            if (stapel == null || stapel.m_Count == 0)
                return null;

            // Only batch header data is filled here, because InnerFillStapel is called with
            // fillBuchungen left at false.
            for(int i = 0; i < stapel.m_Count; i++)
                retVal.Add(InnerFillStapel(stapel[i]));

            return retVal;
        }

        /// <summary>
        /// Liest den Buchungsstapel aus und gibt diesen zurueck
        /// </summary>
        /// <returns></returns>
        public Buchungsstapel GetBuchungsStapel(int mandantId, int stapelnummer, bool systemBuchungen = false)
        {
            Buchungsstapel retVal = new Buchungsstapel();
            addisonbasics.AddMandant mandant = _addisonConnect[mandantId];
            afibu.AddFibuProjectImp fibu = new afibu.AddFibuProjectImp();
            fibu.AttachMandantenNr(mandantId);
            // The search starts at the latest fiscal year and moves to older ones until a batch
            // with matching id and posting lines is found.
            afibu.RwFibuWJ wj = fibu.GetLastWJ;
            DateTime beginn = wj != null ? wj.m_Beginn : DateTime.MinValue;
            while(wj != null)
            {
                afibu.RwBuchungsstapelWJ stapel = wj.getBuchungsstapelWJ;
                for (int i = 0; i < stapel.m_Count; i++)
                {
                    afibu.RwBuchungsstapel bstapel = stapel[i];
                    // A batch whose id matches but that has no bookings is skipped, so the search
                    // continues in older fiscal years.
                    if (bstapel.m_ObjectID == stapelnummer && bstapel.AnzahlBuchungen > 0)
                    {
                        retVal = InnerFillStapel(bstapel, true, systemBuchungen);
                        break;
                    }
                }
                // Finding the batch is judged by the filled lines, not by the id match alone: if
                // every line was filtered out in InnerFillStapel, the walk goes on to the previous
                // year.
                if (retVal.Buchungsaetze.Any())
                    wj = null;
                else
                {
                    // The day before the current year's start selects the previous fiscal year;
                    // for a year beginning 2023-01-01 this gives 2022-12-31, so the indexer is
                    // asked for month 12 of 2022.
                    beginn = wj.m_Beginn.AddDays(-1);
                    wj = fibu[beginn.Month, beginn.Year];
                }
                    
            }

            // Null means no fiscal year held a matching batch with at least one posting line that
            // passed the filter.
            return retVal.Buchungsaetze.Any() ? retVal : null;           
        }

        /// <summary>
        /// Ermittelt die Wirtschaftsjahre zu einem Mandanten
        /// </summary>
        /// <param name="mandantId"></param>
        /// <returns></returns>
        public Dictionary<DateTime, DateTime> GetAlleWirtschaftsjahre(int mandantId)
        {
            // Keys are fiscal year start dates and values are end dates, collected from the newest
            // year back to the oldest.
            Dictionary<DateTime, DateTime> retVal = new Dictionary<DateTime, DateTime>();
            addisonbasics.AddMandant mandant = _addisonConnect[mandantId];
            addisonbasics.AddProject project = mandant.GetFibuProject;
            if (project != null)
            {
                afibu.AddFibuProjectImp fibu = new afibu.AddFibuProjectImp();
                fibu.AttachMandantenNr(mandantId);
                afibu.RwFibuWJ wj = fibu.GetLastWJ;
                DateTime beginn = wj != null ? wj.m_Beginn : DateTime.MinValue;
                while (wj != null)
                {
                    // A start date already seen means the lookup for the earlier date returned a
                    // year that was already stored, so the walk ends here instead of looping.
                    if (retVal.ContainsKey(wj.m_Beginn))
                    {
                        wj = null;
                        continue;
                    }
                    retVal.Add(wj.m_Beginn, wj.m_Ende);
                    beginn = wj.m_Beginn.AddDays(-1);
                    wj = fibu[beginn.Month, beginn.Year];
                }
            }
            project = null;
            mandant = null;
            return retVal;
        }

        /// <summary>
        /// Importiert eine uebergebene passende Importstruktur in das Addison-System
        /// </summary>
        /// <param name="stapel"></param>
        /// <returns></returns>
        public ImportReturn ImportFibu(Models.Import.Buchungsstapel stapel)
        {
            ImportReturn retVal = new ImportReturn();
            //Pruefung vorhandensein Mandant + Wirtschaftsjahr
            addisonbasics.AddMandant mandant = _addisonConnect[stapel.AddisonMandantId] ?? throw new AddisonToKkException(string.Format("Mandant mit der Id {0} konnte nicht ermittelt werden.", stapel.AddisonMandantId));
            // The fiscal year bounds are needed to split the records, because each import run
            // below covers exactly one fiscal year.
            Dictionary<DateTime, DateTime> wjListe = GetAlleWirtschaftsjahre(stapel.AddisonMandantId);
            if (wjListe == null || !wjListe.Any())
                throw new AddisonToKkException(string.Format("Zum Mandanten mit der Id {0} existieren keine Wirtschaftsjahre.", stapel.AddisonMandantId));

            foreach (KeyValuePair<DateTime, DateTime> wj in wjListe)
            {
                // Bounds are inclusive on the date part, so a record dated 2023-03-15 falls into a
                // year from 2023-01-01 to 2023-12-31. Records outside every fiscal year are never
                // imported, and a BelegDatum that DateTime.Parse cannot read throws.
                List<Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz> saetze = stapel.AddisonDatensaetze.Where(x => DateTime.Parse(x.BelegDatum).Date >= wj.Key && DateTime.Parse(x.BelegDatum).Date <= wj.Value).ToList();
                if (saetze.Count > 0)
                {
                    retVal.LogMeldungen.AppendLine(string.Format("Start des Importes fuer {0} Buchungen aus WJ {1}-{2}.", saetze.Count, wj.Key, wj.Value));
                    //Erstelle Config dateien
                    var configGuid = Guid.NewGuid().ToString().Replace("-", string.Empty);
                    string configPath = Path.Combine(stapel.TempPfad, configGuid + ".cfg");
                    // The control file content is generated from the AddisonBuchungssatz type and
                    // describes the CSV layout that InnerGetAddisonCsvContent writes.
                    string configInhalt = ConfigGenerator<Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz>.GeneriereSteuerDateiInhalt();
                    File.WriteAllText(configPath, configInhalt, stapel.Encoding);
                    retVal.LogMeldungen.AppendLine(string.Format("Steuerdatei {0} erstellt", configPath));

                    string csvDatenPath = Path.Combine(stapel.TempPfad, configGuid + ".csv");
                    StringBuilder csvDatenInhalt = InnerGetAddisonCsvContent(saetze);
                    File.WriteAllText(csvDatenPath, csvDatenInhalt.ToString(), stapel.Encoding);
                    retVal.LogMeldungen.AppendLine(string.Format("Steuerdatei {0} erstellt", csvDatenPath));


                    //Fibuprojekt holen
                    addisonbasics.AddProject fibuProject = mandant.GetFibuProject;
                    // Without a Fibu project nothing is imported for this year, but the end log
                    // line is still written and the temp files are still deleted.
                    if (fibuProject != null)
                    {
                        try
                        {
                            afibu.AddFibuProjectImp project = new afibu.AddFibuProjectImp();
                            project.AttachMandantenNr(stapel.AddisonMandantId);
                            afibu.RwBuchungsImport import = new afibu.RwBuchungsImport();
                            import.str_ConfigDatei = configPath;
                            import.strImportDatei = csvDatenPath;
                            import.DefaultBuchungsstapelName = stapel.Stapelname;
                            import.str_BuchungsText = stapel.Stapelname;
                            import.m_SichernUndLoeschen = 0;
                            import.str_ImportVariante = "Addison";

                            string retMeldung = string.Empty;
                            // The indexer is called with the client id and the CSV path before the
                            // error descriptions of the import are read out.
                            object ret = import[stapel.AddisonMandantId, csvDatenPath];
                            retMeldung = import.get_FirstErrorDescription(out string desc, out int zeile);
                            // Messages are read as a queue: the first via
                            // get_FirstErrorDescription, then get_NextErrorDescription until an
                            // empty one. Each is classed as Error if its text contains "Fehler"
                            // and as Warning otherwise, with the reported line number kept.
                            if (retMeldung != null && retMeldung.Length > 0)
                            {
                                retVal.ImportRueckMeldungen.Add(new ImportRueckmeldung() { Art = retMeldung.Contains("Fehler") ? Models.Enumerations.FehlerArten.Error : Models.Enumerations.FehlerArten.Warning, Rueckmeldung = retMeldung, Zeilennummer = zeile });
                                while (!string.IsNullOrEmpty(retMeldung))
                                {
                                    retMeldung = import.get_NextErrorDescription(out desc, out zeile);
                                    if (string.IsNullOrEmpty(retMeldung))
                                        break;
                                    retVal.ImportRueckMeldungen.Add(new ImportRueckmeldung() { Art = retMeldung.Contains("Fehler") ? Models.Enumerations.FehlerArten.Error : Models.Enumerations.FehlerArten.Warning, Rueckmeldung = retMeldung, Zeilennummer = zeile });
                                }
                            }

                            //Counter erhoehen (wenn mehrere Wirtschaftsjahre)
                            retVal.ZaehlerBuchungen += import.AnzahlImportierteBuchungen;
                            // The counts are added rather than assigned, so with records spread
                            // over several fiscal years the totals cover all runs.
                            retVal.ZaehlerZeilen += import.AnzahlImportierteZeilen;

                            import = null;
                            project = null;
                            fibuProject = null;

                        }
                        catch (Exception ex)
                        {
                            // The message combines the full type name, the exception message, any
                            // inner message and the stack trace into one string.
                            throw new AddisonToKkException(GetType().Namespace + "." + GetType().Name + ": " + ex.Message + " " + ex.InnerException?.Message + " " + ex.StackTrace);
                        }
                    }
                    retVal.LogMeldungen.AppendLine(string.Format("Ende des Importes fuer {0} (WJ {1}-{2}) Buchungen.", saetze.Count, wj.Key, wj.Value));
                    //Aufraeumen
                    File.Delete(configPath);
                    File.Delete(csvDatenPath);                    
                }
            }
            return retVal;
        }

        public void test(int mandantId, DateTime datum)
        {
        }

        /// <summary>
        /// Erstellt aus der neutralen Addison-Datenstruktur das Buchungsstapel-Object
        /// </summary>
        /// <param name="stapel"></param>
        /// <param name="fillBuchungen"></param>
        /// <returns></returns>
        private Buchungsstapel InnerFillStapel(afibu.RwBuchungsstapel stapel, bool fillBuchungen = false, bool systemBuchungen = false)
        {
            // The header fields are copied for every batch; posting lines are added only when
            // fillBuchungen is set.
            Buchungsstapel retVal = new Buchungsstapel()
            {
                Aenderungsdatum = stapel.m_Aenderungsdatum,
                AnzahlBuchungen = stapel.AnzahlBuchungen,
                Buchungsdatum = stapel.m_BuchungsDatum,
                Erstellungsdatum = stapel.m_Erstellungsdatum,
                LetzteKontrollsumme = stapel.LetzteKontrollsumme,
                Name = stapel.m_Name,
                ObjektId = stapel.m_ObjectID
            };
            if (fillBuchungen && stapel.AnzahlBuchungen > 0)
            {
                for (int i = 0; i < stapel.AnzahlBuchungen; i++)
                {
                    afibu.RwBuchung buchung = stapel[i];
                    // Up to 1000 account lines per booking are visited. The first line with a zero
                    // amount or m_IsEingabe other than 1 ends the scan of that booking, so later
                    // lines are not read even if they would match.
                    for (int j = 0; j < 1000; j++)
                    {
                        buchung.SeekKontierZeile(j);
                        // Each SeekKontierZeile call moves the same buchung object to line j, so
                        // the m_ fields read below belong to that line.
                        if (buchung.m_Betrag != 0 && buchung.m_IsEingabe == 1)
                        {
                            Buchungssatz satz = new Buchungssatz()
                            {
                                BelegDatum = buchung.m_BelegDatum,
                                BelegLink = buchung.m_BelegLink,
                                Belegnummer1 = buchung.m_Belegnummer1,
                                Belegnummer2 = buchung.m_Belegnummer2,
                                Belegnummer2Eingabe = buchung.m_Belegnummer2Eingabe,
                                Betrag = buchung.m_Betrag,
                                BuchungsId = buchung.m_BuchungsId,
                                Buchungskreis = buchung.m_Buchungskreis,
                                Buchungsnummer = buchung.m_Buchungsnr,
                                Buchungsschluessel = buchung.m_Buchungsschluessel,
                                Buchungstext = buchung.m_Buchungstext,
                                Gegenkonto = buchung.m_Gegenkonto,
                                isAutomatik = buchung.m_isAutomatik,
                                IsEingabe = buchung.m_IsEingabe,
                                IsValidPos = buchung.m_IsValidPos,
                                Konto = buchung.m_Konto,
                                Kost1 = buchung.m_Kost1,
                                Kost2 = buchung.m_Kost2,
                                Steuerbetrag = buchung.m_Steuerbetrag,
                                SteuerProzentsatz = buchung.m_SteuerProzentsatz,
                                Steuerschluessel = buchung.m_Steuerschluessel
                            };

                            retVal.Buchungsaetze.Add(satz);
                        }                            
                        else
                            break;
                    }
                }

            }

            return retVal;
        }

        /// <summary>
        /// Builds one CSV line per record from the properties marked with DisplayAttribute, ordered
        /// by their Order value.
        /// </summary>
        private StringBuilder InnerGetAddisonCsvContent(List<Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz> saetze)
        {
            StringBuilder retVal = new StringBuilder();
            foreach (Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz zeile in saetze)
            {
                string line = string.Empty;
                // Properties without DisplayAttribute are left out entirely, so the column order
                // depends only on the Order values.
                foreach (System.Reflection.PropertyInfo info in zeile.GetType().GetProperties().Where(p => p.IsDefined(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), false)).OrderBy(p => ((System.ComponentModel.DataAnnotations.DisplayAttribute)p.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), false)[0]).Order))
                {
                    var att = info.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), false)
                        .Cast<System.ComponentModel.DataAnnotations.DisplayAttribute>().SingleOrDefault();
                    
                    // Each value is quoted and followed by a tilde. For Konto 1200 with Order 1
                    // and Betrag 100 with Order 2, the line is "1200"~"100"~, and a null value
                    // gives ""~.
                    line += att != null ? string.Format("\"{0}\"~", info.GetValue(zeile)) : "\"\"";
                }
                // Joining a single-element array returns that line unchanged, so each row keeps
                // its trailing tilde.
                retVal.AppendLine(string.Join("~", new string[] { line }));
            }
            return retVal;
        }
    }
}
