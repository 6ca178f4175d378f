/*
 * One ticket for a Firmen row with a required Datum, a topic from SupportTicketsThema, free Text,
 * Mail and Telefon, and an Erledigt flag.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class SupportTickets
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public System.DateTime Datum { get; set; }
        public long SupportTicketsThemaId { get; set; }
        public string Text { get; set; }
        public string Mail { get; set; }
        public string Telefon { get; set; }
        /// <summary>
        /// A plain bool, so every ticket carries a definite value.
        /// </summary>
        public bool Erledigt { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual SupportTicketsThema SupportTicketsThema { get; set; }
    }
}
