// Stand-in for QuestPDF, not the real library: DocumentOperation (QuestPDF does these with qpdf) done with PDFsharp: load, merge, underlay, attach, save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;

namespace QuestPDF.Fluent
{
    public sealed class DocumentOperation
    {
        private readonly PdfDocument _doc;

        private DocumentOperation(PdfDocument doc) { _doc = doc; }

        /// <summary>Loads the PDF into memory (the file is not kept open, so saving over it works).</summary>
        public static DocumentOperation LoadFile(string filePath, string password = null)
        {
            var ms = new MemoryStream(File.ReadAllBytes(filePath));
            return new DocumentOperation(password == null ? PdfReader.Open(ms, PdfDocumentOpenMode.Modify) : PdfReader.Open(ms, password, PdfDocumentOpenMode.Modify));
        }

        /// <summary>Appends the pages of another PDF (all, or those of a qpdf page selector such as "1-3,5,7-z").</summary>
        public DocumentOperation MergeFile(string filePath, string pageSelector = null)
        {
            using (var quelle = PdfReader.Open(new MemoryStream(File.ReadAllBytes(filePath)), PdfDocumentOpenMode.Import))
                foreach (int n in Seiten(pageSelector, quelle.PageCount))
                    _doc.AddPage(quelle.Pages[n - 1]);
            return this;
        }

        /// <summary>
        /// Draws pages of another PDF beneath the target pages (qpdf --underlay): target page i gets source page SourcePages[i],
        /// after those run out RepeatSourcePages in turn; the source page is scaled to the target page box.
        /// </summary>
        public DocumentOperation UnderlayFile(LayerConfiguration configuration)
        {
            if (configuration?.FilePath == null) throw new ArgumentNullException(nameof(configuration));
            using (XPdfForm form = XPdfForm.FromStream(new MemoryStream(File.ReadAllBytes(configuration.FilePath))))
            {
                List<int> ziele = Seiten(configuration.TargetPages, _doc.PageCount);
                List<int> von = Seiten(configuration.SourcePages, form.PageCount);
                List<int> wiederholen = string.IsNullOrEmpty(configuration.RepeatSourcePages) ? new List<int>() : Seiten(configuration.RepeatSourcePages, form.PageCount);
                for (int i = 0; i < ziele.Count; i++)
                {
                    int quelle = i < von.Count ? von[i] : wiederholen.Count > 0 ? wiederholen[(i - von.Count) % wiederholen.Count] : 0;
                    if (quelle == 0) continue;
                    PdfPage seite = _doc.Pages[ziele[i] - 1];
                    form.PageNumber = quelle;
                    using (XGraphics g = XGraphics.FromPdfPage(seite, XGraphicsPdfPageOptions.Prepend))
                        g.DrawImage(form, 0, 0, seite.Width.Point, seite.Height.Point);
                }
            }
            return this;
        }

        /// <summary>Embeds a file: an entry of the catalog's /Names /EmbeddedFiles tree (by Key, replacing one of the same key) and of /AF.</summary>
        public DocumentOperation AddAttachment(DocumentAttachment attachment)
        {
            if (attachment?.FilePath == null) throw new ArgumentNullException(nameof(attachment));
            byte[] daten = File.ReadAllBytes(attachment.FilePath);
            string name = attachment.AttachmentName ?? Path.GetFileName(attachment.FilePath);
            string schluessel = attachment.Key ?? name;

            var strom = new PdfDictionary(_doc);
            strom.Elements["/Type"] = new PdfName("/EmbeddedFile");
            if (!string.IsNullOrEmpty(attachment.MimeType)) strom.Elements["/Subtype"] = new PdfName("/" + attachment.MimeType);
            var parameter = new PdfDictionary(_doc);
            parameter.Elements["/Size"] = new PdfInteger(daten.Length);
            if (attachment.CreationDate != null) parameter.Elements["/CreationDate"] = new PdfDate(attachment.CreationDate.Value);
            parameter.Elements["/ModDate"] = new PdfDate(attachment.ModificationDate ?? DateTime.Now);
            strom.Elements["/Params"] = parameter;
            strom.CreateStream(daten);
            strom.Stream.Zip();
            _doc.Internals.AddObject(strom);

            var spec = new PdfDictionary(_doc);
            spec.Elements["/Type"] = new PdfName("/Filespec");
            spec.Elements["/F"] = new PdfString(name);
            spec.Elements["/UF"] = new PdfString(name, PdfStringEncoding.Unicode);
            if (!string.IsNullOrEmpty(attachment.Description)) spec.Elements["/Desc"] = new PdfString(attachment.Description, PdfStringEncoding.Unicode);
            if (attachment.Relationship != null) spec.Elements["/AFRelationship"] = new PdfName("/" + attachment.Relationship);
            var ef = new PdfDictionary(_doc);
            ef.Elements["/F"] = strom.Reference;
            ef.Elements["/UF"] = strom.Reference;
            spec.Elements["/EF"] = ef;
            _doc.Internals.AddObject(spec);

            PdfCatalog katalog = _doc.Internals.Catalog;
            PdfDictionary names = Dict(katalog.Elements["/Names"]);
            if (names == null) katalog.Elements["/Names"] = names = new PdfDictionary(_doc);
            var eintraege = new SortedDictionary<string, PdfItem>(StringComparer.Ordinal);
            if (Dict(names.Elements["/EmbeddedFiles"]) is PdfDictionary baum) Sammeln(baum, eintraege, 0);
            eintraege[schluessel] = spec.Reference;
            var paare = new PdfArray(_doc);
            foreach (var e in eintraege) { paare.Elements.Add(new PdfString(e.Key)); paare.Elements.Add(e.Value); }
            var neu = new PdfDictionary(_doc);
            neu.Elements["/Names"] = paare;
            names.Elements["/EmbeddedFiles"] = neu;

            PdfArray af = Aufloesen(katalog.Elements["/AF"]) as PdfArray;
            if (af == null) katalog.Elements["/AF"] = af = new PdfArray(_doc);
            af.Elements.Add(spec.Reference);
            return this;
        }

