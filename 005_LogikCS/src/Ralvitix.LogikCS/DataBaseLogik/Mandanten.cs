/*
 * Reads and changes client records (Mandanten), including their account numbers, per-country VAT
 * IDs and chart-of-accounts link, through one Entity Framework context. Most lookups go through
 * GetAlleMandanten, which eagerly loads every client with its related collections, fills
 * display-only fields and then filters in memory. The update methods change entities tracked by
 * the same context and persist them with SaveChanges, so objects handed out by the getters share
 * state with later writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvitix.DataCS;
using Ralvitix.DataCS.ZALLABEX;

using Ralvitix.ModelsCS.Schnittstellen;

namespace Ralvitix.LogikCS.DataBaseLogik
{
    public class Mandanten : IDataBaseLogik
    {
        /// <summary>
        /// One context per instance, shared by every method; entities returned by the getters stay
        /// tracked here, so edits to them are persisted by the next SaveChanges call in any method.
        /// </summary>
        private readonly ZALLABEX_Entities _dbContext = new ZALLABEX_Entities();

        public List<DataCS.ZALLABEX.Mandanten> GetAlleMandanten()
        {
            // The Include paths load all navigation collections that the loop below and callers
            // read, including the nested Kontoarten, Laender via Mandanten_Laender is not included
            // explicitly and relies on the context to resolve it.
            List<DataCS.ZALLABEX.Mandanten> returnList = _dbContext.Mandanten
                                                                .Include("BuchungsschluesselZuordnung")
                                                                .Include("KontenZuordnung")
                                                                .Include("KontenZuordnung.Kontoarten")
                                                                .Include("SteuerschluesselZuordnung")
                                                                .Include("Mandant_DateiSysteme")
                                                                .Include("Mandant_DateiSysteme.DateiSysteme")
                                                                .Include("Mandanten_CloudAccount")
                                                                .Include("Mandanten_CloudAccount.CloudAccounts")
                                                                .Include("Kontenrahmen")
                                                                .Include("Kontenrahmen.KontenrahmenKonten")
                                                                .Include("Mandanten_Lohnarten")
                                                                .Include("Mandanten_Lohnarten.Lohnarten")
                                                                .Include("MandantenKontonummern")
                                                                .Include("Mandanten_Laender")
                                                                .OrderBy(o => o.KurzName)
                                                                .ToList();

            // SingleOrDefault yields null if no country has Iso "DE" and throws if several do.
            DataCS.ZALLABEX.Laender standardLand = _dbContext.Laender.SingleOrDefault(x => x.Iso == "DE");
            foreach (DataCS.ZALLABEX.Mandanten mandant in returnList)
            {
                // For AddisonId 1234 and KurzName "ABC" this gives "1234 <tab> ABC", with a space
                // on each side of the tab.
                mandant.DisplayString = string.Format("{0} {1} {2}", mandant.AddisonId, "\t", mandant.KurzName);

                // Assumes each account assignment has a Kontoarten row; a null one would throw
                // here.
                foreach (KontenZuordnung k in mandant.KontenZuordnung)
                    k.DisplayString = k.Kontoarten.Kuerzel;

                // Cleared first because the context hands back the same tracked instance on a
                // repeated call, so appending without clearing would duplicate entries.
                mandant.UmsatzSteuerIds.Clear();
                // Each tuple holds the upper-cased country ISO code and the client's VAT ID for
                // that country.
                foreach (Mandanten_Laender ml in mandant.Mandanten_Laender)
                    mandant.UmsatzSteuerIds.Add(new Tuple<string, string>(ml.Laender.Iso.ToUpper(), ml.UmsatzSteuerId));

                // Replaces the navigation collection with a new list sorted by Sortierung.
                mandant.Mandanten_Lohnarten = mandant.Mandanten_Lohnarten.OrderBy(x => x.Sortierung).ToList();

                // Every client gets the same country record here, whatever is stored for it, and
                // may be null if the lookup above found nothing.
                mandant.Sitzland = standardLand;
            }

            return returnList;
        }

        /// <summary>
        /// kkMandantId 0 selects the non-virtual client with that AddisonId, a positive value must
        /// also match Id, and a negative value returns null; SingleOrDefault throws if the 0 case
        /// finds several non-virtual matches.
        /// </summary>
        public DataCS.ZALLABEX.Mandanten GetMandant(long addisonId, long kkMandantId = 0)
        {
            if (kkMandantId == 0)
                return GetAlleMandanten().SingleOrDefault(x => x.AddisonId == addisonId && x.isVirtuell == false);
            else if (kkMandantId > 0)
                return GetAlleMandanten().SingleOrDefault(x => x.AddisonId == addisonId && x.Id == kkMandantId);
            else
                return null;
        }

        public object GetMandant(string mandantKurzname)
        {
            throw new NotImplementedException("");
        }

        public bool IsMandantInKKDb(long addisonMandantId)
        {
            // Loads and decorates all clients just to test existence, and virtual clients count as
            // matches too.
            return (GetAlleMandanten().Where(x => x.AddisonId == addisonMandantId).Count() > 0 ? true : false);
        }

        public bool SetMandant(DataCS.ZALLABEX.Mandanten kkMandant)
        {
            // Only a non-virtual client with the same AddisonId blocks the insert; a virtual one
            // does not, and false is returned when blocked.
            if (GetMandant(kkMandant.AddisonId) == null)
            {
                _dbContext.Mandanten.Add(kkMandant);
                _dbContext.SaveChanges();
                return true;
            }
            else
                return false;
        }

        public void UpdateKontenrahmenId(long addMandantId, long kontenrahmenId)
        {
            // The query is deferred, so Count and the foreach each hit the database, and every
            // client with that AddisonId, virtual or not, gets the new chart of accounts.
            IQueryable<DataCS.ZALLABEX.Mandanten> mandant = _dbContext.Mandanten.Where(x => x.AddisonId == addMandantId);

            if (mandant.Count() > 0)
            {
                foreach (DataCS.ZALLABEX.Mandanten m in mandant)
                    m.KontenrahmenId = kontenrahmenId;

                _dbContext.SaveChanges();
            }
        }

        public void UpdateMandantFuerHausverwaltung(DataCS.ZALLABEX.Mandanten mandant)
        {
            // Uses the default kkMandantId of 0, so only the non-virtual client is updated; an
            // unknown AddisonId is ignored silently.
            DataCS.ZALLABEX.Mandanten kkMandant = GetMandant(mandant.AddisonId);

            if (kkMandant != null)
            {
                kkMandant.KontoSparkasse = mandant.KontoSparkasse;
                kkMandant.Bemerkung = mandant.Bemerkung;

                _dbContext.SaveChanges();
            }
        }

        public void UpdateMandantNamen(DataCS.ZALLABEX.Mandanten mandant)
        {
            DataCS.ZALLABEX.Mandanten kkMandant = GetMandant(mandant.AddisonId);

            if (kkMandant != null)
            {
                kkMandant.KurzName = mandant.KurzName;
                kkMandant.Name = mandant.Name;

                _dbContext.SaveChanges();
            }
        }

        public void SetMandantenKontonummer(MandantenKontonummern kontonummer)
        {
            // Inserts without checking for an existing identical account number.
            _dbContext.MandantenKontonummern.Add(kontonummer);
            _dbContext.SaveChanges();
        }

        public void DeleteKontonummern(long mandantId)
        {
            // Goes through GetAlleMandanten so the MandantenKontonummern collection is already
            // loaded for RemoveRange.
            DataCS.ZALLABEX.Mandanten mandant = GetAlleMandanten().SingleOrDefault(x => x.Id == mandantId);

            if (mandant != null)
            {
                if (mandant.MandantenKontonummern.Count > 0)
                {
                    _dbContext.MandantenKontonummern.RemoveRange(mandant.MandantenKontonummern);
                    _dbContext.SaveChanges();
                }
            }
        }

        public void deleteKontonummer(long kontoNummerId)
        {
            MandantenKontonummern kontonummer = _dbContext.MandantenKontonummern.SingleOrDefault(x => x.Id == kontoNummerId);

            if (kontonummer != null)
            {
                _dbContext.MandantenKontonummern.Remove(kontonummer);
                _dbContext.SaveChanges();
            }
        }

        public void SetUmsatzsteuerIdZuMandanten(long laenderId, long kkmandantenId, string ustId)
        {
            // Upsert keyed on country and client ID: a missing link row is created, an existing
            // one just gets the new VAT ID.
            Mandanten_Laender mandantenLaender = _dbContext.Mandanten_Laender.SingleOrDefault(x => x.LaenderId == laenderId && x.MandantenId == kkmandantenId);

            if (mandantenLaender == null)
            {
                _dbContext.Mandanten_Laender.Add(new Mandanten_Laender()
                {
                    LaenderId = laenderId,
                    MandantenId = kkmandantenId,
                    UmsatzSteuerId = ustId
                });
            }
            else
            {
                mandantenLaender.UmsatzSteuerId = ustId;
            }

            _dbContext.SaveChanges();
        }

        public bool UpdateKKMandantStatus(long kkMandantId, bool status)
        {
            // Looks up by database Id rather than AddisonId; returns false without saving when no
            // row matches.
            DataCS.ZALLABEX.Mandanten kkMandant = _dbContext.Mandanten.SingleOrDefault(x => x.Id == kkMandantId);

            if (kkMandant != null)
            {
                kkMandant.Status = status;

                _dbContext.SaveChanges();

                return true;
            }

            return false;
        }

        public void RemoveUmsatzsteuerIdZuMandanten(object mandantenLaenderId)
        {
            throw new NotImplementedException("fehlt noch");
        }
    }
}
