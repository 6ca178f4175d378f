/*
 * Read model that pairs a user's names with the team leader's names and the team name, all as
 * strings and without ids.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class vAnwenderTeamleiter
    {
        public string KurzName { get; set; }
        public string Name { get; set; }
        public string AmwenderDocuwarename { get; set; }
        public string Teamleiter { get; set; }
        public string TeamleiterDocuware { get; set; }
        public string TeamName { get; set; }
    }
}
