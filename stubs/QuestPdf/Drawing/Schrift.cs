// Stand-in for QuestPDF, not the real library: fonts (DejaVu via a PDFsharp font resolver, as stubs/SpirePdf does), measuring, line wrapping, drawing text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using QuestPDF.Infrastructure;

namespace QuestPDF.Drawing
{
    internal static class Schrift
    {
        internal const float StandardGroesse = 12f;
        private static readonly object Sperre = new object();
        private static readonly Dictionary<(float, bool, bool, bool), XFont> Fonts = new Dictionary<(float, bool, bool, bool), XFont>();
        private static XGraphics _messen;

        internal sealed class Teil
        {
            internal string Text;
            internal XFont Font;
            internal XBrush Pinsel;
            internal uint Farbe;
            internal double Breite;
        }

        internal sealed class Zeile
        {
            internal readonly List<Teil> Teile = new List<Teil>();
            internal double Breite => Teile.Sum(t => t.Breite);
            internal double Hoehe => Teile.Select(t => t.Font.GetHeight()).DefaultIfEmpty(0).Max();
            internal double Aufstieg => Teile.Select(t => t.Font.Size * t.Font.Metrics.Ascent / (double)t.Font.Metrics.UnitsPerEm).DefaultIfEmpty(0).Max();
        }

        internal static XColor Farbe(Color c) => XColor.FromArgb(c.Alpha, c.Red, c.Green, c.Blue);

        /// <summary>Text that WinAnsi (cp1252) holds is written WinAnsi-encoded (plain strings in the content stream); other text as Unicode (Identity-H).</summary>
        private static bool IstWinAnsi(string s) => s.All(c => c < 0x80 || (c >= 0xA0 && c <= 0xFF) || "€‚ƒ„…†‡ˆ‰Š‹ŒŽ‘’“”•–—˜™š›œžŸ".IndexOf(c) >= 0);

        internal static XFont Font(TextStyle stil, string text)
        {
            float groesse = stil.Groesse ?? StandardGroesse;
            bool fett = stil.Fett ?? false, linie = stil.Unterstrichen ?? false, unicode = !IstWinAnsi(text);
            lock (Sperre)
            {
                if (Fonts.TryGetValue((groesse, fett, linie, unicode), out XFont f)) return f;
                SchriftAufloeser.Einrichten();
                XFontStyleEx art = (fett ? XFontStyleEx.Bold : XFontStyleEx.Regular) | (linie ? XFontStyleEx.Underline : 0);
                f = new XFont("Lato", groesse, art, new XPdfFontOptions(unicode ? PdfFontEncoding.Unicode : PdfFontEncoding.WinAnsi));
                Fonts[(groesse, fett, linie, unicode)] = f;
                return f;
            }
        }

        /// <summary>
        /// Widths come from PDFsharp's measurement of whatever face the resolver supplies, such as
        /// DejaVu Sans on Linux, so lines can wrap at other points than in QuestPDF, whose default
        /// font is Lato.
        /// </summary>
        private static double Messen(string text, XFont font)
        {
            if (text.Length == 0) return 0;
            lock (Sperre)
            {
                _messen ??= XGraphics.CreateMeasureContext(new XSize(10000, 10000), XGraphicsUnit.Point, XPageDirection.Downwards);
                return _messen.MeasureString(text, font).Width;
            }
        }

        private static Teil NeuerTeil(string text, TextStyle stil)
        {
            XFont f = Font(stil, text);
            Color farbe = stil.Farbe ?? new Color(0xFF000000);
            return new Teil { Text = text, Font = f, Pinsel = new XSolidBrush(Farbe(farbe)), Farbe = farbe.Hex, Breite = Messen(text, f) };
        }

