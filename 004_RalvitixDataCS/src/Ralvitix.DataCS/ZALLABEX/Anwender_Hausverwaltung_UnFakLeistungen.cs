/*
 * Stores, for one Anwender, an integer figure for each of a fixed set of activity categories, each
 * paired with a string column of the same name plus Notiz. Adding a category means adding both its
 * int column and its matching Notiz column. The Anwender reference ties the row to its user.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class Anwender_Hausverwaltung_UnFakLeistungen
    {
        public long Id { get; set; }
        public long AnwenderId { get; set; }
        /// <summary>
        /// The int columns are not nullable, so a new instance starts every category at 0, while
        /// every Notiz string starts null.
        /// </summary>
        public int AllgemeineVerwaltung { get; set; }
        public int Buchhaltung { get; set; }
        public int Akquise { get; set; }
        public int PostEingang { get; set; }
        public int PostAusgang { get; set; }
        public int MitarbeiterBesprechung { get; set; }
        public int InterneVerwaltung { get; set; }
        public int InternerEDV { get; set; }
        public int FortundWeiterbildung { get; set; }
        public int Onboarding { get; set; }
        public int OnboardingMandant { get; set; }
        public string AllgemeineVerwaltungNotiz { get; set; }
        public string BuchhaltungNotiz { get; set; }
        public string AkquiseNotiz { get; set; }
        public string PostEingangNotiz { get; set; }
        public string PostAusgangNotiz { get; set; }
        public string MitarbeiterBesprechungNotiz { get; set; }
        public string InterneVerwaltungNotiz { get; set; }
        public string InternerEDVNotiz { get; set; }
        public string FortundWeiterbildungNotiz { get; set; }
        public string OnboardingNotiz { get; set; }
        public string OnboardingMandantNotiz { get; set; }
    
        public virtual Anwender Anwender { get; set; }
    }
}
