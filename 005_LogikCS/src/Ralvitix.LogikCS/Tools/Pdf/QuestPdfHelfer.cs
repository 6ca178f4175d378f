using System;
using System.Collections.Generic;
using System.IO;
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;
using s2industries.ZUGFeRD;

namespace Ralvitix.LogikCS.Tools.Pdf
{
    public static class QuestPdfHelfer
    {
        public class TempPath : IDisposable
        {
            /// <summary>
            /// Der Pfad, der hinter der Instanz genutzt werden soll.
            /// </summary>
            public string Pfad { get; set; }

            /// <summary>
            /// Konstruktor, der einen immer dieselben Pfad-Datei behandelt.
            /// Falls man mehrere Datein braucht, kann man die statischen Methoden nutzen.
            /// </summary>
            /// <param name="path">Der Pfad, der hinter der Instanz genutzt werden soll.</param>
            public TempPath(string path)
            {
                Pfad = path;
            }

            /// <summary>
            /// Löscht den Pfad aus dem Dateisystem
            /// </summary>
            public void Dispose()
            {
                File.Delete(Pfad);
            }

            public static TempPath GetRandom(string path = "")
            {
                Random rnd = new Random();
                while (true)
                {
                    string pfad = path + rnd.Next();
                    if (!File.Exists(pfad))
                    {
                        File.WriteAllText(pfad, "temporaer blockiert");
                        return new TempPath(pfad);
                    }
                }
            }

            public static TempPath CopyToRandomPath(string path)
            {
                Random rnd = new Random();
                while (true)
                {
                    string pfad = path + rnd.Next();
                    if (!File.Exists(pfad))
                    {
                        File.Copy(path, pfad);
                        return new TempPath(pfad);
                    }
                }
            }

            public static implicit operator string(TempPath pfad) => pfad.Pfad;

            public override string ToString() => Pfad;


        }

        /// <summary>
        /// Rendert das übergebene Dokument,
        /// setzt optioanl in jede Seite des PDFs das Briefpapier als Hintergrund
        /// </summary>
        /// <param name="dokument">Das Dokument, welches erstellt werden soll</param>
        /// <param name="zielPfad">Der Ort, wo die PDF-Datei abgespeichert werden soll</param>
        /// <param name="briefpapierPfad">Der Ort, wo das Briefpapier liegt (optional)</param>
        public static void PdfDokumentErstellen(IDocument dokument, string zielPfad, string briefpapierPfad = "")
        {
            QuestPDF.Settings.License = LicenseType.Community;

            if (string.IsNullOrEmpty(briefpapierPfad))
            {
                dokument.GeneratePdf(zielPfad);
            }
            else
            {
                using (TempPath rawPfad = TempPath.GetRandom(zielPfad))
                {
                    dokument.GeneratePdf(rawPfad);
                    HinterlegeBriefpapier(zielPfad, rawPfad, briefpapierPfad);
                }
            }
        }

        /// <summary>
        /// Rendert die übergebenen Seiten
        /// </summary>
        /// <param name="seiten">Die Seiten, die erstellt werden sollen</param>
        /// <param name="zielPfad">Der Ort, wo die PDF-Datei abgespeichert werden soll</param>
        /// <param name="briefpapierPfad">Der Ort, wo das Briefpapier liegt (optional)</param>
        public static void PdfDokumentErstellen(IEnumerable<IPdfSeite> seiten, string zielPfad, string briefpapierPfad = "")
        {
            QuestPDF.Settings.License = LicenseType.Community;

            Document document = Document.Create(delegate (IDocumentContainer container)
            {
                // fügt eine Seite nach der anderen hinzu
                foreach (IPdfSeite seite in seiten)
                {
                    container.Page(delegate (PageDescriptor page)
                    {
                        QuestPdfStyling.StandardBriefSeite(page);

                        seite.Compose(page.Content());
                    });
                }
            });

            PdfDokumentErstellen(document, zielPfad, briefpapierPfad);
        }

        /// <summary>
        /// Druckt das Dokument auf das übergebene Briefpapier
        /// </summary>
        /// <param name="seite">Die Seite, akzeptiert auch PdfDokumente</param>
        /// <param name="zielPfad">Der Ort, wo die PDF-Datei abgespeichert werden soll</param>
        /// <param name="briefpapierPfad">Der Ort, wo das Briefpapier liegt</param>
        public static void PdfDokumentErstellen(IPdfSeite seite, string zielPfad, string briefpapierPfad = "")
        {
            PdfDokumentErstellen(new IPdfSeite[] { seite }, zielPfad, briefpapierPfad);
        }

        public static void ZugferdRechnungErstellen(string zielPfad, string pdfPfad, string eRechnungPfad)
        {
            QuestPDF.Settings.License = LicenseType.Community;

            DocumentOperation.LoadFile(pdfPfad)
                .AddAttachment(new DocumentOperation.DocumentAttachment
                {
                    Key = "factur-zugferd",
                    FilePath = eRechnungPfad,
                    AttachmentName = "factur-x.xml",
                    MimeType = "text/xml",
                    Description = "Factur-X Invoice",
                    Relationship = DocumentOperation.DocumentAttachmentRelationship.Source,
                    CreationDate = DateTime.Now,
                    ModificationDate = DateTime.Now,
                })
                .Save(zielPfad);
        }

