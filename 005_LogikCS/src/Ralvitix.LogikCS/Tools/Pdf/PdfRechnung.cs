/*
 * Renders an invoice as a QuestPDF document. The first page has a DIN 5008 style letter header,
 * the invoice title, the line-item listing and an optional payment note. It is followed by one
 * page per entry in Anhaenge. The constructor taking a Rechnung builds the header texts from the
 * recipient and issuer addresses, while the parameterless one leaves them empty. The metadata uses
 * the title and issuer name, and the output is PDF/A.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using QuestPDF.Drawing;
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;
using System;
using System.Collections.Generic;

namespace Ralvitix.LogikCS.Tools.Pdf
{
    public class PdfRechnung : IDocument
    {
        public Rechnung Rechnung { get; set; }

        public string Adressblock { get; set; }
        /// <summary>
        /// Rechnungsaufsteller
        /// </summary>
        public string Zusatzfeld { get; set; }
        public List<Tuple<string, string>> Informationsblock { get; set; }
        public bool PositionenAnzeigen { get; set; } = true;
        public bool MengenAnzeigen { get; set; } = true;
        public List<IPdfSeite> Anhaenge { get; set; } = new List<IPdfSeite>();

        public PdfRechnung()
        {
            Rechnung = new Rechnung();
            Adressblock = string.Empty;
            Zusatzfeld = string.Empty;
            Informationsblock = new List<Tuple<string, string>>();
        }

        public PdfRechnung(Rechnung rechnung)
        {
            Rechnung = rechnung;
            // Builds three lines for the recipient address: name, street, then postcode and city
            // separated by a space.
            Adressblock = Rechnung.EmpfaengerAdresse.Name + "\n"
                + Rechnung.EmpfaengerAdresse.Strasse + "\n"
                + Rechnung.EmpfaengerAdresse.PLZ + " " + Rechnung.EmpfaengerAdresse.Stadt;
            // Condenses the issuer address to a single line, with its parts joined by " | ".
            Zusatzfeld = Rechnung.AusstellerAdresse.Name + " | "
                + Rechnung.AusstellerAdresse.Strasse + " | "
                + Rechnung.AusstellerAdresse.PLZ + " "
                + Rechnung.AusstellerAdresse.Stadt;
            Informationsblock = RechnungsKopf.Informationsblock(Rechnung.Rechnungsnummer, Rechnung.EmpfaengerKundennummer, Rechnung.DatumAusstellung);
            MengenAnzeigen = true;
        }

        public void Compose(IDocumentContainer container)
        {
            // Sets the global QuestPDF license before any page is built, and does so again on
            // every Compose call.
            QuestPDF.Settings.License = LicenseType.Community;
            container.Page(page =>
            {
                page.StandardBriefSeite();
                page.Header().BriefkopfDin5008(Adressblock, Zusatzfeld, Informationsblock, "Rechnung");
                page.Content()
                    .Column(inhalt =>
                    {
                        inhalt.Spacing(5, Unit.Millimetre);
                        inhalt.Item().Briefueberschrift(Rechnung.Titel);
                        inhalt.Item().Rechnungsaufstellung(Rechnung, PositionenAnzeigen, MengenAnzeigen);
                        // Adds the payment note only when it contains non-whitespace text.
                        if (!string.IsNullOrWhiteSpace(Rechnung.Zahlungshinweis))
                            inhalt.Item().PaddingTop(5, Unit.Millimetre).Text(Rechnung.Zahlungshinweis).FontSize(9);
                    });
            });
            // Gives each attachment its own page in list order, with the same page setup but no
            // letterhead.
            foreach (IPdfSeite anhang in Anhaenge)
                container.Page(page =>
                {
                    page.StandardBriefSeite();
                    anhang.Compose(page.Content());
                });
        }

        public DocumentMetadata GetMetadata() => new DocumentMetadata
        {
            Title = Rechnung.Titel,
            Author = Rechnung.AusstellerAdresse.Name,
        };

        public DocumentSettings GetSettings() => new DocumentSettings
        {
            PdfA = true
        };
    }
}
