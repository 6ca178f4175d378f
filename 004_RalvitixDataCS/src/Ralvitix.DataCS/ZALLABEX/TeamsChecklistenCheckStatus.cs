/*
 * Holds one check of a team checklist by a user on a date, keeping both the raw ids and the
 * objects those ids refer to.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System;

    public class TeamsChecklistenCheckStatus
    {
        public long Id { get; set; }
        public long TeamsChecklistenId { get; set; }
        public long AnwenderId { get; set; }
        /// <summary>
        /// TeamsId is nullable, so a check status can exist with no team id at all.
        /// </summary>
        public Nullable<long> TeamsId { get; set; }
        public System.DateTime CheckDatum { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual Teams Teams { get; set; }
        public virtual TeamsChecklisten TeamsChecklisten { get; set; }
    }
}
