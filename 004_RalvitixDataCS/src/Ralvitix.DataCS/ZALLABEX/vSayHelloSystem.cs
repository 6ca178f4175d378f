/*
 * Flat row joining a ticket with its user, its category and one message exchange entry, whose
 * nullable fields let a row carry a ticket with no such entry.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System;

    public class vSayHelloSystem
    {
        public long TicketId { get; set; }
        public long AnwenderId { get; set; }
        public string Anwender_Name { get; set; }
        public long KategorieId { get; set; }
        public string KategorieName { get; set; }
        /// <summary>
        /// KategorieIstFehler flags whether the ticket's category counts as an error.
        /// </summary>
        public bool KategorieIstFehler { get; set; }
        public string Nachricht { get; set; }
        public System.DateTime TicketDatum { get; set; }
        /// <summary>
        /// Nachricht and NachrichtRtfFormat hold the same message in two forms, plain text and RTF.
        /// </summary>
        public string NachrichtRtfFormat { get; set; }
        public bool TicketIstErledigt { get; set; }
        public Nullable<long> NachrichtenVerkehrId { get; set; }
        public string NachrichtenVerkehrNachricht { get; set; }
        public Nullable<System.DateTime> NachrichtenVerkehrDatum { get; set; }
        public Nullable<long> NachrichtenVerkehrAnwenderId { get; set; }
    }
}
