/*
 * Imports booking batches into the accounting data of a client through the Addison COM objects,
 * and reads that client's fiscal years. Records are written as quoted, tilde-separated lines to a
 * temporary file. The import object is then pointed at that file and at a config file, started for
 * the client number, and polled with a first/next pair of calls until it returns an empty message.
 * The first SetBuchungsstapel overload writes the file with CsvSchreiber and hands it to the
 * path-based overload. ErzeugeAddisonBuchungsstapel builds the text itself with GetAddisonCsv and
 * generates its config with SpeichereAddisonConfig. ImportCounter and AddisonImportMeldungen keep
 * the results of import runs on the instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using addisonbasics;
using afibu;
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.Addison;
using Ralvitix.ModelsCS.Schnittstellen;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Ralvitix.LogikCS.Addison;

public class Finanzbuchhaltungen : Connect
{
    private ModelsCS.ImportKonfiguration _mandantConfig = new ModelsCS.ImportKonfiguration();

    /// <summary>
    /// Number of bookings the import object reported as imported. ErzeugeAddisonBuchungsstapel
    /// resets it to 0 first; SetBuchungsstapel only overwrites it when a fiscal year was found.
    /// </summary>
    public int ImportCounter { get; set; }

    /// <summary>
    /// Import messages with the newest first, because each one is inserted at index 0. Nothing in
    /// this class clears the list, so messages from several runs on the same instance add up.
    /// </summary>
    public List<string> AddisonImportMeldungen { get; set; } = new List<string>();

    /// <summary>
    /// The implicit Connect() constructor connects with its built-in user and throws
    /// AddisonException if the connection is not open.
    /// </summary>
    public Finanzbuchhaltungen() 
    {
    }

    public Finanzbuchhaltungen(string addUser, string addPasswort) : base(addUser, addPasswort)
    {
    }

    /// <summary>
    /// Buchungsstapel in Addison erzeugen.
    /// </summary>
    /// <param name="MandantenNR">Mandantennummer</param>
    /// <param name="Daten">Die Buchungszeilen als AddisonBuchungsSatz. Diese benötigen evtl. je nach verwendung noch die Herstellung einer Import-Config im Addison.</param>
    /// <param name="ConfigPath">nur wenn vorhanden, nicht verwenden, wenn ein Buchungszeilen-Format erstmalig übergeben wird. ansonsted bitte Pfad</param>
    /// <param name="Buchungstabel">Name des Buchungsstapels</param>
    /// <param name="Sicherungsverzeichnis">Verzeichnis für die Sicherung ausführung und vor importierter Dateien</param>
    /// <param name="sicherung">Gibt an ob eine Sicherung mit den Importdateien erfolgen soll</param>
    /// <returns>gibt eine Liste mit allen Fehlern aus.</returns>
    public List<ImportfehlerZeile> SetBuchungsstapel(int MandantenNR, List<AddisonBuchungssatz> Daten, string ConfigPath, string Buchungstabel, string Sicherungsverzeichnis, bool sicherung)
    {
        // Null or empty input returns a single error row numbered "1" and never touches the file
        // system or the import.
        if (Daten == null || Daten.Count == 0)
        {
            return new List<ImportfehlerZeile>(new ImportfehlerZeile[] 
            {
                new ImportfehlerZeile() { Fehlernummer = "1", Fehlertext1 = "Keine Daten Übergeben" }
            });
        }

        // The GUID makes the file name unique per call, so parallel imports do not share a file.
        var dateiname = @"C:\temp\Buchungsimport_" + System.Guid.NewGuid().ToString() + "_.txt";
        var df = new LogikCS.Tools.Dateifinder(dateiname, Encoding.Default);
        // A leftover file at the same path is removed before writing.
        if (df.DateiExistiert)
        {
            File.Delete(df.Pfad);
        }
        // List<T> is not covariant, so the concrete records are copied into a list of the
        // interface type first.
        List<ModelsCS.Schnittstellen.IAddisonImportSatz> useDaten = new List<ModelsCS.Schnittstellen.IAddisonImportSatz>();
        useDaten.AddRange(Daten.ToArray());
        var csvSchreiber = new LogikCS.Tools.CsvSchreiber();
        // No header line and ~ as the separator, the same separator that GetAddisonCsv uses.
        csvSchreiber.MitKopfzeile = false;
        csvSchreiber.TrennzeichenFeldtrennerEntfernen = true;
        csvSchreiber.Seperator = "~";
        csvSchreiber.SchreibeInDatei(df, useDaten);

        // The arguments are reordered here, with the batch name coming before the file path. An
        // empty ConfigPath falls back to the default config in that overload.
        var lstFehler = SetBuchungsstapel(MandantenNR, Buchungstabel, df.Pfad, ConfigPath, Sicherungsverzeichnis, sicherung);

        // The temporary file is removed once the import returns, whether or not it reported
        // errors.
        if (df.DateiExistiert)
        {
            File.Delete(df.Pfad);
        }

        return lstFehler;
    }


    /// <summary>
    /// Returns one row per import message, followed by a single summary row. If the client has no
    /// accounting project or no last fiscal year, the list comes back empty and ImportCounter is
    /// left unchanged.
    /// </summary>
    public List<ImportfehlerZeile> SetBuchungsstapel(long mandantId, string BuchungsStapelName, string Dateipath, string ConfigPath, string Sicherungsverzeichnis, bool sichern)
    {
        List<ImportfehlerZeile> Fehlerlist = new List<ImportfehlerZeile>();
        int zeile = 0;
        int zeilennr = 0;
        string feldname = string.Empty;
        // A fixed network config is used when the caller passes none.
        if (string.IsNullOrWhiteSpace(ConfigPath))
        {
            ConfigPath = @"\\fileserver.example\Addison$\AConnect\Config\ReweImport_Pers.cfg";
        }

        var mandant = new Mandanten();
        var mand = mandant.GetMandant((int)mandantId);
        AddProject? projekt = mand.GetFibuProject;

        if (projekt != null)
        {
            AddFibuProjectImp fibu = new AddFibuProjectImpClass();
            // The id passed in only selects the client record; the accounting project is attached
            // by that record's client number.
            fibu.AttachMandantenNr(Conversions.ToInteger(mand.m_MandantenNr));
            RwFibuWJ? wj = fibu.GetLastWJ;
            if (wj != null)
            {
                RwBuchungsImport imp = new RwBuchungsImportClass();
                imp.str_ConfigDatei = ConfigPath;
                imp.strImportDatei = Dateipath;
                imp.DefaultBuchungsstapelName = BuchungsStapelName;
                imp.str_BuchungsText = BuchungsStapelName;
                // The bool becomes 0 or 1 for the COM property, which switches on backup and
                // delete into Sicherungsverzeichnis.
                imp.m_SichernUndLoeschen = Conversions.ToInteger(sichern);
                imp.m_Sicherungsverzeichnis = Sicherungsverzeichnis;

                imp.str_ImportVariante = "Addison";
                // Runs the import of the file for the client number. Its messages are then read
                // below through the error-description calls.
                var start = imp.get_StartImport(Conversions.ToInteger(mand.m_MandantenNr), Dateipath);

                // feldname and zeilennr are filled by reference for each message. zeile counts the
                // messages, so two messages give rows "1" and "2", and the summary row becomes
                // "3".
                var fehler = imp.get_FirstErrorDescription(ref feldname, ref zeilennr);
                if (!string.IsNullOrEmpty(fehler))
                {
                    zeile++;
                    Fehlerlist.Add(new ImportfehlerZeile() { Fehlernummer = zeilennr.ToString(), Fehlertext1 = feldname, Fehlertext2 = fehler, Fehlerzeile = zeile.ToString() });

                    fehler = imp.get_NextErrorDescription(ref feldname, ref zeilennr);
                    while (!string.IsNullOrEmpty(fehler))
                    {
                        zeile++;
                        Fehlerlist.Add(new ImportfehlerZeile() { Fehlernummer = zeilennr.ToString(), Fehlertext1 = feldname, Fehlertext2 = fehler, Fehlerzeile = zeile.ToString() });

                        fehler = imp.get_NextErrorDescription(ref feldname, ref zeilennr);
                    }
                }

                // The summary row is told apart by its empty Fehlernummer: Fehlertext1 holds the
                // imported lines and Fehlertext2 the imported bookings.
                zeile++;
                Fehlerlist.Add(new ImportfehlerZeile() { Fehlernummer = string.Empty, Fehlertext1 = imp.AnzahlImportierteZeilen.ToString(), Fehlertext2 = imp.AnzahlImportierteBuchungen.ToString(), Fehlerzeile = zeile.ToString() });
                ImportCounter = imp.AnzahlImportierteBuchungen;
            }
        }

        return Fehlerlist;
    }

    /// <summary>
    /// Copies the records into a fresh list and generates a batch name when none is given. For user
    /// M and client 12 the name is M_fuer_12_WJ_, followed by the fiscal year and the current Unix
    /// seconds.
    /// </summary>
    public void ErzeugeAddisonBuchungsstapel(long MandantId, string User, List<ModelsCS.Schnittstellen.IAddisonImportSatz> AddisonBuchungssaetzeWirtschaftsjahr, DateTime Wirtschaftsjahr, string TempPfad, string Buchungsstapelname = "")
    {
        var useData = new List<ModelsCS.Schnittstellen.IAddisonImportSatz>();
        useData.AddRange(AddisonBuchungssaetzeWirtschaftsjahr.ToArray());
        if (string.IsNullOrEmpty(Buchungsstapelname))
        {
            Buchungsstapelname = User + "_fuer_" + MandantId + "_WJ_" + Wirtschaftsjahr.Year.ToString() + "_" + DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
        }
        ErzeugeAddisonBuchungsstapel(MandantId, Buchungsstapelname, TempPfad, useData, Wirtschaftsjahr);
    }

    /// <summary>
    /// A call with exactly five arguments resolves to this overload rather than the one above,
    /// because C# prefers the candidate that needs no omitted optional parameter.
    /// </summary>
    public void ErzeugeAddisonBuchungsstapel(long MandantId, string User, List<ModelsCS.Schnittstellen.IAddisonImportSatz> AddisonBuchungssaetzeWirtschaftsjahr, DateTime Wirtschaftsjahr, string TempPfad)
    {
        var buchungsstapelname = User + "_fuer_" + MandantId + "_WJ_" + Wirtschaftsjahr.Year.ToString() + "_" + DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
        ErzeugeAddisonBuchungsstapel(MandantId, buchungsstapelname, TempPfad, AddisonBuchungssaetzeWirtschaftsjahr, Wirtschaftsjahr);
    }

    /// <summary>
    /// An empty list returns at once without logging anything. A default Wirtschaftsjahr means the
    /// last fiscal year.
    /// </summary>
    public void ErzeugeAddisonBuchungsstapel(long MandantId, string BuchungsstapelName, string TempPfad, List<ModelsCS.Schnittstellen.IAddisonImportSatz> AddisonBuchungssaetze, DateTime Wirtschaftsjahr = new DateTime())
    {
        if (AddisonBuchungssaetze.Count == 0)
        {
            return;
        }
        // A trailing backslash is added so that the file names below can simply be appended.
        if (!TempPfad.EndsWith(@"\"))
            TempPfad += @"\";

        log("Import Start", ModelsCS.Enumerations.FehlerArten.Info);
        ImportCounter = 0;
        var mandanten = new Mandanten();
        var mand = mandanten.GetMandant((int)MandantId);
        log(Conversions.ToString(Operators.AddObject(Operators.AddObject(Operators.AddObject(Operators.AddObject(" - Import erfolgt fuer Mandant ", mand.m_Name), " ("), mand.m_MandantenNr.ToString()), ")")), ModelsCS.Enumerations.FehlerArten.Info);
        var csvStr = GetAddisonCsv(AddisonBuchungssaetze);
        // The client number and the Unix seconds are joined without a separator, so two runs for
        // the same client within one second get the same file name.
        var pfadSpeicher = TempPfad + "import_" + mand.m_MandantenNr + DateTimeOffset.Now.ToUnixTimeSeconds().ToString() + ".csv";
        log(" - zu importierende Datei: " + pfadSpeicher, ModelsCS.Enumerations.FehlerArten.Info);

        // The import only runs if the file could be written; otherwise only the error is logged.
        if (OrdnerUndDateien.DateiAnlegen(pfadSpeicher, csvStr.ToString(), Encoding.Default))
        {
            AddProject? projekt = mand.GetFibuProject;

            if (projekt != null)
            {
                AddFibuProjectImp fibu = new AddFibuProjectImpClass();
                fibu.AttachMandantenNr(Conversions.ToInteger(mand.m_MandantenNr));

                // IIf is a function, so both GetLastWJ and SearchFibuWJ are evaluated before the
                // choice. A default DateTime picks the last year; otherwise the year is the one
                // looked up by month and year.
                RwFibuWJ? wj = (RwFibuWJ)Interaction.IIf(Wirtschaftsjahr == new DateTime(), fibu.GetLastWJ, fibu.get_SearchFibuWJ(Wirtschaftsjahr.Month, Wirtschaftsjahr.Year));
                RwBuchungsImport imp = new RwBuchungsImportClass();

                // config
                imp.str_ConfigDatei = Conversions.ToString(SpeichereAddisonConfig(TempPfad, AddisonBuchungssaetze.First().GetType().Name, ""));

                imp.strImportDatei = pfadSpeicher;
                imp.DefaultBuchungsstapelName = BuchungsstapelName;
                imp.str_BuchungsText = BuchungsstapelName;
                // Backup and delete are switched off for this path.
                imp.m_SichernUndLoeschen = Conversions.ToInteger(false);
                imp.str_ImportVariante = "Addison";

                string feldname = string.Empty;
                int zeilennr = 0;
                if (Debugger.IsAttached) Debugger.Break();
                var start = imp.get_StartImport(Conversions.ToInteger(mand.m_MandantenNr), pfadSpeicher);
                var fehler = imp.get_FirstErrorDescription(ref feldname, ref zeilennr);
                // Each message is logged as Fehler if it contains "Fehler", and as Info otherwise.
                if (fehler is not null)
                {
                    AddisonImportMeldungen.Insert(0, fehler);
                    if (fehler.Contains("Fehler"))
                    {
                        log(" - " + fehler.ToString(), ModelsCS.Enumerations.FehlerArten.Fehler);
                    }
                    else
                    {
                        log(" - " + fehler, ModelsCS.Enumerations.FehlerArten.Info);
                    }

                    // Following messages are fetched until an empty string ends the loop; each
                    // non-empty one goes to the front of AddisonImportMeldungen.
                    fehler = imp.get_NextErrorDescription(ref feldname, ref zeilennr);
                    if (!string.IsNullOrEmpty(fehler))
                        AddisonImportMeldungen.Insert(0, fehler);
                    while (!string.IsNullOrEmpty(fehler))
                    {
                        if (fehler.Contains("Fehler"))
                        {
                            log(" - " + fehler, ModelsCS.Enumerations.FehlerArten.Fehler);
                        }
                        else
                        {
                            log(" - " + fehler, ModelsCS.Enumerations.FehlerArten.Info);
                        }

                        fehler = imp.get_NextErrorDescription(ref feldname, ref zeilennr);
                        if (!string.IsNullOrEmpty(fehler))
                            AddisonImportMeldungen.Insert(0, fehler);
                    }
                }
                if (Debugger.IsAttached) Debugger.Break();

                ImportCounter = imp.AnzahlImportierteBuchungen;
            }
        }
        else
        {
            log(" - Fehler beim Import der Datei " + pfadSpeicher, ModelsCS.Enumerations.FehlerArten.Error);
        }

        log("Import Ende", ModelsCS.Enumerations.FehlerArten.Info);
    }

    /// <summary>
    /// Walks backwards from the last fiscal year, keyed by start date with the end date as value.
    /// Each step looks up the year by the month and year of the day before the current start. For
    /// example, a year starting on 1 July leads to a lookup of June of the same calendar year.
    /// </summary>
    public Dictionary<DateTime, DateTime> GetAlleWirtschaftsjahre(long mandantId)
    {
        Dictionary<DateTime, DateTime> WjListe = new Dictionary<DateTime, DateTime>();
        var mandant = new Mandanten();
        var mand = mandant.GetMandant((int)mandantId);
        AddProject? projekt = mand.GetFibuProject;

        if (projekt != null)
        {
            AddFibuProjectImp fibu = new AddFibuProjectImpClass();
            fibu.AttachMandantenNr(Conversions.ToInteger(mand.m_MandantenNr));

            var wj = fibu.GetLastWJ;
            DateTime anf = wj is not null ? wj.m_Beginn : default;
            while (wj is not null)
            {
                // The loop stops when the lookup returns a year that was already added, which
                // prevents an endless loop if the same year comes back again; it also stops when
                // the lookup returns null.
                if (WjListe.ContainsKey(wj.m_Beginn))
                {
                    wj = null;
                }
                else
                {
                    WjListe.Add(wj.m_Beginn, wj.m_Ende);
                    anf = wj.m_Beginn.AddDays(-1);
                    wj = fibu.get_SearchFibuWJ(anf.Month, anf.Year);
                }
            }
        }

        return WjListe;
    }

    /// <summary>
    /// Only properties carrying a DisplayAttribute are written, in the order GetProperties returns
    /// them. Each value is quoted and followed by ~, and null becomes "". For A=1 and B=null the
    /// line is "1"~"".
    /// </summary>
    public StringBuilder GetAddisonCsv(List<IAddisonImportSatz> addisonBuchungssaetze)
    {
        var builder = new StringBuilder();
        try
        {
            foreach (var line in addisonBuchungssaetze)
            {
                string content = string.Empty;
                foreach (PropertyInfo prop in line.GetType().GetProperties())
                {
                    var atts = prop.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), true).Cast<System.ComponentModel.DataAnnotations.DisplayAttribute>();
                    // SingleOrDefault throws if a property has more than one DisplayAttribute;
                    // that exception ends up in the catch below.
                    var att = atts.SingleOrDefault();
                    if (att != null)
                    {
                        content = content + "\"" + prop.GetValue(line, null)?.ToString() + "\"~";
                    }
                }
                // Drops the final ~. If no property is marked, content is empty and Substring with
                // length -1 throws, which the catch turns into an AddisonException.
                builder.AppendLine(content.Substring(0, content.Length - 1));
            }
        }
        catch (Exception ex)
        {
            // The message is logged and rethrown as AddisonException with the outer and inner
            // message texts; the original exception object is not attached.
            string msg = "Fehler beim Erstellen der Csv-Zeilen: " + ex.Message + " " + ex.InnerException?.Message;
            log(msg, ModelsCS.Enumerations.FehlerArten.Error);
            throw new AddisonException(msg);
        }

        return builder;
    }

    /// <summary>
    /// Always generates the config for AddisonBuchungssatz.
    /// </summary>
    public object SpeichereAddisonConfig(string ausgabePfad, string dateiName = "")
    {
        var configGenerator = new AddisonImportConfigGenerator<AddisonBuchungssatz>();
        return configGenerator.MakeConfig(new AddisonBuchungssatz(), ausgabePfad, dateiName);
    }

    public object SpeichereAddisonConfig(string ausgabePfad, string modelName, string dateiName = "")
    {
        // Picks the generic record type by its class name. Null or unknown names fall back to
        // AddisonBuchungssatz. The caller uses the returned object, converted to a string, as the
        // config file path.
        switch (modelName ?? "")
        {
            case "AddisonBuchungssatz":
            {
                var configGenerator = new AddisonImportConfigGenerator<AddisonBuchungssatz>();
                return configGenerator.MakeConfig(new AddisonBuchungssatz(), ausgabePfad, dateiName);
            }

            case "AddisonPersonenKontenSatz":
            {
                var configGenerator = new AddisonImportConfigGenerator<AddisonPersonenKontenSatz>();
                return configGenerator.MakeConfig(new AddisonPersonenKontenSatz(), ausgabePfad, dateiName);
            }

            case "AddisonSachkontoSatz":
            {
                var configGenerator = new AddisonImportConfigGenerator<AddisonSachkontoSatz>();
                return configGenerator.MakeConfig(new AddisonSachkontoSatz(), ausgabePfad, dateiName);
            }

            case "AddisonUnterkontosatz":
            {
                var configGenerator = new AddisonImportConfigGenerator<AddisonUnterkontosatz>();
                return configGenerator.MakeConfig(new AddisonUnterkontosatz(), ausgabePfad, dateiName);
            }

            default:
            {
                var configGenerator = new AddisonImportConfigGenerator<AddisonBuchungssatz>();
                return configGenerator.MakeConfig(new AddisonBuchungssatz(), ausgabePfad, dateiName);
            }
        }
    }
}
