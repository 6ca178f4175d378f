/*
 * Reads the DocuwareAktionen table through the inherited _dbContext, sorted by Sortierung and then
 * by Name. A single workflow can be looked up by name, ignoring case, or by Id, and both lookups
 * search that whole sorted list.
 */
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.ModelsCS.Schnittstellen;
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.LogikCS.DataBaseLogik
{
    public class DocuwareAktionen : DataBase, IDataBaseLogik
    {
        public DocuwareAktionen() : base() { }

        public DocuwareAktionen(Umgebung env) : base(env) { }

        public List<DataCS.ZALLABEX.DocuwareAktionen> GetAlleWorkflows()
        {
            return _dbContext.DocuwareAktionen.OrderBy(x => x.Sortierung).ThenBy(x => x.Name).ToList();
        }

        public DataCS.ZALLABEX.DocuwareAktionen GetWorkflow(string name)
        {
            // The whole table is loaded and filtered in memory. SingleOrDefault throws if two
            // names differ only by case.
            return GetAlleWorkflows().SingleOrDefault(x => x.Name.ToLower() == name.ToLower());
        }

        public DataCS.ZALLABEX.DocuwareAktionen GetWorkflow(long id)
        {
            return GetAlleWorkflows().SingleOrDefault(x => x.Id == id);
        }
    }
}
