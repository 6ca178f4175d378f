// Stand-in for Spire.PDF, not the real library: a page's canvas, drawn with PDFsharp's XGraphics.
using System;
using System.Collections.Generic;
using System.Drawing;
using PdfSharp.Drawing;

namespace Spire.Pdf.Graphics
{
    /// <summary>Draws text on a page. Only left / top aligned text is supported (what the callers use).</summary>
    public class PdfCanvas
    {
        private readonly PdfPageBase _seite;
        private XGraphics _g;

        internal PdfCanvas(PdfPageBase seite)
        {
            _seite = seite;
        }

        /// <summary>One XGraphics per page, kept open until the document is saved (one content stream, not one per call).</summary>
        private XGraphics G
        {
            get
            {
                if (_g == null)
                {
                    _g = XGraphics.FromPdfPage(_seite.Seite, XGraphicsPdfPageOptions.Append);
                    if (_seite.Rand != 0f) _g.TranslateTransform(_seite.Rand, _seite.Rand);
                }
                return _g;
            }
        }

        internal void Schliessen()
        {
            _g?.Dispose();
            _g = null;
        }

        /// <summary>Draws <paramref name="s"/> with its top-left corner at (x, y). Line breaks in the text start new lines. Null draws nothing.</summary>
        public void DrawString(string s, PdfTrueTypeFont font, PdfSolidBrush brush, float x, float y, PdfStringFormat format)
        {
            if (font == null) throw new ArgumentNullException(nameof(font));
            if (brush == null) throw new ArgumentNullException(nameof(brush));
            if (string.IsNullOrEmpty(s)) return;
            XGraphics g = G;
            double zeilenHoehe = font.XFont.GetHeight();
            double top = y;
            foreach (string zeile in Zeilen(s))
            {
                if (zeile.Length > 0)
                    g.DrawString(zeile, font.XFont, brush.XBrush, new XPoint(x, top), XStringFormats.TopLeft);
                top += zeilenHoehe;
            }
        }

        /// <summary>
        /// Draws <paramref name="s"/> into <paramref name="layoutRectangle"/>: wrapped at spaces (a word wider than the
        /// rectangle is broken between characters); lines below the rectangle are not drawn. Null draws nothing.
        /// </summary>
        public void DrawString(string s, PdfTrueTypeFont font, PdfSolidBrush brush, RectangleF layoutRectangle, PdfStringFormat format)
        {
            if (font == null) throw new ArgumentNullException(nameof(font));
            if (brush == null) throw new ArgumentNullException(nameof(brush));
            if (string.IsNullOrEmpty(s)) return;
            XGraphics g = G;
            double breite = layoutRectangle.Width > 0 ? layoutRectangle.Width : double.MaxValue;
            double hoehe = layoutRectangle.Height > 0 ? layoutRectangle.Height : double.MaxValue;
            double zeilenHoehe = font.XFont.GetHeight();
            double top = 0;
            foreach (string absatz in Zeilen(s))
            {
                foreach (string zeile in Umbrechen(g, absatz, font.XFont, breite))
                {
                    if (top + zeilenHoehe > hoehe + 0.01) return;
                    if (zeile.Length > 0)
                        g.DrawString(zeile, font.XFont, brush.XBrush, new XPoint(layoutRectangle.X, layoutRectangle.Y + top), XStringFormats.TopLeft);
                    top += zeilenHoehe;
                }
            }
        }

        private static string[] Zeilen(string s) => s.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');

        private static IEnumerable<string> Umbrechen(XGraphics g, string text, XFont font, double breite)
        {
            if (text.Length == 0 || g.MeasureString(text, font).Width <= breite)
            {
                yield return text;
                yield break;
            }
            string zeile = string.Empty;
            foreach (string wort in text.Split(' '))
            {
                string versuch = zeile.Length == 0 ? wort : zeile + " " + wort;
                if (g.MeasureString(versuch, font).Width <= breite)
                {
                    zeile = versuch;
                    continue;
                }
                if (zeile.Length > 0) yield return zeile;
                // the word alone may still be too wide: break it between characters
                string rest = wort;
                while (rest.Length > 0 && g.MeasureString(rest, font).Width > breite)
                {
                    int n = 1;
                    while (n < rest.Length && g.MeasureString(rest.Substring(0, n + 1), font).Width <= breite) n++;
                    yield return rest.Substring(0, n);
                    rest = rest.Substring(n);
                }
                zeile = rest;
            }
            if (zeile.Length > 0) yield return zeile;
        }
    }
}
