/*
 * Links an Anwender to a Teams row. IstTeamleiter is stored per membership, so one user can lead
 * one team and not another.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class Anwender_Teams
    {
        public long Id { get; set; }
        public long AnwenderId { get; set; }
        public long TeamId { get; set; }
        public bool IstTeamleiter { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual Teams Teams { get; set; }
    }
}
