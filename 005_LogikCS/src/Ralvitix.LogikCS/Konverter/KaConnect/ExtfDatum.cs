/*
 * Checks a single DATEV EXTF booking CSV and widens the date range in its header so it covers
 * every readable booking date, leaving the booking lines untouched. The constructor needs exactly
 * one file in the storage folder and validates its header through the base class. It then runs
 * Verarbeitung, which writes EXTF_KaConnect_IMPORT.csv and a log file and adds both paths to
 * ErgebnisDateien.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using KaConnectDienste = Ralvitix.DataCS.ZALLABEX_GLOBAL_API.KaConnectDienste;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Schnittstellen;
using System;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Ralvitix.LogikCS.Konverter.KaConnect
{
    public class ExtfDatum : KaConnectBasis, IKaConnect
    {
        public ExtfDatum(KaConnectUser user, KaConnectDienste dienst, string speicherPfad, System.Text.Encoding encoding, bool isDebug)
           : base(user, dienst, speicherPfad, encoding, isDebug)
        {
            // fi is created only when a file exists, and the name is logged only when there is
            // exactly one file, so fi is never dereferenced as null.
            var fi = _dateien.Count() > 0 ? new FileInfo(_dateien.First()) : null;
            if (_dateien.Count() == 1) InnerSetLogbucheintrag("Datei "+fi.Name+" wird verarbeitet.");
            if (CheckIncomingFiles()) Verarbeitung();
        }

        public bool CheckIncomingFiles()
        {
            // Two or more files are rejected like none, counted as one error; the single file's
            // extension is not checked.
            if (_dateien.Count() == 0 || _dateien.Count() > 1)
            {
                InnerSetLogbucheintrag("Es ist keine Datei vorhanden oder es wurden zu viele Dateien gesendet.", 0, 1);
                return false;
            }
            return InnerCheckDatevCsv(_dateien.First());
        }

        public void Verarbeitung()
        {
            InnerSetLogbucheintrag("Beginne Verarbeitung");
            var lines = File.ReadAllLines(_dateien.First(), _globalEncoding);
            var header = ToolsAllgemein.ReadDatevHeaderFromFile(lines[0]);
            // When reached from the constructor, InnerCheckDatevCsv has already validated these
            // three header dates.
            DateTime.TryParseExact(header.DatumVon, "yyyyMMdd", _deDE, DateTimeStyles.None, out DateTime headerDatumVon);
            DateTime.TryParseExact(header.DatumBis, "yyyyMMdd", _deDE, DateTimeStyles.None, out DateTime headerDatumBis);
            DateTime.TryParseExact(header.WirtschaftsjahrBeginn, "yyyyMMdd", _deDE, DateTimeStyles.None, out DateTime wirtschaftsjahrBeginn);
            var sb = new System.Text.StringBuilder();
            /// ab Zeile 2 sind die Kopfdaten des Datevs (Kontonamen), ab Zeile 3 beginnen die Buchungszeilen
            var rowList = new System.Collections.Generic.List<DateTime>();
            int zeilenNummer = 1; // dient der Kontrolle, in welcher Zeile das Datum des Belegs nicht zu lesen war
            foreach (var row in lines.Skip(2))
            {
                var loadedRowValues = row.Split(';');
                var rowString = loadedRowValues[9];
                // Field index 9 carries only day and month, so the fiscal-year start year is
                // appended and the value is read as ddMMyyyy. Example: start 1 July 2023 and 1503
                // give 15032023, i.e. 15 March 2023. That is earlier than the start, so the next
                // line retries with 2024.
                DateTime.TryParseExact(rowString + wirtschaftsjahrBeginn.Year.ToString(), "ddMMyyyy", _deDE, DateTimeStyles.None, out DateTime outRowDatum);
                if (outRowDatum < wirtschaftsjahrBeginn) DateTime.TryParseExact(rowString + (wirtschaftsjahrBeginn.Year + 1).ToString(), "ddMMyyyy", _deDE, DateTimeStyles.None, out outRowDatum);
                // A value that still fails leaves MinValue; it is kept out of the range and logged
                // with zeilenNummer, which is 1 for the first booking, i.e. the third file line.
                if (outRowDatum > DateTime.MinValue) rowList.Add(outRowDatum);
                else InnerSetLogbucheintrag($"Aus Zeile {zeilenNummer}, Spalte 9, Wert {loadedRowValues[9]} konnte kein korrektes Datum gelesen werden.");
                // Every booking line counts as processed, whether its date was readable or not.
                InhaltZeilenVerarbeitet++;
                zeilenNummer++;
            }

            // The range only grows: DatumVon moves earlier and DatumBis later, never inward, and
            // each change counts as one manipulation.
            if (rowList.Count > 0 && rowList.Min() < headerDatumVon)
            {
                InnerSetLogbucheintrag("Neues Start-Datum der Zeitspanne im Header geschrieben");
                header.DatumVon = rowList.Min().ToString("yyyyMMdd");
                InhaltManipulationen++;
            }
            if (rowList.Count > 0 && rowList.Max() > headerDatumBis)
            {
                InnerSetLogbucheintrag("Neues Ende-Datum der Zeitspanne im Header geschrieben");
                header.DatumBis = rowList.Max().ToString("yyyyMMdd");
                InhaltManipulationen++;
            }
            sb.AppendLine(ToolsAllgemein.WandleDatevHeaderToString(header));
            sb.AppendLine(lines[1]);

            // The column header and all booking lines are copied verbatim; this counter skips the
            // first two file lines, which were replaced above.
            zeilenNummer = 1;
            foreach(var l in lines)
            {
                if (zeilenNummer < 3) zeilenNummer++;
                else sb.AppendLine(l);
            }

            InnerSetLogbucheintrag($"Zeilen analysiert: {this.InhaltZeilen}");
            InnerSetLogbucheintrag($"Zeilen verarbeitet: {this.InhaltZeilenVerarbeitet}");
            InnerSetLogbucheintrag($"Manipulationen/Änderungen: {this.InhaltManipulationen}");

            InnerSetLogbucheintrag("Beende Verarbeitung");
            
            // Same fixed output name as the invoice package converter; an existing file in the
            // folder is replaced.
            var outfile = System.IO.Path.Combine(_speicherPfad, "EXTF_KaConnect_IMPORT.csv");
            System.IO.File.WriteAllText(outfile, sb.ToString(), _globalEncoding);
            ErgebnisDateien.Add(outfile);
            var logbook = Tools.ProtokolleUndReporte.GeneriereLogbuchDatei(new KaConnectWebUser { Nachname = _user.Nachname, Vorname = _user.Vorname },
                _speicherPfad, Logbuch, GlobalApiFirmenProtokollArt.Json);
            ErgebnisDateien.Add(System.IO.Path.Combine(_speicherPfad, logbook));
        }
    }
}
