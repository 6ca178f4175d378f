/*
 * A flat row for one Warteschlange entry of a FirmenId and KundenId pair, with original and stored
 * file names, HashWert and an optional ParserId. It then carries the flags Eingang, Freigabe,
 * Datencheck, Fehlerhaft, Verarbeitet and Abgeholt: Eingang has a required date, Freigabe none,
 * and the rest a nullable date.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    public partial class vWarteschlange
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long KundenId { get; set; }
        public string DateiNameOriginal { get; set; }
        public string DateiName { get; set; }
        public string HashWert { get; set; }
        public Nullable<long> ParserId { get; set; }
        public bool Eingang { get; set; }
        public System.DateTime EingangDatum { get; set; }
        public bool Freigabe { get; set; }
        public bool Datencheck { get; set; }
        public Nullable<System.DateTime> DatencheckDatum { get; set; }
        public bool Fehlerhaft { get; set; }
        public Nullable<System.DateTime> FehlerhaftDatum { get; set; }
        public bool Verarbeitet { get; set; }
        public string DateiNameNachVerarbeitung { get; set; }
        /// <summary>
        /// Spelled with a lowercase first letter, unlike the other columns, so code must use that
        /// exact casing.
        /// </summary>
        public Nullable<System.DateTime> verarbeitetDatum { get; set; }
        /// <summary>
        /// A nullable DateTime rather than a bool, so null stands for no Geloescht time.
        /// </summary>
        public Nullable<System.DateTime> Geloescht { get; set; }
        public bool Abgeholt { get; set; }
        public Nullable<System.DateTime> AbgeholtDatum { get; set; }
    }
}
