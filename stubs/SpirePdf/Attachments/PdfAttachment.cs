// Stand-in for Spire.PDF, not the real library: a document-level attachment (PDF embedded file).
using System;

namespace Spire.Pdf.Attachments
{
    /// <summary>
    /// A file embedded in the PDF (file specification with /EF in the catalog's /Names /EmbeddedFiles tree).
    /// </summary>
    public class PdfAttachment
    {
        private string _fileName;
        private byte[] _data;
        private string _description;
        private string _mimeType;

        public PdfAttachment(string fileName, byte[] data)
        {
            if (fileName == null) throw new ArgumentNullException(nameof(fileName));
            if (data == null) throw new ArgumentNullException(nameof(data));
            _fileName = fileName;
            _data = data;
            Geaendert = true;
        }

        /// <summary>For attachments read from a file: keeps the file specification it came from.</summary>
        internal PdfAttachment(string fileName, byte[] data, string description, string mimeType, PdfSharp.Pdf.PdfDictionary quelle, string schluessel)
        {
            Schluessel = schluessel;
            _fileName = fileName ?? string.Empty;
            _data = data ?? Array.Empty<byte>();
            _description = description;
            _mimeType = mimeType;
            Quelle = quelle;
            Geaendert = false;
        }

        public string FileName
        {
            get => _fileName;
            set { _fileName = value ?? throw new ArgumentNullException(nameof(value)); Geaendert = true; }
        }

        public byte[] Data
        {
            get => _data;
            set { _data = value ?? throw new ArgumentNullException(nameof(value)); Geaendert = true; }
        }

        public string Description
        {
            get => _description;
            set { _description = value; Geaendert = true; }
        }

        public string MimeType
        {
            get => _mimeType;
            set { _mimeType = value; Geaendert = true; }
        }

        /// <summary>The file specification dictionary this attachment was read from (null for new ones).</summary>
        internal PdfSharp.Pdf.PdfDictionary Quelle { get; set; }

        /// <summary>Its key in the /EmbeddedFiles name tree (as last read or written).</summary>
        internal string Schluessel { get; set; }

        /// <summary>True if new or changed since loading: then it is written as a new file specification.</summary>
        internal bool Geaendert { get; set; }
    }
}
