/*
 * Reads and writes GlobalLogging rows through the inherited _dbContext. Queries return entries
 * newest first, or filter them by topic, time window or text fragment. Inserts build one row from
 * a GlobalLogEintrag and call SaveChanges immediately. Other methods list the distinct application
 * names, delete rows by Id, or empty the whole table with raw SQL.
 */
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Schnittstellen;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Ralvitix.LogikCS.DataBaseLogik
{
    public class Logging : DataBase, IDataBaseLogik
    {
        public Logging() : base() { }

        public Logging(Umgebung env) : base(env) { }

        public List<GlobalLogging> GetAlleEintraege()
        {
            return _dbContext.GlobalLogging.OrderByDescending(x => x.Datum).ToList();
        }

        public List<GlobalLogging> GetEintraegeZuThema(FehlerArten thema)
        {
            // Every entry is loaded first, then compared in memory against the enum member's name,
            // ignoring case.
            return GetAlleEintraege().Where(x => x.Thema.ToUpper() == thema.ToString().ToUpper()).ToList();
        }

        public List<GlobalLogging> GetEintraegeEinesZeitraumes(DateTime startDatum, DateTime endDatum)
        {
            // Both bounds are inclusive, so an end value at midnight excludes later entries from
            // that day.
            return _dbContext.GlobalLogging.Where(x => x.Datum >= startDatum && x.Datum <= endDatum).OrderByDescending(x => x.Datum).ToList();
        }

        public GlobalLogging GetEintragMitTextPassage(string textSchnipsel)
        {
            // There is no ordering, so when several entries match, which one is returned depends
            // on the database.
            return _dbContext.GlobalLogging.FirstOrDefault(x => x.Text.Contains(textSchnipsel));
        }

        public void LoggingFuerGlobal(GlobalLogEintrag logEintrag)
        {
            // An unset Datum, which is the DateTime.MinValue default, is replaced by the current
            // local time. Thema is stored as the enum name.
            var DatumEintrag = logEintrag.Datum == DateTime.MinValue ? DateTime.Now : logEintrag.Datum;
            _dbContext.GlobalLogging.Add(new GlobalLogging()
            {
                Anwendung = logEintrag.Anwendung,
                Datum = DatumEintrag,
                Text = logEintrag.Text,
                Thema = logEintrag.Thema.ToString(),
                Anwender = logEintrag.Anwender,
                Gruppierung = logEintrag.Gruppierung
            });
            _dbContext.SaveChanges();
        }

        /// <summary>
        /// This runs the same steps as LoggingFuerGlobal synchronously and blocks until SaveChanges
        /// returns.
        /// </summary>
        public void LoggingFuerGlobalAsync(GlobalLogEintrag logEintrag)
        {
            var DatumEintrag = logEintrag.Datum == DateTime.MinValue ? DateTime.Now : logEintrag.Datum;
            _dbContext.GlobalLogging.Add(new GlobalLogging()
            {
                Anwendung = logEintrag.Anwendung,
                Datum = DatumEintrag,
                Text = logEintrag.Text,
                Thema = logEintrag.Thema.ToString(),
                Anwender = logEintrag.Anwender,
                Gruppierung = logEintrag.Gruppierung
            });
            _dbContext.SaveChanges();
        }

        public List<string> GetProgrammNamen()
        {
            // The grouping runs in the database, and only the keys are kept and then sorted.
            var Anwendungen = _dbContext.GlobalLogging.GroupBy(x => x.Anwendung).ToList();
            var list = new List<string>();
            foreach (var anw in Anwendungen) list.Add(anw.Key);
            list.Sort();
            return list;
        }

        public void LoggingFuerImport(GlobalLogEintrag logEintrag)
        {
            // Import entries go into the same GlobalLogging table as global ones.
            LoggingFuerGlobal(logEintrag);
        }

        public bool DeleteLogs(List<long> ids)
        {
            // Ids with no matching row are skipped. The method returns false only when none of the
            // ids matched.
            var eintraege = _dbContext.GlobalLogging.Where(x => ids.Contains(x.Id)).ToList();
            if(eintraege.Count != 0)
            {
                _dbContext.GlobalLogging.RemoveRange(eintraege);
                _dbContext.SaveChanges();
                return true;
            }
            return false;
        }

        public void ClearTable()
        {
            // The delete bypasses the change tracker, so entries already loaded in this context
            // stay in memory.
            _dbContext.Database.ExecuteSqlCommand("DELETE FROM GlobalLogging");
        }
    }
}
