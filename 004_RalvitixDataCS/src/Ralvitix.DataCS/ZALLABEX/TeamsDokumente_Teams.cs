/*
 * Link row that pairs one team with one document and appears in that document's
 * TeamsDokumente_Teams collection.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class TeamsDokumente_Teams
    {
        public long Id { get; set; }
        public long TeamsId { get; set; }
        public long TeamsDokumenteId { get; set; }
    
        public virtual Teams Teams { get; set; }
        public virtual TeamsDokumente TeamsDokumente { get; set; }
    }
}
