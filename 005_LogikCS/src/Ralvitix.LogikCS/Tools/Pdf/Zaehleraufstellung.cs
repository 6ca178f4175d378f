/*
 * Attachment page for PdfRechnung.Anhaenge that prints a heading and a meter-data listing, priced
 * with PreisProImport and PreisProBeleg.
 */
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;
using System;
using System.Collections.Generic;

namespace Ralvitix.LogikCS.Tools.Pdf
{
    [Obsolete("Wird im Moment nicht benötigt, folgt einer veralteten Logik")]
    public class Zaehleraufstellung : IPdfSeite
    {
        public List<ModelsCS.GlobalRalvitixApi.ZaehlerDatenReturn> Zaehler { get; set; } = new List<ModelsCS.GlobalRalvitixApi.ZaehlerDatenReturn>();

        public decimal PreisProImport { get; set; }
        public decimal PreisProBeleg { get; set; }

        public string Ueberschrift { get; set; } = "Rechnungsaufstellung nach Mandanten";

        /// <summary>
        /// Called by the invoice with the content area of a fresh page. The heading and the listing
        /// are stacked in one column.
        /// </summary>
        public void Compose(IContainer container)
        {
            container.Column(col =>
            {
                col.Item().Briefueberschrift(Ueberschrift);
                col.Item().ZaehlerdatenAufstellung(Zaehler, PreisProImport, PreisProBeleg);
            });
        }
    }
}
