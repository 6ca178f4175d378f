/*
 * Holds, per Anwender and Objektnummer, integer figures in one column per activity, text for
 * SVoderMV and ObjektName, a free-text Notiz, and the owning Anwender reference.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class Anwender_Hausverwaltung_Leistungen
    {
        public long Id { get; set; }
        public long AnwenderId { get; set; }
        public long Objektnummer { get; set; }
        public string SVoderMV { get; set; }
        public string ObjektName { get; set; }
        /// <summary>
        /// Nothing in this class derives SummeZeit from the activity columns, so its value is
        /// whatever the writer stored.
        /// </summary>
        public int SummeZeit { get; set; }
        public int Buchhaltung { get; set; }
        public int Datenuebertragung { get; set; }
        public int Verwaltung { get; set; }
        public string Notiz { get; set; }
        public int Nebenkostenabrechnung { get; set; }
        public int Eigentuemerversammlung { get; set; }
        public int Hausgeldabrechnung { get; set; }
        public int VerwaltungWIP { get; set; }
    
        public virtual Anwender Anwender { get; set; }
    }
}
