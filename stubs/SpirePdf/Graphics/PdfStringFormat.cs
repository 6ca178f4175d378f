// Stand-in for Spire.PDF, not the real library: text alignment for DrawString.
namespace Spire.Pdf.Graphics
{
    /// <summary>Text alignment. The callers use Left / Top only, so only these exist here.</summary>
    public class PdfStringFormat
    {
        public PdfStringFormat(PdfTextAlignment alignment, PdfVerticalAlignment lineAlignment)
        {
            Alignment = alignment;
            LineAlignment = lineAlignment;
        }

        internal PdfTextAlignment Alignment { get; }

        internal PdfVerticalAlignment LineAlignment { get; }
    }

    public enum PdfTextAlignment
    {
        Left = 0,
    }

    public enum PdfVerticalAlignment
    {
        Top = 0,
    }
}