        public void Save(string filePath)
        {
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write)) _doc.Save(fs, false);
            _doc.Dispose();
        }

        /// <summary>qpdf page ranges: "1-z", "1,3-5", "z" = last page; empty = all.</summary>
        private static List<int> Seiten(string auswahl, int anzahl)
        {
            if (string.IsNullOrWhiteSpace(auswahl)) return Enumerable.Range(1, anzahl).ToList();
            // Only numbers, z and rN are read here. A qpdf suffix such as :odd or :even reaches
            // int.Parse and throws a FormatException, where qpdf accepts it.
            int Zahl(string s) => s.Trim() == "z" ? anzahl : s.Trim().StartsWith("r") ? anzahl + 1 - int.Parse(s.Trim().Substring(1)) : int.Parse(s.Trim());
            var liste = new List<int>();
            foreach (string teil in auswahl.Split(','))
            {
                string[] b = teil.Split('-');
                int von = Zahl(b[0]), bis = b.Length > 1 ? Zahl(b[1]) : von;
                // Page numbers outside 1 to the page count are skipped without error, so MergeFile
                // or UnderlayFile goes on with fewer pages. qpdf instead stops with an error on a
                // range that names a page the file does not have.
                for (int i = von; von <= bis ? i <= bis : i >= bis; i += von <= bis ? 1 : -1)
                    if (i >= 1 && i <= anzahl) liste.Add(i);
            }
            return liste;
        }

        private static void Sammeln(PdfDictionary knoten, SortedDictionary<string, PdfItem> ziel, int tiefe)
        {
            if (tiefe > 32) return;
            if (Aufloesen(knoten.Elements["/Names"]) is PdfArray paare)
                for (int i = 0; i + 1 < paare.Elements.Count; i += 2)
                    if (Aufloesen(paare.Elements[i]) is PdfString k) ziel[k.Value] = paare.Elements[i + 1];
            if (Aufloesen(knoten.Elements["/Kids"]) is PdfArray kinder)
                foreach (PdfItem kind in kinder.Elements)
                    if (Dict(kind) is PdfDictionary d) Sammeln(d, ziel, tiefe + 1);
        }

        private static PdfItem Aufloesen(PdfItem item) => item is PdfReference r ? r.Value : item;
        private static PdfDictionary Dict(PdfItem item) => Aufloesen(item) as PdfDictionary;

        public class LayerConfiguration
        {
            public string FilePath { get; set; }
            public string TargetPages { get; set; }
            public string SourcePages { get; set; }
            public string RepeatSourcePages { get; set; }
        }

        public enum DocumentAttachmentRelationship { Data, Source, Alternative, Supplement, Unspecified }

        public class DocumentAttachment
        {
            public string Key { get; set; }
            public string FilePath { get; set; }
            public string AttachmentName { get; set; }
            public string MimeType { get; set; }
            public string Description { get; set; }
            public DocumentAttachmentRelationship? Relationship { get; set; }
            public DateTime? CreationDate { get; set; }
            public DateTime? ModificationDate { get; set; }
        }
    }
}
