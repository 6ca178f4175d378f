using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// PassendeParser starts as an empty list, so checking it with KannVerarbeiten false needs no
    /// null test.
    /// </summary>
    public class DatencheckReturn
    {
        /// <summary>
        /// True → File wird von mind. einem Parser unterstützt
        /// False → kein Parser erkennt das Format
        /// </summary>
        public bool KannVerarbeiten { get; set; }

        /// <summary>
        /// Liste der passenden Parser-Namen (optional)
        /// Kann UI anzeigen, welche Parser erkannt wurden
        /// </summary>
        public List<DatencheckParserInfo> PassendeParser { get; set; } = new List<DatencheckParserInfo>();
    }
    /// <summary>
    /// Name has no default and stays null unless assigned.
    /// </summary>
    public class DatencheckParserInfo
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
