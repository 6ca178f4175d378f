/*
 * Link row that joins one team to one checklist, holding both ids and the two referenced objects.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class TeamsChecklisten_Teams
    {
        public long Id { get; set; }
        public long TeamsId { get; set; }
        public long TeamsChecklistenId { get; set; }
    
        public virtual Teams Teams { get; set; }
        public virtual TeamsChecklisten TeamsChecklisten { get; set; }
    }
}
