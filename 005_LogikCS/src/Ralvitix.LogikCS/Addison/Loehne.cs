/*
 * Connects the application's wage records with the AddisonLohn payroll library. It reads a
 * client's (Mandant) wage types and staff from the payroll project, and it writes wage rows back
 * in two ways: as a CSV booking import through the finance import object, or as single wage
 * movements. Each reader first resolves the client with Mandanten().GetMandant and only touches
 * payroll when GetLohnProject is not null. The writers log their start and end through log.
 * ErzeugeAddisonLohnbewegungsdaten also needs addisonConnection to be open, and it collects rows
 * that fail in Fehlerhaft_Lohnimport.
 */
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.LogikCS.DataBaseLogik;
using Ralvitix.LogikCS.RalvitixApi;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.Addison;
using Ralvitix.ModelsCS.Enumerations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using addison = AddisonLohn;

namespace Ralvitix.LogikCS.Addison
{
    /// <summary>
    /// Uses log, addisonConnection, addisonUser and addisonPasswort, which are not declared in this
    /// class body.
    /// </summary>
    public class Loehne : Connect
    {
        /// <summary>
        /// Holds the rows that failed in the last ErzeugeAddisonLohnbewegungsdaten run. It is
        /// cleared when each run starts, so callers read it after the call returns.
        /// </summary>
        public List<Ralvitix.ModelsCS.Addison.Lohn> Fehlerhaft_Lohnimport { get; set; } = new List<Ralvitix.ModelsCS.Addison.Lohn>();
        public Loehne() : base()
        {

        }
        /// <summary>
        /// Returns the client's wage types as model objects, converting each library field with
        /// Convert. The list is empty when the client has no payroll project.
        /// </summary>
        public List<Lohnart> GetMandantLohnarten(long addisonMandantId)
        {
            List<Ralvitix.ModelsCS.Addison.Lohnart> lohns = new List<Ralvitix.ModelsCS.Addison.Lohnart>();
            // The unchecked cast to int wraps ids outside the int range instead of failing.
            addisonbasics.IAddMandant mand = new Ralvitix.LogikCS.DataBaseLogik.Mandanten().GetMandant((int)addisonMandantId);
            if (mand.GetLohnProject != null)
            {
                var lohn = new addison.LohnClass();
                // int.Parse of the id text throws OverflowException for ids outside the int range,
                // where the cast above would wrap.
                lohn.AttachMandantenNr(int.Parse(addisonMandantId.ToString()));
                addison.IDynamicCollection lohnarten = lohn.Lohnarten;
                foreach (addison.ILohnart lohnart in lohnarten)
                {
                    lohns.Add(new Ralvitix.ModelsCS.Addison.Lohnart() { Bezeichnung = Convert.ToString(lohnart.Bezeichnung), AbrufBetrag = Convert.ToDecimal(lohnart.AbrufBetrag), Nummer = Convert.ToInt32(lohnart.Nummer) });
                }
            }
            return lohns;
        }
        
