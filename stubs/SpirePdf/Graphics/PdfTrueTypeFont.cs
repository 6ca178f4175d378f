// Stand-in for Spire.PDF, not the real library: a TrueType font, as a PDFsharp XFont.
using System;
using System.Drawing;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Spire.Pdf.Internal;

namespace Spire.Pdf.Graphics
{
    /// <summary>
    /// A font for <see cref="PdfCanvas.DrawString(string, PdfTrueTypeFont, PdfSolidBrush, float, float, PdfStringFormat)"/>.
    /// Family, size in points, bold and italic are taken from the System.Drawing.Font; on Linux the family is served
    /// by the DejaVu fonts (see README). Note: System.Drawing.Font cannot be constructed on Linux in .NET 7+.
    /// </summary>
    public class PdfTrueTypeFont
    {
        /// <param name="font">Family, size and style to use.</param>
        /// <param name="unicode">True: embed as Unicode (Identity-H); false: WinAnsi encoding.</param>
        public PdfTrueTypeFont(Font font, bool unicode)
        {
            if (font == null) throw new ArgumentNullException(nameof(font));
            if (!OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                throw new PlatformNotSupportedException("Spire.Pdf stand-in: System.Drawing.Font is Windows-only in .NET 7+.");
            XFontStyleEx stil = XFontStyleEx.Regular;
            if (font.Bold) stil |= XFontStyleEx.Bold;
            if (font.Italic) stil |= XFontStyleEx.Italic;
            XFont = Erzeugen(font.Name, font.SizeInPoints, stil, unicode);
        }

        /// <summary>Not part of Spire's surface: lets the stand-in's own checks draw text where System.Drawing.Font cannot exist.</summary>
        internal PdfTrueTypeFont(string familie, float groesseInPunkten, bool fett, bool unicode)
        {
            XFont = Erzeugen(familie, groesseInPunkten, fett ? XFontStyleEx.Bold : XFontStyleEx.Regular, unicode);
        }

        private static XFont Erzeugen(string familie, double groesse, XFontStyleEx stil, bool unicode)
        {
            StandInFontResolver.Einrichten();
            var optionen = new XPdfFontOptions(unicode ? PdfFontEncoding.Unicode : PdfFontEncoding.WinAnsi);
            return new XFont(familie, groesse, stil, optionen);
        }

        internal XFont XFont { get; }
    }
}
