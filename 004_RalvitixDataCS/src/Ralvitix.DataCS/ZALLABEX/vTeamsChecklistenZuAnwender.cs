/*
 * One checklist with its status, shown for a user through a team, with the ids and names of
 * checklist, team and user.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class vTeamsChecklistenZuAnwender
    {
        public long ChecklistenId { get; set; }
        public string ChecklistenName { get; set; }
        public bool ChecklistenStatus { get; set; }
        public long TeamsId { get; set; }
        public string TeamsName { get; set; }
        public long AnwenderId { get; set; }
        public string AnwenderKurzname { get; set; }
        public string AnwenderName { get; set; }
    }
}
