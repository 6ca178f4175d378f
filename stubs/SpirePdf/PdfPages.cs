// Stand-in for Spire.PDF, not the real library: pages of a PdfDocument over PDFsharp pages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PdfSharp;
using PdfSharp.Drawing;
using Spire.Pdf.Graphics;
using PsDocument = PdfSharp.Pdf.PdfDocument;
using PsPage = PdfSharp.Pdf.PdfPage;

namespace Spire.Pdf
{
    /// <summary>The pages of a <see cref="PdfDocument"/>.</summary>
    public class PdfPageCollection
    {
        /// <summary>Margins of pages made by <see cref="Add()"/> (Spire's default page settings: 40 pt each side).</summary>
        internal const float StandardRand = 40f;

        private readonly PdfDocument _besitzer;
        private readonly List<PdfPageBase> _seiten = new List<PdfPageBase>();

        internal PdfPageCollection(PdfDocument besitzer)
        {
            _besitzer = besitzer;
        }

        /// <summary>Adds an A4 page in the orientation of <see cref="PdfDocument.PageSettings"/>; drawing on it is relative to the 40 pt margins.</summary>
        public PdfPageBase Add()
        {
            PsDocument doc = _besitzer.Intern;
            Auffuellen(doc);
            PsPage seite = doc.AddPage();
            seite.Size = PageSize.A4;
            if (_besitzer.PageSettings.Orientation == PdfPageOrientation.Landscape)
            {
                // swap the box explicitly (no /Rotate), so that (0,0) is the top-left corner of the landscape page
                XUnit breite = seite.Width, hoehe = seite.Height;
                seite.Width = hoehe;
                seite.Height = breite;
            }
            var neu = new PdfPageBase(seite, StandardRand);
            _seiten.Add(neu);
            return neu;
        }

        public PdfPageBase this[int index]
        {
            get
            {
                Auffuellen(_besitzer.Intern);
                return _seiten[index];
            }
        }

        /// <summary>Wraps pages of a loaded document (no margins) that have no wrapper yet.</summary>
        private void Auffuellen(PsDocument doc)
        {
            for (int i = _seiten.Count; i < doc.PageCount; i++)
                _seiten.Add(new PdfPageBase(doc.Pages[i], 0f));
        }

        internal void CanvasSchliessen()
        {
            foreach (PdfPageBase s in _seiten) s.CanvasSchliessen();
        }

        internal void Neubinden(PsDocument doc)
        {
            for (int i = 0; i < _seiten.Count && i < doc.PageCount; i++)
                _seiten[i].Neubinden(doc.Pages[i]);
        }
    }

    /// <summary>A page. Canvas coordinates are points from the top-left corner of the client area (page minus margins).</summary>
    public class PdfPageBase
    {
        private PsPage _seite;
        private readonly float _rand;
        private PdfCanvas _canvas;
        private Image _hintergrund;

        internal PdfPageBase(PsPage seite, float rand)
        {
            _seite = seite;
            _rand = rand;
        }

        internal PsPage Seite => _seite;

        internal float Rand => _rand;

        public PdfCanvas Canvas => _canvas ??= new PdfCanvas(this);

        /// <summary>
        /// Image drawn over the whole page, beneath everything else. A System.Drawing.Image, which only exists on Windows
        /// (System.Drawing.Common throws on Linux in .NET 7+); it is put into the PDF as PNG via PDFsharp's XImage.
        /// </summary>
        public Image BackgroundImage
        {
            get => _hintergrund;
            set
            {
                _hintergrund = value;
                if (value == null) return;
                if (!OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                    throw new PlatformNotSupportedException("Spire.Pdf stand-in: System.Drawing.Image is Windows-only in .NET 7+.");
                var png = new MemoryStream();
                value.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                png.Position = 0;
                CanvasSchliessen();
                using (XImage bild = XImage.FromStream(png))
                using (XGraphics g = XGraphics.FromPdfPage(_seite, XGraphicsPdfPageOptions.Prepend))
                    g.DrawImage(bild, 0, 0, _seite.Width.Point, _seite.Height.Point);
            }
        }

        /// <summary>Size of the client area in points (page minus margins).</summary>
        public SizeF GetClientSize() =>
            new SizeF((float)_seite.Width.Point - 2 * _rand, (float)_seite.Height.Point - 2 * _rand);

        internal void CanvasSchliessen() => _canvas?.Schliessen();

        internal void Neubinden(PsPage seite)
        {
            CanvasSchliessen();
            _seite = seite;
        }
    }
}
