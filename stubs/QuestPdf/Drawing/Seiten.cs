// Stand-in for QuestPDF, not the real library: composes a document's pages and renders them with PDFsharp (header per page, content flowing over pages).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;

namespace QuestPDF.Drawing
{
    internal sealed class DokumentContainer : IDocumentContainer
    {
        internal readonly List<PageDescriptor> Seiten = new List<PageDescriptor>();
    }

    internal static class Seiten
    {
        internal static void Erzeugen(IDocument dokument, Stream ziel)
        {
            if (Settings.License == null)
                throw new InvalidOperationException("QuestPDF stand-in: set QuestPDF.Settings.License (as QuestPDF requires) before generating a document.");
            var container = new DokumentContainer();
            dokument.Compose(container);
            DocumentMetadata meta = dokument.GetMetadata() ?? new DocumentMetadata();
            SchriftAufloeser.Einrichten();

            using (var pdf = new PdfDocument())
            {
                pdf.Info.Title = meta.Title ?? string.Empty;
                pdf.Info.Author = meta.Author ?? string.Empty;
                pdf.Info.Creator = "QuestPDF stand-in (PDFsharp)";
                foreach (PageDescriptor p in container.Seiten) Rendern(pdf, p);
                if (pdf.PageCount == 0) pdf.AddPage();
                if (dokument.GetSettings()?.PdfA == true) pdf.SetPdfA();
                pdf.Save(ziel, false);
            }
        }

        private static void Rendern(PdfDocument pdf, PageDescriptor p)
        {
            p.Kopf.StilAnwenden(TextStyle.Default);
            p.Inhalt.StilAnwenden(TextStyle.Default);
            double breite = p.Format.Width - p.Links - p.Rechts, unten = p.Format.Height - p.Unten;
            List<Stueck> stuecke = p.Inhalt.Stuecke(breite).ToList();

            int index = 0;
            XGraphics g = null;
            Zeichner z = null;
            double y = 0, start = 0;
            void NeueSeite()
            {
                g?.Dispose();
                PdfPage seite = pdf.AddPage();
                seite.Width = XUnit.FromPoint(p.Format.Width);
                seite.Height = XUnit.FromPoint(p.Format.Height);
                g = XGraphics.FromPdfPage(seite);
                z = new Zeichner { G = g, SeitenIndex = index++ };
                if (p.Farbe.Alpha > 0 && p.Farbe.Hex != 0xFFFFFFFF)
                    g.DrawRectangle(new XSolidBrush(Schrift.Farbe(p.Farbe)), 0, 0, p.Format.Width, p.Format.Height);
                double kopf = p.Kopf.Hoehe(breite, z.SeitenIndex);
                p.Kopf.Zeichnen(z, p.Links, p.Oben, breite, kopf);
                y = start = p.Oben + kopf;
            }

            NeueSeite();
            foreach (Stueck s in stuecke)
            {
                if (s.NurAbstand && y <= start + 0.01) continue; // no spacing at the top of a page
                // A piece taller than the space below the header is still drawn on the fresh page
                // and runs past the bottom margin, whereas QuestPDF throws a layout exception for
                // content that can never fit.
                if (y + s.Hoehe > unten + 0.01 && y > start + 0.01)
                {
                    NeueSeite();
                    if (s.NurAbstand) continue;
                    if (s.Kopf != null) { s.Kopf.Zeichnen(z, p.Links, y, breite); y += s.Kopf.Hoehe; }
                }
                s.Zeichnen(z, p.Links, y, breite);
                y += s.Hoehe;
            }
            g.Dispose();
        }
    }
}
