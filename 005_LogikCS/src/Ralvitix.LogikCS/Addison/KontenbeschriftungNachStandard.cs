/*
 * Writes a standard chart's account labels into an Addison client for the given financial year.
 * Main and sub accounts for the chart and standard pair are read through StandardKonten and sorted
 * into three lists of import records. Each non-empty list goes to
 * Finanzbuchhaltungen.ErzeugeAddisonBuchungsstapel together with a throwaway working folder, which
 * is emptied and removed at the end.
 */
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.LogikCS.DataBaseLogik;
using Ralvitix.ModelsCS.Addison;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Ralvitix.LogikCS.Addison
{
    public class KontenbeschriftungNachStandard
    {
        public static void StandardKontenbeschriftungSchreiben(DateTime WirtschaftsJahr, long ADmandantID, long KontenrahmenID, long StandardID)
        {
            StandardKonten standardKonten = new StandardKonten();
            // Both queries narrow the long chart and standard IDs to int for the StandardKonten
            // calls.
            var hauptkonten = standardKonten.GetAlleHauptkontenKontenrahmenStandard((int)KontenrahmenID, (int)StandardID);
            var unterkonten = standardKonten.GetAlleUnterkontenKontenrahmenStandard((int)KontenrahmenID, (int)StandardID);

            List<Ralvitix.ModelsCS.Schnittstellen.IAddisonImportSatz> SachkontenSaetze = new List<Ralvitix.ModelsCS.Schnittstellen.IAddisonImportSatz>();
            // Main accounts with KontenartID 1 become Sachkonto records, with every text field
            // trimmed before export.
            foreach (vStandardKontenrahmen_Hauptkonten hks in hauptkonten.Where(hks => hks.KontenartID == 1).ToArray())
                SachkontenSaetze.Add(new AddisonSachkontoSatz() { BEZEICHNUNG = hks.Bezeichnung.Trim(), KONTO = hks.KontoNR.ToString().Trim(), KURZBEZ = hks.Kurzbezeichnung.Trim() });

            List<Ralvitix.ModelsCS.Schnittstellen.IAddisonImportSatz> DebitorKreditorkontenSaetze = new List<Ralvitix.ModelsCS.Schnittstellen.IAddisonImportSatz>();
            // KontenartID 2 and 3 share one person-account list, which also carries the
            // Verdichtungskonto of each account.
            foreach (vStandardKontenrahmen_Hauptkonten hks in hauptkonten.Where(hks => hks.KontenartID == 2 | hks.KontenartID == 3).ToArray())
                DebitorKreditorkontenSaetze.Add(new AddisonPersonenKontenSatz() { KONTO = hks.KontoNR.ToString().Trim(), KURZBEZ = hks.Kurzbezeichnung.Trim(), BEZEICHNUNG = hks.Bezeichnung.Trim(), VERDICHTKONTO = hks.Verdichtungskonto.ToString().Trim() });

            List<Ralvitix.ModelsCS.Schnittstellen.IAddisonImportSatz> UnterkontenSaetze = new List<Ralvitix.ModelsCS.Schnittstellen.IAddisonImportSatz>();
            // Every sub account row is exported with no KontenartID filter, pairing the main
            // KontoNR with its Unterkonto number and label.
            foreach (vStandardKontenrahmen_Unterkonten_2 uks in unterkonten)
                UnterkontenSaetze.Add(new AddisonUnterkontosatz() { KONTO = uks.KontoNR.ToString().Trim(), UKTO_KONTONR = uks.Unterkonto.ToString().Trim(), UKTO_KONTOBEZEICHNUNG = uks.Bezeichnung.Trim() });

            Finanzbuchhaltungen Finanzbuchhaltung = new Finanzbuchhaltungen();

            string workdir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // A fresh GUID subfolder keeps separate runs from sharing files, and the same folder
            // is passed as both directory arguments below.
            workdir = Path.Combine(workdir, Guid.NewGuid().ToString());
            if (!Directory.Exists(workdir))
                Directory.CreateDirectory(workdir);

            // Lists without records are skipped, and the calls run in the order Sachkonten, person
            // accounts, sub accounts.
            if (SachkontenSaetze.Count > 0)
                Finanzbuchhaltung.ErzeugeAddisonBuchungsstapel(ADmandantID, workdir, workdir, SachkontenSaetze, WirtschaftsJahr);

            if (DebitorKreditorkontenSaetze.Count > 0)
                Finanzbuchhaltung.ErzeugeAddisonBuchungsstapel(ADmandantID, workdir, workdir, DebitorKreditorkontenSaetze, WirtschaftsJahr);

            if (UnterkontenSaetze.Count > 0)
                Finanzbuchhaltung.ErzeugeAddisonBuchungsstapel(ADmandantID, workdir, workdir, UnterkontenSaetze, WirtschaftsJahr);

            // Files are deleted first because Directory.Delete without the recursive flag fails on
            // a folder that still has content, and a subfolder left by the export would still make
            // it fail.
            foreach (string file in Directory.GetFiles(workdir))
                File.Delete(file);
            Directory.Delete(workdir);

        }

    }
}
