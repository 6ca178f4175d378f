/*
 * Reads and writes global configuration entries from the GlobalConfig set of the inherited
 * database context. Each lookup loads every entry sorted by name and filters it in memory. Lookups
 * use SingleOrDefault, so a duplicate match throws. Writes call SaveChanges directly. A static
 * helper turns a stored comma-separated value into a Color.
 */
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Ralvitix.LogikCS.DataBaseLogik
{
    public class Config: DataBase
    {
        public Config() :base()
        {

        }

        public Config(Umgebung env) : base(env)
        {

        }

        public List<GlobalConfig> GetAlleParameter()
        {
            return _dbContext.GlobalConfig.OrderBy(x=>x.Name).ToList();
        }

        public GlobalConfig GetConfigParameter(string parameterName)
        {
            // A call with only a name binds here, because C# prefers the overload with no omitted
            // optional argument. Only an active, non-debug entry matches.
            return GetAlleParameter().SingleOrDefault(x => x.Name == parameterName && !x.IstDebugParameter && x.Status == true);
        }

        public GlobalConfig GetConfigParameter(string parameterName, bool debug = false)
        {
            return GetAlleParameter().SingleOrDefault(x => x.Name == parameterName && x.IstDebugParameter == debug);
        }

        public GlobalConfig GetConfigParameter(long parameterId)
        {
            return GetAlleParameter().SingleOrDefault(x => x.Id == parameterId);
        }

        
        /// <summary>
        /// The name match is case-sensitive, unlike SetNewParameter. Zero matches, or several left
        /// after narrowing by the debug flag, both insert a new row.
        /// </summary>
        public GlobalConfig UpdateConfigParameter(string name, string wert, string beschreibung= "", bool status = true, bool isDebug = false)
        {
            var parameter = GetAlleParameter().Where(x=> x.Name == name);
            if(parameter.Count() > 1) parameter = parameter.Where(x => x.IstDebugParameter == isDebug).ToList();
            if(parameter.Count() == 1)
            {
                parameter.First().Wert = wert;
                // An empty description keeps the stored one.
                if(beschreibung != string.Empty)
                {
                    parameter.First().Beschreibung = beschreibung;
                }
                parameter.First().Status = status;
                parameter.First().IstDebugParameter = isDebug;
                _dbContext.SaveChanges();
                return parameter.First();
            } else
            {
                var neuParameter = new GlobalConfig() { Name = name, Wert = wert, Beschreibung = beschreibung, IstDebugParameter = isDebug, Status = status };
                _dbContext.GlobalConfig.Add(neuParameter);
                _dbContext.SaveChanges();
                return neuParameter;
            }
        }

        public static Color GetRalvitixFarbe(RalvitixFarben farbName)
        {
            // First throws if no name matches. The value must hold three comma-separated integers
            // read as red, green and blue, e.g. "10,20,30".
            var config = new Config().GetAlleParameter().Where(x => x.Name.StartsWith("schoene")).ToList();
            var wert = config.Where(x => x.Name == farbName.ToString()).First().Wert.Split(',');
            return Color.FromArgb(Int32.Parse(wert[0]), Int32.Parse(wert[1]), Int32.Parse(wert[2]));
        }

        public GlobalConfig SetNewParameter(GlobalConfig globalConfig)
        {
            // Any name matching without regard to case yields null and adds nothing.
            if(_dbContext.GlobalConfig.Where(x=>x.Name.ToLower() == globalConfig.Name.ToLower()).Count() > 0) return null;
            _dbContext.GlobalConfig.Add(globalConfig);
            _dbContext.SaveChanges();
            return globalConfig;
        }
    }
}
