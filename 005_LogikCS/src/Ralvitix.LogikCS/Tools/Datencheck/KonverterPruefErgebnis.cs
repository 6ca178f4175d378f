using System.Collections.Generic;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;

namespace Ralvitix.LogikCS.Tools.Datencheck
{
    /// <summary>
    /// stellt die pruefung fuer das umwandeln der daten dar
    /// </summary>
    public class KonverterPruefErgebnis
    {
        public bool KannVerarbeiten { get; set; }
        /// <summary>
        /// starts as an empty list, so results can be added without a null check
        /// </summary>
        public List<DatenCheckParameter> CheckErgebnisse { get; set; } = new List<DatenCheckParameter>();
        public vFirmenZuParser Parser { get; set; }
    }
}
