/*
 * Reads the vStandardKontoZuordnungECommerce view, either in full or narrowed to one
 * KontorahmenID; the parameterless constructor uses Umgebung.PRODUCTION.
 */
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.ModelsCS.Schnittstellen;
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.LogikCS.DataBaseLogik
{
    public class vStandardzuordnungeCommerce : DataBase, IDataBaseLogik
    {
        public vStandardzuordnungeCommerce() : base(Ralvitix.DataCS.ZALLABEX.Umgebung.PRODUCTION)
        {
        }
        public vStandardzuordnungeCommerce(
            Ralvitix.DataCS.ZALLABEX.Umgebung env) :
            base(env)
        {
        }

        public List<vStandardKontoZuordnungECommerce> GetAlleStandardKontoZuordnungECommerce()
        {
            return _dbContext.vStandardKontoZuordnungECommerce.ToList();
        }

        /// <summary>
        /// Filters the fully loaded view in memory; an unknown ID yields an empty list.
        /// </summary>
        public List<vStandardKontoZuordnungECommerce> GetStandardKontoZuordnungECommerceKontenrahmen(long KontorahmenID)
        {
            return GetAlleStandardKontoZuordnungECommerce().Where(x => x.KontorahmenID == KontorahmenID).ToList();
        }
    }
}