        /// <summary>Lays the spans out in lines of at most <paramref name="breite"/>: breaks at spaces, '\n' starts a new line, an over-long word is broken between characters.</summary>
        internal static List<Zeile> Umbrechen(IEnumerable<(string Text, TextStyle Stil)> spannen, double breite)
        {
            var zeilen = new List<Zeile>();
            var akt = new Zeile();
            TextStyle letzter = TextStyle.Default;
            void Neu()
            {
                if (akt.Teile.Count == 0) akt.Teile.Add(NeuerTeil(string.Empty, letzter));
                zeilen.Add(akt);
                akt = new Zeile();
            }
            void Anfuegen(string text, TextStyle stil)
            {
                Teil t = NeuerTeil(text, stil);
                if (akt.Breite + t.Breite <= breite + 0.01)
                {
                    Teil vorher = akt.Teile.LastOrDefault();
                    if (vorher != null && vorher.Font == t.Font && vorher.Farbe == t.Farbe) { vorher.Text += t.Text; vorher.Breite += t.Breite; } // one run per line and style
                    else akt.Teile.Add(t);
                    return;
                }
                if (akt.Teile.Count > 0)
                {
                    Neu();
                    text = text.TrimStart(' ');
                    t = NeuerTeil(text, stil);
                    if (t.Breite <= breite + 0.01) { akt.Teile.Add(t); return; }
                }
                while (text.Length > 0)
                {
                    int n = 1;
                    while (n < text.Length && Messen(text.Substring(0, n + 1), t.Font) <= breite + 0.01) n++;
                    akt.Teile.Add(NeuerTeil(text.Substring(0, n), stil));
                    text = text.Substring(n);
                    if (text.Length > 0) Neu();
                }
            }
            foreach (var (text, stil) in spannen)
            {
                letzter = stil;
                string[] absaetze = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
                for (int i = 0; i < absaetze.Length; i++)
                {
                    if (i > 0) Neu();
                    string[] woerter = absaetze[i].Split(' ');
                    for (int j = 0; j < woerter.Length; j++)
                    {
                        string wort = (j > 0 ? " " : string.Empty) + woerter[j];
                        if (wort.Length > 0) Anfuegen(wort, stil);
                    }
                }
            }
            if (akt.Teile.Count > 0 || zeilen.Count == 0) Neu();
            return zeilen;
        }

        internal static void ZeichneZeile(XGraphics g, Zeile zeile, double x, double y)
        {
            double grundlinie = y + zeile.Aufstieg;
            foreach (Teil t in zeile.Teile)
            {
                if (t.Text.Length > 0) g.DrawString(t.Text, t.Font, t.Pinsel, new XPoint(x, grundlinie), XStringFormats.BaseLineLeft);
                x += t.Breite;
            }
        }
    }

    /// <summary>
    /// PDFsharp (core build) has no font access of its own on Linux: every family maps to DejaVu Sans of the Debian package
    /// fonts-dejavu-core (regular / bold; QuestPDF's SemiBold is drawn bold). On Windows PDFsharp's Windows fonts are used.
    /// A resolver set before (the host's, or the Spire.Pdf stand-in's, which maps the same way) is kept.
    /// </summary>
    internal sealed class SchriftAufloeser : IFontResolver
    {
        private static bool _eingerichtet;
        private static readonly string[] Ordner = { "/usr/share/fonts/truetype/dejavu", "/usr/share/fonts/dejavu", "/usr/share/fonts", "/usr/local/share/fonts" };
        private readonly Dictionary<string, byte[]> _daten = new Dictionary<string, byte[]>();

        internal static void Einrichten()
        {
            if (_eingerichtet) return;
            try
            {
                if (OperatingSystem.IsWindows()) GlobalFontSettings.UseWindowsFontsUnderWindows = true;
                else if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new SchriftAufloeser();
            }
            catch (InvalidOperationException) { /* PDFsharp has already used fonts with another setting: keep it */ }
            _eingerichtet = true;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string face = isBold ? "DejaVuSans-Bold" : "DejaVuSans";
            if (Datei(face) != null) return new FontResolverInfo(face, false, isItalic);
            if (Datei("DejaVuSans") != null) return new FontResolverInfo("DejaVuSans", isBold, isItalic);
            throw new InvalidOperationException("QuestPDF stand-in: DejaVuSans.ttf not found. Install the Debian package fonts-dejavu-core, or set PdfSharp.Fonts.GlobalFontSettings.FontResolver.");
        }

        public byte[] GetFont(string faceName)
        {
            lock (_daten)
            {
                if (!_daten.TryGetValue(faceName, out byte[] d))
                    _daten[faceName] = d = File.ReadAllBytes(Datei(faceName) ?? throw new InvalidOperationException("QuestPDF stand-in: " + faceName + ".ttf not found."));
                return d;
            }
        }

        private static string Datei(string face) => Ordner.Where(Directory.Exists)
            .Select(o => Directory.EnumerateFiles(o, face + ".ttf", SearchOption.AllDirectories).FirstOrDefault()).FirstOrDefault(f => f != null);
    }
}
