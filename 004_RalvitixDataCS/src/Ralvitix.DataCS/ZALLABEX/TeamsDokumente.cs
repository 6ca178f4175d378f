/*
 * Describes a team document by name, description and path, with its links to teams held in a
 * collection.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System.Collections.Generic;
    
    public class TeamsDokumente
    {
        public TeamsDokumente()
        {
            // Starts as an empty set so callers can add links without a null check, and the same
            // link object added twice is kept once.
            this.TeamsDokumente_Teams = new HashSet<TeamsDokumente_Teams>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Pfad { get; set; }
    
        public virtual ICollection<TeamsDokumente_Teams> TeamsDokumente_Teams { get; set; }
    }
}
