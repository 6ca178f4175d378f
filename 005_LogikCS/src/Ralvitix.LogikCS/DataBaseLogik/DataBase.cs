/*
 * Abstract base that gives each logic class its own ZALLABEX_Entities context, built for a given
 * Umgebung or with the context's parameterless constructor.
 */
using Ralvitix.DataCS.ZALLABEX;


namespace Ralvitix.LogikCS.DataBaseLogik
{
    public abstract class DataBase
    {
        protected ZALLABEX_Entities _dbContext;
        public DataBase(Umgebung env) => _dbContext = new ZALLABEX_Entities(env);
        public DataBase() => _dbContext = new ZALLABEX_Entities();
    }
}
