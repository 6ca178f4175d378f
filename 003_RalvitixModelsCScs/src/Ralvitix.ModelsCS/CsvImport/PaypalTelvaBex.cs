/*
 * Plain holder for an import: a source label, creation date, parsed payment and transaction rows,
 * booking records and notes for the person processing it, with no logic of its own.
 */
namespace Ralvitix.ModelsCS.CsvImport

{
    using Ralvitix.ModelsCS.Addison;
    using AddisonBuchungssatz = Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz;
    using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
    using Ralvitix.ModelsCS.Schnittstellen;
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// XKomponenten der verarbeitung nach Paypal-Eingang
    /// </summary>
    public class PaypalTelvaBex : IDataBaseLogik
    {
        // Import-Quelle ist FORMAT-ART
        public string ImportQuelle { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue until assigned, since nothing here sets it.
        /// </summary>
        public DateTime AnlageDatum { get; set; }
        /// <summary>
        /// The three lists and the notes builder start empty rather than null, so callers can
        /// append to them at once.
        /// </summary>
        public List<PaypalZahlungen> CsvZahlungen { get; set; } = new List<PaypalZahlungen>();
        public List<PaypalTransaktion> CsvTransaktionen { get; set; } = new List<PaypalTransaktion>();
        public List<AddisonBuchungssatz> AddisonDatensaetze { get; set; } = new List<AddisonBuchungssatz>();
        public StringBuilder WichtigeHinweiseFuerDenBearbeiter { get; set; } = new StringBuilder();

    }
}
