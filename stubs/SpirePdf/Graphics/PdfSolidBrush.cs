// Stand-in for Spire.PDF, not the real library: a solid colour brush, as a PDFsharp XSolidBrush.
using System.Drawing;
using PdfSharp.Drawing;

namespace Spire.Pdf.Graphics
{
    /// <summary>Solid colour brush. System.Drawing.Color is in the shared framework and works on Linux.</summary>
    public class PdfSolidBrush
    {
        public PdfSolidBrush(Color color)
        {
            XBrush = new XSolidBrush(XColor.FromArgb(color.A, color.R, color.G, color.B));
        }

        internal XSolidBrush XBrush { get; }
    }
}
