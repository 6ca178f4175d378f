/*
 * Reads the vStandardKontenrahmen_Hauptkonten and vStandardKontenrahmen_Unterkonten_2 views,
 * either in full or narrowed to one KontorahmenID and StandardID pair. The parameterless
 * constructor builds the context for Umgebung.PRODUCTION.
 */
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.ModelsCS.Schnittstellen;
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.LogikCS.DataBaseLogik
{
    public class StandardKonten : DataBase, IDataBaseLogik
    {
        public StandardKonten() : base(Ralvitix.DataCS.ZALLABEX.Umgebung.PRODUCTION)
        {
        }
        public StandardKonten(
            Ralvitix.DataCS.ZALLABEX.Umgebung env) :
            base(env)
        {
        }

        public List<vStandardKontenrahmen_Hauptkonten> GetAlleHauptkonten()
        {
            return _dbContext.vStandardKontenrahmen_Hauptkonten.ToList();
        }
        public List<vStandardKontenrahmen_Unterkonten_2> GetAlleUnterkonten()
        {
            return _dbContext.vStandardKontenrahmen_Unterkonten_2.ToList();
        }

        /// <summary>
        /// Both filtered methods load the whole view and keep rows matching both IDs in memory; a
        /// pair with no rows gives an empty list.
        /// </summary>
        public List<vStandardKontenrahmen_Hauptkonten> GetAlleHauptkontenKontenrahmenStandard(int KontorahmenID, int StandardID)
        {
            return GetAlleHauptkonten().Where(x => x.KontorahmenID == KontorahmenID & x.StandardID == StandardID).ToList();
        }
        public List<vStandardKontenrahmen_Unterkonten_2> GetAlleUnterkontenKontenrahmenStandard(int KontorahmenID, int StandardID)
        {
            return GetAlleUnterkonten().Where(x => x.KontorahmenID == KontorahmenID & x.StandardID == StandardID).ToList();
        }
    }
}
