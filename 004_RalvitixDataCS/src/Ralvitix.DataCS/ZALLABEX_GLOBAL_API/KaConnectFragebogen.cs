/*
 * Holds one set of answers tied both to a FirmenKunden row and to the KaConnectUser who gave them.
 * The answers are a row of yes/no flags and free-text fields such as Produkte, Plattformen, UstIds
 * and Waehrungen, followed by a creation date and a status.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public class KaConnectFragebogen
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        public long KaConnectUserId { get; set; }
        public string Produkte { get; set; }
        /// <summary>
        /// Each bool defaults to false, so on a new instance a question left unanswered reads the
        /// same as an explicit no.
        /// </summary>
        public bool ProduktartWaren { get; set; }
        public bool ProduktartDienstleistungen { get; set; }
        public bool ErmaessigteSteuersaetze { get; set; }
        public bool Dauerfristverlaengerung { get; set; }
        public bool LieferungEuAusland { get; set; }
        public bool Dropshipping { get; set; }
        public bool Portokasse { get; set; }
        public bool Nullrechnungen { get; set; }
        public bool Gutscheine { get; set; }
        public bool PayPalDarlehen { get; set; }
        public bool PayPalEingangsrechnungen { get; set; }
        public bool LagerImAusland { get; set; }
        public bool UnterLieferschwelle { get; set; }
        /// <summary>
        /// No format is enforced on these strings; values such as Plattformen or Waehrungen are
        /// each held as one single string.
        /// </summary>
        public string Versteuerung { get; set; }
        public string Plattformen { get; set; }
        public string UstIds { get; set; }
        public string GutschriftenErloesSytem { get; set; }
        public string GutschriftenAuszahlung { get; set; }
        public string Waehrungen { get; set; }
        /// <summary>
        /// DatumErstellt is not nullable, so a new instance holds DateTime.MinValue until it is
        /// set.
        /// </summary>
        public System.DateTime DatumErstellt { get; set; }
        public bool Status { get; set; }
    
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual KaConnectUser KaConnectUser { get; set; }
    }
}
