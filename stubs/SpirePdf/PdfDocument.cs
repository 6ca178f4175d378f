// Stand-in for Spire.PDF, not the real library: PdfDocument over a PDFsharp 6 document.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf.IO;
using Spire.Pdf.Attachments;
using Spire.Pdf.Internal;
using PsDocument = PdfSharp.Pdf.PdfDocument;

namespace Spire.Pdf
{
    /// <summary>A PDF document: new (empty), or loaded from a stream / file. Changes are written on SaveToStream / SaveToFile.</summary>
    public class PdfDocument : IDisposable
    {
        private PsDocument _doc;

        public PdfDocument()
        {
            StandInFontResolver.Einrichten();
            _doc = new PsDocument();
            Neu();
        }

        /// <summary>Loads the PDF file at <paramref name="filename"/> (read whole into memory, the file is not kept open).</summary>
        public PdfDocument(string filename)
        {
            StandInFontResolver.Einrichten();
            if (filename == null) throw new ArgumentNullException(nameof(filename));
            using (var ms = new MemoryStream(File.ReadAllBytes(filename)))
                Laden(ms);
        }

        public PdfPageSettings PageSettings { get; private set; }

        public PdfPageCollection Pages { get; private set; }

        public PdfAttachmentCollection Attachments { get; private set; }

        /// <summary>Replaces this document by the PDF read from <paramref name="stream"/> (from its current position to the end).</summary>
        public void LoadFromStream(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            ms.Position = 0;
            Laden(ms);
        }

        private void Laden(MemoryStream ms)
        {
            PsDocument alt = _doc;
            _doc = PdfReader.Open(ms, PdfDocumentOpenMode.Modify);
            alt?.Dispose();
            Neu();
            foreach (PdfAttachment a in EmbeddedFiles.Lesen(_doc))
                Attachments.Liste.Add(a);
        }

        private void Neu()
        {
            PageSettings = new PdfPageSettings();
            Pages = new PdfPageCollection(this);
            Attachments = new PdfAttachmentCollection();
        }

        internal PsDocument Intern => _doc ?? throw new ObjectDisposedException(nameof(PdfDocument));

        /// <summary>Writes the PDF to <paramref name="stream"/> (left open).</summary>
        public void SaveToStream(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            Vorbereiten();
            // PDFsharp closes a document after Save; write to memory and reload so the object stays usable
            var ms = new MemoryStream();
            Intern.Save(ms, false);
            ms.Position = 0;
            ms.CopyTo(stream);
            NachSpeichern(ms);
        }

        public void SaveToFile(string filename)
        {
            if (filename == null) throw new ArgumentNullException(nameof(filename));
            using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
                SaveToStream(fs);
        }

        private void Vorbereiten()
        {
            Pages.CanvasSchliessen();
            EmbeddedFiles.Schreiben(Intern, Attachments.Liste);
        }

        private void NachSpeichern(MemoryStream gespeichert)
        {
            gespeichert.Position = 0;
            PsDocument alt = _doc;
            _doc = PdfReader.Open(gespeichert, PdfDocumentOpenMode.Modify);
            alt.Dispose();
            // the caller's PdfPageBase / PdfAttachment objects stay valid: bind them to the reloaded document
            Pages.Neubinden(_doc);
            var specs = new Dictionary<string, PdfSharp.Pdf.PdfDictionary>(StringComparer.Ordinal);
            foreach (PdfAttachment n in EmbeddedFiles.Lesen(_doc))
                if (n.Schluessel != null) specs[n.Schluessel] = n.Quelle;
            foreach (PdfAttachment a in Attachments.Liste)
            {
                a.Quelle = a.Schluessel != null && specs.TryGetValue(a.Schluessel, out var spec) ? spec : null;
                a.Geaendert = a.Quelle == null;
            }
        }

        public void Close()
        {
            _doc?.Dispose();
            _doc = null;
        }

        public void Dispose() => Close();
    }

    /// <summary>Settings for pages created by <see cref="PdfPageCollection.Add()"/>: A4, margins 40 pt.</summary>
    public class PdfPageSettings
    {
        public PdfPageOrientation Orientation { get; set; } = PdfPageOrientation.Portrait;
    }

    public enum PdfPageOrientation
    {
        Portrait = 0,
        Landscape = 1,
    }
}