        /// <summary>
        /// Scans all wage types of the client in order and returns the first whose Nummer equals
        /// addisonLohnartId. It returns null when none matches or the client has no payroll
        /// project.
        /// </summary>
        public addison.Lohnart GetLohnart(long addisonMandantId,long addisonLohnartId)
        {
            addisonbasics.IAddMandant mand = new Ralvitix.LogikCS.DataBaseLogik.Mandanten().GetMandant((int)addisonMandantId);

            if(mand.GetLohnProject != null)
            {
                var lohn = new addison.LohnClass();
                lohn.AttachMandantenNr(int.Parse(addisonMandantId.ToString()));
                addison.IDynamicCollection lohnarten = lohn.Lohnarten;
                foreach (addison.ILohnart lohnart in lohnarten)
                {
                    if (Convert.ToBoolean(Convert.ToInt64(lohnart.Nummer) == addisonLohnartId))
                    {
                        // The enumerated item is cast to the concrete Lohnart class, so an item of
                        // another type throws InvalidCastException.
                        return (addison.Lohnart)lohnart;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one Person per payroll staff member. The exit date comes from the newest personal
        /// version found by walking back month by month from the current month.
        /// </summary>
        public List<Ralvitix.ModelsCS.Addison.Person> GetMandantPersonal(long addisonMandantId)
        {

            List<Ralvitix.ModelsCS.Addison.Person> persons = new List<Ralvitix.ModelsCS.Addison.Person>();


            addisonbasics.IAddMandant mand = new Ralvitix.LogikCS.DataBaseLogik.Mandanten().GetMandant((int)addisonMandantId);

            if (mand.GetLohnProject != null)
            {

                addisonbasics.AddProject project = new addisonbasics.AddProject();
                project = mand.GetLohnProject;
                
                var lohn = new addison.LohnClass();
                // The project is passed through object so it can be cast to the library's own
                // IAddProject interface type.
                lohn.Attach((addison.IAddProject)(object)project);
                foreach (addison.IPersonal p in lohn.Personal)
                {
                    //** vor Datenabruf Version setzen
                    addison.PersonalVersion version = new addison.PersonalVersion();
                    DateTime DateTimeverion = new DateTime();
                    // Builds text of the form two-digit month, dot, four-digit year, so month 3
                    // gives "03." plus the year. If the current culture cannot parse it, the value
                    // stays DateTime.MinValue.
                    DateTime.TryParse(DateTime.Now.Month.ToString("00") + "." + DateTime.Now.Year.ToString(), out DateTimeverion);

                    // Tries at most 100 months, moving back one month after each miss. The loop
                    // stops at the first month where get_Version returns a version, so version
                    // stays null only when all 100 months miss.
                    for (int i = 1;i<= 100;i++)
                    {
                        version = p.get_Version(DateTimeverion, (short)DateTimeverion.Month);
                        if (version != null)
                            break;

                        DateTimeverion = DateTimeverion.AddMonths(-1);
                    }

                    string austrittsdatum;

                    if (version != null)
                    { 
                        // Austritt holds a day count. Only a value above zero counts as an exit
                        // date; zero or a negative value gives an empty string.
                        if(Convert.ToBoolean(Convert.ToDouble(version.get_Daten("Austritt")) > 0))
                        {
                            DateTime enddate = new DateTime();
                            DateTime.TryParse("30.12.1899", out enddate);
                            // Adds the day count to the base date parsed above, which is the OLE
                            // Automation epoch. A value of 2 gives two days after it, and a
                            // fractional part becomes the time of day. The result is turned into
                            // text with the current culture.
                            austrittsdatum = enddate.AddDays(Convert.ToDouble(double.Parse(version.get_Daten("Austritt").ToString()).ToString())).ToString();
                        }
                        else
                        {
                            austrittsdatum = string.Empty;
                        }
                    }
                    else
                    {
                        austrittsdatum = string.Empty;
                    }

                    Ralvitix.ModelsCS.Addison.Person per = new Ralvitix.ModelsCS.Addison.Person
                    {
                        Id = Convert.ToInt64(p.Id),
                        Nummer = Convert.ToInt64(p.Nummer),
                        FirmenNr = Convert.ToString(p.FirmenNr),
                        Name = Convert.ToString(p.Name)
                    };

                    DateTime austritt = per.Austrittsdatum;

                    // On an empty string TryParse fails and sets austritt to default(DateTime).
                    // Staff without an exit therefore end up with DateTime.MinValue, whatever the
                    // initial value was.
                    DateTime.TryParse(austrittsdatum,out austritt);

                    per.Austrittsdatum = austritt;

                    persons.Add(per);
                }
            }

            return persons.ToList();
        }
        /// <summary>
        /// Selects the previous month, then for each staff member whose Nummer equals personalId
        /// opens a wage entry session with the stored user and password. It creates a wage movement
        /// dated one month back with the wage type numbered 6620 from GetLohnart and closes the
        /// session right away.
        /// </summary>
        public decimal ForschungsFunktion(long mandantId,long personalId)
        {
            decimal zaehle = 0;
            addisonbasics.IAddMandant mand = new Ralvitix.LogikCS.DataBaseLogik.Mandanten().GetMandant((int)mandantId);

            if (mand.GetLohnProject != null)
            {
                var lohn = new addison.LohnClass();
                lohn.AttachMandantenNr(int.Parse(mandantId.ToString()));
                // The month is passed as the full DateTime text in the current culture's format.
                lohn.SelectMonat(Convert.ToString(System.DateTime.Now.AddMonths(-1)));
                addison.IDynamicCollection personalListe = lohn.Personal;
                foreach(addison.Personal a in personalListe)
                {
                    if(a.Nummer == personalId)
                    {
                        addison.Personal personal = a;

                        addison.LohnErfassung lohnErfassung = new addison.LohnErfassung();
                        lohnErfassung.Open(addisonPasswort,addisonUser);

                        

                        addison.Lohnbewegung lohnbewegung = lohnErfassung.Create(personal, System.DateTime.Now.AddMonths(-1), GetLohnart(mandantId,6620));

                        lohnErfassung.Close(0);
                    }
                } 
            }

            return zaehle;

        }

        /// <summary>
        /// Turns each row into one semicolon-separated line by reflecting over its public
        /// properties, writes the lines to a timestamped CSV in tempPfad, and runs the finance
        /// booking import on that file. It then logs every message the import reports.
        /// </summary>
        public void ErzeugeAddisonBuchungsstapel(long mandantId, List<Ralvitix.ModelsCS.Addison.Lohn> addisonArbeitszeiten, string tempPfad)
        {
            // An empty list returns before any check or log entry, so a zero mandantId does not
            // throw in that case.
            if (addisonArbeitszeiten.Count == 0)
                return;
            // Adds a trailing backslash so the file name below lands inside the folder.
            if (!tempPfad.EndsWith(@"\"))
                tempPfad = tempPfad + @"\";
            if (mandantId == 0)
                throw new ArgumentNullException("mandantId nicht uebergeben");

            log("Import Start", FehlerArten.Info);

            Ralvitix.LogikCS.DataBaseLogik.Mandanten mand = new DataBaseLogik.Mandanten();
            addisonbasics.IAddMandant mandant = mand.GetMandant((int)mandantId);

            log(" - Import erfolgt fuer Mandant " + mandant.m_Name + " (" + mandant.m_MandantenNr.ToString() + ")", FehlerArten.Info);

            StringBuilder sb = new StringBuilder();

            foreach (Ralvitix.ModelsCS.Addison.Lohn lohn in addisonArbeitszeiten)
            {
                string values = string.Empty;
                foreach (var property in lohn.GetType().GetProperties())
                {
                    // A null property value throws NullReferenceException and aborts the whole
                    // method. Column order follows the order that GetProperties returns.
                    values += property.GetValue(lohn).ToString() + ';';
                }

                // Drops the last ';', so "1;2;3;" becomes "1;2;3".
                sb.AppendLine(values.Substring(0,values.Length-1));
            }

            // Nothing separates the client number from the Unix seconds, so client 12 at seconds S
            // gives "import_12S.csv". Two runs for one client within the same second use the same
            // name.
            string csv = tempPfad + @"import_" + mandant.m_MandantenNr.ToString() + DateTimeOffset.Now.ToUnixTimeSeconds().ToString() + @".csv";

            log(" - zu importierende Datei: " + csv, FehlerArten.Info);

            // The import only runs when DateiAnlegen reports success; otherwise only the start and
            // end entries are logged.
            if (OrdnerUndDateien.DateiAnlegen(csv,sb.ToString(),System.Text.Encoding.Default))
            {
                afibu.AddFibuProjectImp projectFibu = new afibu.AddFibuProjectImp();
                projectFibu.AttachMandantenNr((int)mandantId);
                afibu.RwBuchungsImport rwBi = new afibu.RwBuchungsImport()
                {
                    str_ConfigDatei = @"\\fileserver.example\addison$\AConnect\Config\LohnUndGehalt.cfg",
                    strImportDatei = csv,
                    DefaultBuchungsstapelName = "Lohn-Import",
                    str_BuchungsText = "Lohn-Import",
                    m_SichernUndLoeschen = 0,
                    str_ImportVariante = "Addison",
                };


                string tabelle = string.Empty;
                int zeile = 0;


                int errorStatus = rwBi.get_StartImport(Convert.ToInt32(mandant.m_MandantenNr), csv);
                // The first message is logged even when it is empty. tabelle and zeile are filled
                // by reference.
                string descirbtion = rwBi.get_FirstErrorDescription(ref tabelle, ref zeile);

                // Any message containing "Fehler" is logged as an error and all other messages as
                // info. The same rule applies in the loop below.
                if (descirbtion.Contains("Fehler"))
                {
                    log(" - " + descirbtion.ToString(), FehlerArten.Fehler);
                }
                else
                {
                    log(" - " + descirbtion, FehlerArten.Info);
                }

                descirbtion = rwBi.get_NextErrorDescription(ref tabelle,ref zeile);

                // Reads further messages until the import returns null or an empty string.
                while(!string.IsNullOrEmpty(descirbtion))
                {
                    if (descirbtion.Contains("Fehler"))
                    {
                        log(" - " + descirbtion, FehlerArten.Fehler);
                    }
                    else
                    {
                        log(" - " + descirbtion, FehlerArten.Info);
                    }

                    descirbtion = rwBi.get_NextErrorDescription(ref tabelle, ref zeile);
                }

            }

            log("Import Ende", FehlerArten.Info);
        }


        public void ErzeugeAddisonLohnbewegungsdaten(List<Ralvitix.ModelsCS.Addison.Lohn> addisonArbeitszeiten, vCloudSystem Parser)
        {
            // Takes the debug flag, container name and current file name from the parser for the
            // statistics report.
            ErzeugeAddisonLohnbewegungsdaten(addisonArbeitszeiten, Parser.IstDebug, Parser.ParserContainerName, Parser.aktuelleDatei.Name);
        }

        public void ErzeugeAddisonLohnbewegungsdaten(List<Ralvitix.ModelsCS.Addison.Lohn> addisonArbeitszeiten)
        {
            // Runs without parser context: not in debug mode, with empty parser name and source.
            ErzeugeAddisonLohnbewegungsdaten(addisonArbeitszeiten, false, string.Empty, string.Empty);
        }

        /// <summary>
        /// Groups the rows by client number. For each client, when the connection is open, it posts
        /// each row as a wage movement and writes all rows and the failed rows to files. It then
        /// reports counters to the statistics API.
        /// </summary>
        public void ErzeugeAddisonLohnbewegungsdaten(List<Ralvitix.ModelsCS.Addison.Lohn> addisonArbeitszeiten, bool Debug, string Parsername, string Quelle)
        {
            Ralvitix.LogikCS.RalvitixApi.Statistik api = new Ralvitix.LogikCS.RalvitixApi.Statistik(new Ralvitix.ModelsCS.GlobalRalvitixApi.LoginDaten()
            {
                FirmenNummer = "2",
                Login = "string",
                Password = "string",
                Url = Debug ? "https://localhost:7078/" : "https://api.statistics.example"
            });

            Fehlerhaft_Lohnimport.Clear();
            // Lists the distinct client numbers in order of first appearance.
            var lohnImport = addisonArbeitszeiten.GroupBy(x => x.Firmennummer).Select(x => x.Key).ToList();
            foreach (string mand in lohnImport)
            {
                List<Ralvitix.ModelsCS.Addison.Lohn> FehlerhafteAddisonLohn = new List<ModelsCS.Addison.Lohn>();

                // A null Firmennummer matches an empty one. The query is deferred, so each Count,
                // ToList and foreach runs it again.
                var AddisonLohn = addisonArbeitszeiten.Where(x => (x.Firmennummer ?? "") == (mand ?? ""));

                if (addisonConnection != null && addisonConnection.IsOpen > 0)
                {
                    if (AddisonLohn.Count() == 0)
                        break;

                    this.log("Import Start", FehlerArten.Info);

                    addison.Lohn lohn = new addison.Lohn();
                    // A non-numeric client number throws here, outside the per-row try, and ends
                    // the whole method.
                    lohn.AttachMandantenNr(int.Parse(mand));

                    foreach (Ralvitix.ModelsCS.Addison.Lohn li in AddisonLohn)
                    {
                        try
                        {
                            // Each row gets its own entry session opened on the shared client Lohn
                            // object.
                            addison.LohnErfassung lohnbew = new addison.LohnErfassung();

                            lohnbew.OpenLohn(lohn);

                            // A row is skipped when Betrag, Kostenstelle, Kostentraeger,
                            // AnzahlStunden, Abrechnungstag and AnzahlTage are all zero, unless
                            // Prozentsatz is not zero. All zeros with Prozentsatz "5" is still
                            // posted. Text that will not parse throws and is caught below as a
                            // failed row.
                            if (!(decimal.Parse(li.Betrag) == 0 && 
                                int.Parse(li.Kostenstelle)==0 && 
                                int.Parse(li.Kostentraeger)==0 && 
                                decimal.Parse(li.AnzahlStunden)==0 && 
                                int.Parse(li.Abrechnungstag) == 0 && 
                                decimal.Parse(li.AnzahlTage)==0) || 
                                decimal.Parse(li.Prozentsatz) != 0) 
                            
                            {
                                // Creates the movement by period, staff number and wage-type
                                // number. Only the non-zero fields below are then set, and the
                                // rest keep the library's values.
                                addison.Lohnbewegung lbw = lohnbew.CreateByNr(DateTime.Parse(li.Abrechnungszeitraum), Convert.ToUInt32(li.Personalnummer), Convert.ToUInt32(li.Lohnart));

                                if (decimal.Parse(li.Betrag) != 0)
                                {
                                    lbw.Betrag = Convert.ToDouble(li.Betrag);
                                }

                                if (int.Parse(li.Kostenstelle) != 0)
                                {
                                    lbw.Kostenstelle = Convert.ToUInt32(li.Kostenstelle);
                                }

                                if (int.Parse(li.Kostentraeger) != 0)
                                {
                                    lbw.Kostentraeger = Convert.ToUInt32(li.Kostentraeger);
                                }

                                if (decimal.Parse(li.AnzahlStunden) != 0)
                                {
                                    lbw.Stunden = Convert.ToDouble(li.AnzahlStunden);
                                }

                                if (int.Parse(li.Abrechnungstag)!=0)
                                {
                                    lbw.Tag = Convert.ToUInt16(li.Abrechnungstag);
                                }

                                if (decimal.Parse(li.AnzahlTage)!=0)
                                {
                                    lbw.Tage = Convert.ToDouble(li.AnzahlTage);
                                }
                                if (decimal.Parse(li.Prozentsatz) != 0)
                                {
                                    lbw.Prozentsatz = Convert.ToDouble(li.Prozentsatz);
                                }
                                lohnbew.Close(0);
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception logs the whole row as Systemabbruch and collects it as
                            // failed. The loop then goes on with the next row.
                            log("Datensatz nicht Übertragen Firma: " + li.Firmennummer + " | Abrechnungszeitraum: " + li.Abrechnungszeitraum + " | Personalnummer: " + li.Personalnummer + " | Lohnart: " + li.Lohnart + " | Betrag: " + li.Betrag + " |  Kostenstelle: " + li.Kostenstelle + " |  Kostentraeger: " + li.Kostentraeger + " |  AnzahlStunden: " + li.AnzahlStunden + " | Abrechnungstag: " + li.Abrechnungstag + " | AnzahlTage: " + li.AnzahlTage + " | Prozentsatz: " + li.Prozentsatz + " |", FehlerArten.Systemabbruch)



                            ;                            FehlerhafteAddisonLohn.Add((Lohn)li);
                        }
                    }

                    // The output base folder comes from the configuration parameter
                    // LohnimportausgabePath.
                    String FehlerPfad = new Config().GetConfigParameter("LohnimportausgabePath").Wert;

                    if (!FehlerPfad.EndsWith(@"\"))
                    {
                        FehlerPfad = FehlerPfad + @"\";
                    }

                    // Each client gets a folder named by the client number parsed as int, so "007"
                    // becomes "7". imp_lbw.txt receives every row, failed ones included, and the
                    // failed rows also go to the Fehler subfolder.
                    Ausgabe(((@FehlerPfad) + Int32.Parse(mand.ToString()) + @"\imp_lbw.txt"), AddisonLohn.ToList());
                    Ausgabe(((@FehlerPfad) + Int32.Parse(mand.ToString()) + @"\Fehler\imp_lbw_Fehler.txt"), FehlerhafteAddisonLohn.ToList());
                    Fehlerhaft_Lohnimport.AddRange(FehlerhafteAddisonLohn.ToArray());
                }

                // This runs even when the connection is closed. AnzahlBelege and AnzahlImporte
                // both take the client's full row count, and the client's short name is looked up
                // again for each client.
                var ausgabe = api.SetStatistikZaehlerAsync(new Ralvitix.ModelsCS.GlobalRalvitixApi.Zaehler() { AnzahlBelege = AddisonLohn.ToList().Count, AnzahlImporte = AddisonLohn.ToList().Count, FirmenId = 1, FirmenKundenName = new Mandanten().GetMandant(long.Parse(mand)).KurzName, FirmenKundenNummer = int.Parse(mand).ToString(), Parser = Parsername, Quelle = Quelle, ZaehlerThemenId = LizenzServerZaehlThema.AnzahlImport });
            }

            this.log("Import Ende", FehlerArten.Info);
        }

        /// <summary>
        /// Creates the folder if needed, replaces any existing file, and writes one line per row
        /// with twelve fields in fixed order, separated by ';', in the system default encoding. An
        /// empty list gives an empty file.
        /// </summary>
        private void Ausgabe(string Pfad, List<Lohn> addisonArbeitszeiten)
        {
            if (!Directory.Exists(Path.GetDirectoryName(Pfad)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Pfad));
            }
            if (File.Exists(Pfad))
            {
                File.Delete(Pfad);
            }

            StreamWriter s = new StreamWriter(Pfad, false, System.Text.Encoding.Default);

            foreach (Ralvitix.ModelsCS.Addison.Lohn l in addisonArbeitszeiten)
                s.WriteLine(String.Join(";", new string[] { l.Firmennummer, l.Personalnummer, l.Lohnart, l.Kostenstelle, l.Kostentraeger, l.Abrechnungstag, l.Abrechnungszeitraum, l.Lohnsatz, l.Prozentsatz, l.AnzahlTage, l.AnzahlStunden, l.Betrag }));

            s.Close();
        }
    }
}
