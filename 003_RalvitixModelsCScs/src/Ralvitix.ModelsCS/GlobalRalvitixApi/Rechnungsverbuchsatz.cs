/*
 * Describes one invoice booking record. It holds invoice type, number, dates and gross total, the
 * invoice file as a Stream with its file name, and accounts and countries. It also carries tax
 * markers held as strings and a nested list of line items. Each line item has net, tax and gross
 * amounts, a tax rate and an account.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class Rechnungsverbuchsatz
    {
        public string Rechnungsart { get; set; }
        public string Dateiname_Rechnung { get; set; }
        /// <summary>
        /// Holds the stream object itself and neither opens nor disposes it, so whoever sets it
        /// manages its lifetime.
        /// </summary>
        public Stream RechnungsDatei { get; set; }
        public string Personenkonto { get; set; }
        public string Zahlstrom { get; set; }
        /// <summary>
        /// Set independently; nothing here checks that it equals the sum of the positions'
        /// Bruttobetrag.
        /// </summary>
        public decimal Bruttosumme { get; set; }
        public DateTime Rechnungsdatum { get; set; }
        public DateTime Leistungsdatum { get; set; }
        public DateTime Faelligkeitsdatum { get; set; }
        public string Versandland { get; set; }
        public string Lieferland { get; set; }
        public string UstID { get; set; }
        public string Rechnungsnummr { get; set; }
        public string ZahlungsID { get; set; }
        public string Fall13b { get; set; }
        public string Paragraph14 { get; set; }
        public string IstFirma { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        public List<Rechnungspositionverbuchsatz> Rechnungspositionverbuchsatzs { get; set; }

        public class Rechnungspositionverbuchsatz
        {
            public string Beschreibung { get; set; }
            public string Sachkonto { get; set; }
            public decimal Nettobetrag { get; set; }
            public decimal Steuerbetrag { get; set; }
            /// <summary>
            /// Not derived from Nettobetrag plus Steuerbetrag; callers must keep the three
            /// consistent.
            /// </summary>
            public decimal Bruttobetrag { get; set; }
            public decimal Steuersatz { get; set; }
            public string Lieferung_Leistung { get; set; }
        }
    }
}
