/*
 * Counts the files found in the storage folder and logs that count. When at least one file exists,
 * it starts processing from the constructor, so creating the object performs the whole run.
 * Processing loads the active parser records from the database and reads the lowercased first line
 * of every file once per parser.
 */
using KaConnectDienste = Ralvitix.DataCS.ZALLABEX_GLOBAL_API.KaConnectDienste;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Text;
using System;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.OleDb;
using Ralvitix.ModelsCS.Schnittstellen;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.LogikCS.Tools;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Konverter.KaConnect
{
    public class DatenDateiToDatev : KaConnectBasis, IKaConnect
    {
        public DatenDateiToDatev(KaConnectUser user, KaConnectDienste dienst, string speicherPfad, Encoding encoding, bool isDebug = false)
           : base(user, dienst, speicherPfad, encoding, isDebug)
        {
            // _dateien is already filled here because the base constructor runs first and lists
            // the folder.
            var anzahlDateien = _dateien.Count();
            if (anzahlDateien > 0)
                InnerSetLogbucheintrag($"{anzahlDateien} Datei(en) werden verarbeitet.");

            if (CheckIncomingFiles()) Verarbeitung();
        }

        public bool CheckIncomingFiles()
        {
            // An empty folder is logged as one error in InhaltFehler and stops the run before any
            // database query.
            if (_dateien.Count() == 0)
            {
                InnerSetLogbucheintrag("Keine Dateien vorhanden.", 0, 1);
                return false;
            }
            else { return true; }
        }

        public void Verarbeitung()
        {
            InnerSetLogbucheintrag("Beginne Verarbeitung");
            // Only parsers whose Status is true take part; with none, no file is read and only the
            // start and end entries are logged.
            var Parsers = _entities.Parser.Where(x => x.Status == true).ToList();

            if (Parsers.Count > 0)
            {
                Parsers.ToList().ForEach(p =>
                {
                    _dateien.ToList().ForEach(d =>
                    {
                        var firstLine = File.ReadLines(d, _globalEncoding).First().ToLower();
                        Debugger.Break();
                    });
                });
            }
            InnerSetLogbucheintrag("Beende Verarbeitung");
        }
    }
}
