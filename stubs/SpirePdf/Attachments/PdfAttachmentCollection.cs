// Stand-in for Spire.PDF, not the real library: the document's attachments.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spire.Pdf.Attachments
{
    /// <summary>The document-level attachments (embedded files) of a <see cref="PdfDocument"/>.</summary>
    public class PdfAttachmentCollection : IEnumerable<PdfAttachment>
    {
        private readonly List<PdfAttachment> _liste = new List<PdfAttachment>();

        internal PdfAttachmentCollection() { }

        public int Count => _liste.Count;

        public PdfAttachment this[int index] => _liste[index];

        /// <summary>Adds the attachment; returns its index.</summary>
        public int Add(PdfAttachment attachment)
        {
            if (attachment == null) throw new ArgumentNullException(nameof(attachment));
            _liste.Add(attachment);
            return _liste.Count - 1;
        }

        public void Remove(PdfAttachment attachment)
        {
            if (attachment == null) throw new ArgumentNullException(nameof(attachment));
            _liste.Remove(attachment);
        }

        public IEnumerator<PdfAttachment> GetEnumerator() => _liste.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal List<PdfAttachment> Liste => _liste;
    }
}