        public static void ZugferdRechnungErstellen(string zielPfad, PdfRechnung pdfRechnung, InvoiceDescriptor eRechnung, string briefpapier = "")
        {
            using (TempPath rohdatenPdf = TempPath.GetRandom(zielPfad))
            using (TempPath rohdatenEDoku = TempPath.GetRandom(zielPfad))
            {
                // Erstelle PDF aus PdfRechnung
                PdfDokumentErstellen(pdfRechnung, rohdatenPdf, briefpapier);

                // Speichere ZUGFeRD XML
                eRechnung.Save(rohdatenEDoku);

                // Füge E-Invoice an PDF an
                ZugferdRechnungErstellen(zielPfad, rohdatenPdf, rohdatenEDoku);
            }
        }

        /// <summary>
        /// Fügt das übergebene Briefpapier als Hintergrund des PDFs ein
        /// </summary>
        /// <param name="zielPfad">Der Ort, wo die PDF-Datei abgespeichert werden soll</param>
        /// <param name="pdfPfad">Der Ort, wo die PDF-Datei liegt, die unterlegt werden soll</param>
        /// <param name="briefpapierPfad">Der Ort, wo das Briefpapier liegt</param>
        public static void HinterlegeBriefpapier(string zielPfad, string pdfPfad, string briefpapierPfad)
        {
            if (zielPfad == pdfPfad)
            {
                using (TempPath pdfKopie = TempPath.CopyToRandomPath(pdfPfad))
                {
                    HinterlegeBriefpapier(zielPfad, pdfKopie, briefpapierPfad);
                }
            }
            else
            {
                QuestPDF.Settings.License = LicenseType.Community;

                DocumentOperation.LoadFile(pdfPfad)
                    .UnderlayFile(new DocumentOperation.LayerConfiguration
                    {
                        FilePath = briefpapierPfad,
                        TargetPages = "1-z",
                        SourcePages = "1",
                        RepeatSourcePages = "1"
                    })
                    .Save(zielPfad);
            }
        }

        /// <summary>
        /// Fügt das übergebene Briefpapier als Hintergrund ein,
        /// überschreibt direkt die Datei der pfad-Parameter
        /// </summary>
        /// <param name="pfad">Der Ort, wo die PDF-Datei liegt</param>
        /// <param name="briefpapierPfad">Der Ort, wo das Briefpapier liegt</param>
        public static void HinterlegeBriefpapier(string pfad, string briefpapierPfad)
        {
            HinterlegeBriefpapier(pfad, pfad, briefpapierPfad);
        }

        /// <summary>
        /// Fügt dem übergebenen PDF die seiten hinzu
        /// </summary>
        /// <param name="zielPfad">Der Ort, wo die PDF-Datei abgespeichert werden soll</param>
        /// <param name="pdfPfad">Der Ort, wo die PDF-Datei liegt, zu der Seiten hinzugefügt werden sollen</param>
        /// <param name="seiten">Die Seiten, die der PDF angefügt werden sollen</param>
        /// <param name="briefpapier">Der Ort, wo das Briefpapier liegt</param>
        public static void AddSeiten(string zielPfad, string pdfPfad, IEnumerable<IPdfSeite> seiten, string briefpapier = "")
        {
            if (zielPfad == pdfPfad)
            {
                // für zielpfad == pdfpfad braucht es ein temp-file.
                using (TempPath randomPfad = TempPath.CopyToRandomPath(pdfPfad))
                {
                    AddSeiten(zielPfad, randomPfad, seiten, briefpapier);
                }
            }
            else
            {
                using (TempPath seitenPfad = TempPath.GetRandom(zielPfad))
                {
                    PdfDokumentErstellen(seiten, seitenPfad, briefpapier);

                    DocumentOperation.LoadFile(pdfPfad).MergeFile(seitenPfad)
                        .Save(zielPfad);
                }
            }
        }


        /// <summary>
        /// Fügt dem übergebenen PDF die seiten hinzu,
        /// überschreibt direkt die Datei des pfad-Parameters
        /// </summary>
        /// <param name="pfad">Der Ort, wo die PDF-Datei liegt, zu der Seiten hinzugefügt werden sollen</param>
        /// <param name="seiten">Die Seiten, die der PDF angefügt werden sollen</param>
        /// <param name="briefpapier">Der Ort, wo das Briefpapier liegt</param>
        public static void AddSeiten(string pfad, IEnumerable<IPdfSeite> seiten, string briefpapier = "")
        {
            AddSeiten(pfad, pfad, seiten, briefpapier);
        }

        /// <summary>
        /// Fügt dem übergebenen PDF die seite hinzu
        /// </summary>
        /// <param name="zielPfad">Der Ort, wo die PDF-Datei abgespeichert werden soll</param>
        /// <param name="pdfPfad">Der Ort, wo die PDF-Datei liegt, zu der Seiten hinzugefügt werden sollen</param>
        /// <param name="seite">Die Seite, die der PDF angefügt werden soll</param>
        /// <param name="briefpapier">Der Ort, wo das Briefpapier liegt</param>
        public static void AddSeite(string zielPfad, string pdfPfad, IPdfSeite seite, string briefpapier = "")
        {
            AddSeiten(zielPfad, pdfPfad, new[] { seite }, briefpapier);
        }

        /// <summary>
        /// Fügt dem übergebenen PDF die seite hinzu,
        /// überschreibt direkt die Datei des pfad-Parameters
        /// </summary>
        /// <param name="pfad">Der Ort, wo die PDF-Datei liegt, zu der Seiten hinzugefügt werden sollen</param>
        /// <param name="seite">Die Seite, die der PDF angefügt werden soll</param>
        /// <param name="briefpapier">Der Ort, wo das Briefpapier liegt</param>
        public static void AddSeite(string pfad, IPdfSeite seite, string briefpapier = "")
        {
            AddSeiten(pfad, pfad, new[] { seite }, briefpapier);
        }

    }
}
