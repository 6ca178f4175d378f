// Stand-in for QuestPDF, not the real library: the layout elements behind the fluent API (measure, draw, split into page-flow pieces).
using System;
using System.Collections.Generic;
using System.Linq;
using PdfSharp.Drawing;
using QuestPDF.Infrastructure;

namespace QuestPDF.Drawing
{
    /// <summary>An unbreakable vertical piece of the page flow; <see cref="Kopf"/> is repeated first on a new page (table header).</summary>
    internal sealed class Stueck
    {
        internal double Hoehe;
        internal Action<Zeichner, double, double, double> Zeichnen; // (zeichner, x, y, breite)
        internal Stueck Kopf;
        internal bool NurAbstand;
    }

    /// <summary>Drawing target of one page, plus the page index (for ShowOnce).</summary>
    internal sealed class Zeichner
    {
        internal XGraphics G;
        internal int SeitenIndex;
    }

    internal abstract class Element
    {
        internal virtual void StilAnwenden(TextStyle geerbt) { }
        internal abstract double Hoehe(double breite, int seite);
        /// <summary>Width the content needs (for alignment); at most <paramref name="max"/>.</summary>
        internal virtual double Breite(double max) => max;
        internal abstract void Zeichnen(Zeichner z, double x, double y, double breite, double hoehe);

        internal virtual IEnumerable<Stueck> Stuecke(double breite) => Einzeln(this, breite);

        internal static IEnumerable<Stueck> Einzeln(Element e, double breite) =>
            new[] { new Stueck { Hoehe = e.Hoehe(breite, 0), Zeichnen = (z, x, y, b) => e.Zeichnen(z, x, y, b, e.Hoehe(b, z.SeitenIndex)) } };

        internal static Stueck Abstand(double h) => new Stueck { Hoehe = h, NurAbstand = true, Zeichnen = (_, _, _, _) => { } };
    }

    /// <summary>An element holding one child; it is the IContainer the fluent calls continue on.</summary>
    internal class Behaelter : Element, ITableCellContainer
    {
        internal Element Kind;
        internal override void StilAnwenden(TextStyle geerbt) => Kind?.StilAnwenden(geerbt);
        internal override double Hoehe(double breite, int seite) => Kind?.Hoehe(breite, seite) ?? 0;
        internal override double Breite(double max) => Kind?.Breite(max) ?? 0;
        internal override void Zeichnen(Zeichner z, double x, double y, double breite, double hoehe) => Kind?.Zeichnen(z, x, y, breite, hoehe);
        internal override IEnumerable<Stueck> Stuecke(double breite) => Kind?.Stuecke(breite) ?? Enumerable.Empty<Stueck>();
    }

    internal sealed class TabellenZelle : Behaelter
    {
        /// <summary>
        /// A cell keeps only its column span, so each cell fills a single row and cells are placed
        /// strictly in order. QuestPDF table cells can also span rows or be given an explicit row
        /// and column.
        /// </summary>
        internal uint Spalten = 1;
    }

    internal sealed class Stil : Behaelter
    {
        internal TextStyle Eigen;
        internal override void StilAnwenden(TextStyle geerbt) => Kind?.StilAnwenden(Eigen.Ueber(geerbt));
    }

    /// <summary>ShowOnce: the child takes space and is drawn on the first page only.</summary>
    internal sealed class Einmal : Behaelter
    {
        internal override double Hoehe(double breite, int seite) => seite == 0 ? base.Hoehe(breite, seite) : 0;
        internal override void Zeichnen(Zeichner z, double x, double y, double breite, double hoehe)
        {
            if (z.SeitenIndex == 0) base.Zeichnen(z, x, y, breite, hoehe);
        }
        /// <summary>
        /// Joining the child's pieces into one makes ShowOnce content unbreakable here. In
        /// QuestPDF, the child of ShowOnce can still run over several pages before it is left out.
        /// </summary>
        internal override IEnumerable<Stueck> Stuecke(double breite) => new[] { base.Stuecke(breite).Aggregate(new Stueck { Zeichnen = (_, _, _, _) => { } }, Folge) };

        private static Stueck Folge(Stueck a, Stueck b) => new Stueck
        {
            Hoehe = a.Hoehe + b.Hoehe,
            Zeichnen = (z, x, y, w) => { a.Zeichnen(z, x, y, w); b.Zeichnen(z, x, y + a.Hoehe, w); },
        };
    }

    /// <summary>ShowEntire / PreventPageBreak: never split between pages.</summary>
    internal sealed class Ganz : Behaelter
    {
        internal override IEnumerable<Stueck> Stuecke(double breite) => Einzeln(this, breite);
    }

    internal sealed class Rand : Behaelter
    {
        internal double Links, Oben, Unten; // QuestPDF's PaddingRight is not called
        internal override double Hoehe(double breite, int seite) => Oben + Unten + base.Hoehe(Math.Max(0, breite - Links), seite);
        internal override double Breite(double max) => Links + base.Breite(Math.Max(0, max - Links));
        internal override void Zeichnen(Zeichner z, double x, double y, double breite, double hoehe) =>
            base.Zeichnen(z, x + Links, y + Oben, Math.Max(0, breite - Links), Math.Max(0, hoehe - Oben - Unten));
        internal override IEnumerable<Stueck> Stuecke(double breite)
        {
            if (Oben > 0) yield return Abstand(Oben);
            foreach (Stueck s in base.Stuecke(Math.Max(0, breite - Links)))
            {
                Action<Zeichner, double, double, double> innen = s.Zeichnen;
                yield return new Stueck { Hoehe = s.Hoehe, Kopf = s.Kopf, NurAbstand = s.NurAbstand, Zeichnen = (z, x, y, b) => innen(z, x + Links, y, Math.Max(0, b - Links)) };
            }
            if (Unten > 0) yield return Abstand(Unten);
        }
    }

    /// <summary>Height (fixed) or MinHeight.</summary>
    internal sealed class Groesse : Behaelter
    {
        internal double? Fest, Mindest;
        internal override double Hoehe(double breite, int seite) => Fest ?? Math.Max(Mindest ?? 0, base.Hoehe(breite, seite));
        internal override IEnumerable<Stueck> Stuecke(double breite) => Einzeln(this, breite);
    }

    internal sealed class Ausrichtung : Behaelter
    {
        internal bool? Rechts; // null = full width, false = left, true = right
        /// <summary>
        /// Horizontal placement here is only full width, left or right, and vertical placement only
        /// top or bottom. QuestPDF also centers content (AlignCenter) and places it in the middle
        /// (AlignMiddle).
        /// </summary>
        internal bool Unten;
        internal override double Hoehe(double breite, int seite) => base.Hoehe(Rechts == null ? breite : base.Breite(breite), seite);
        internal override void Zeichnen(Zeichner z, double x, double y, double breite, double hoehe)
        {
            double b = Rechts == null ? breite : Math.Min(breite, base.Breite(breite));
            double h = base.Hoehe(b, z.SeitenIndex);
            base.Zeichnen(z, Rechts == true ? x + breite - b : x, Unten ? y + Math.Max(0, hoehe - h) : y, b, Unten ? h : hoehe);
        }
        internal override IEnumerable<Stueck> Stuecke(double breite) => Einzeln(this, breite);
    }

    /// <summary>Border: a stroke around the element's box (a line when the box has no height); takes no space.</summary>
    internal sealed class Rahmen : Behaelter
    {
        internal double Staerke;
        internal Color Farbe = new Color(0xFF000000);
        internal override void Zeichnen(Zeichner z, double x, double y, double breite, double hoehe)
        {
            base.Zeichnen(z, x, y, breite, hoehe);
            if (Staerke <= 0) return;
            var stift = new XPen(Schrift.Farbe(Farbe), Staerke);
            if (hoehe <= 0.01) z.G.DrawLine(stift, x, y, x + breite, y);
            else z.G.DrawRectangle(stift, x, y, breite, hoehe);
        }
        internal override IEnumerable<Stueck> Stuecke(double breite) => Einzeln(this, breite);
    }

    internal sealed class Spalte : Element
    {
        internal readonly List<Behaelter> Eintraege = new List<Behaelter>();
        internal double Zwischenraum;
        internal override void StilAnwenden(TextStyle geerbt) => Eintraege.ForEach(e => e.StilAnwenden(geerbt));
        internal override double Hoehe(double breite, int seite) =>
            Eintraege.Sum(e => e.Hoehe(breite, seite)) + Zwischenraum * Math.Max(0, Eintraege.Count - 1);
        internal override void Zeichnen(Zeichner z, double x, double y, double breite, double hoehe)
        {
            foreach (Behaelter e in Eintraege)
            {
                double h = e.Hoehe(breite, z.SeitenIndex);
                e.Zeichnen(z, x, y, breite, h);
                y += h + Zwischenraum;
            }
        }
        internal override IEnumerable<Stueck> Stuecke(double breite)
        {
            for (int i = 0; i < Eintraege.Count; i++)
            {
                if (i > 0 && Zwischenraum > 0) yield return Abstand(Zwischenraum);
                foreach (Stueck s in Eintraege[i].Stuecke(breite)) yield return s;
            }
        }
    }

    internal sealed class Zeile : Element
    {
        internal readonly List<(double Breite, Behaelter Inhalt)> Eintraege = new List<(double, Behaelter)>();
        internal double Zwischenraum;
        internal override void StilAnwenden(TextStyle geerbt) => Eintraege.ForEach(e => e.Inhalt.StilAnwenden(geerbt));
        internal override double Hoehe(double breite, int seite) => Eintraege.Select(e => e.Inhalt.Hoehe(e.Breite, seite)).DefaultIfEmpty(0).Max();
        internal override void Zeichnen(Zeichner z, double x, double y, double breite, double hoehe)
        {
            foreach (var e in Eintraege)
            {
                e.Inhalt.Zeichnen(z, x, y, e.Breite, hoehe);
                x += e.Breite + Zwischenraum;
            }
        }
    }

    internal sealed class Tabelle : Element
    {
        internal readonly List<(double Wert, bool Relativ)> SpaltenDef = new List<(double, bool)>();
        internal readonly List<TabellenZelle> KopfZellen = new List<TabellenZelle>();
        internal readonly List<TabellenZelle> Zellen = new List<TabellenZelle>();

        internal override void StilAnwenden(TextStyle geerbt)
        {
            KopfZellen.ForEach(c => c.StilAnwenden(geerbt));
            Zellen.ForEach(c => c.StilAnwenden(geerbt));
        }

        private double[] Breiten(double breite)
        {
            double fest = SpaltenDef.Where(s => !s.Relativ).Sum(s => s.Wert);
            double anteile = SpaltenDef.Where(s => s.Relativ).Sum(s => s.Wert);
            double rest = Math.Max(0, breite - fest);
            return SpaltenDef.Select(s => s.Relativ ? (anteile > 0 ? rest * s.Wert / anteile : 0) : s.Wert).ToArray();
        }

        /// <summary>Cells fill the rows left to right; a cell that does not fit in the rest of a row starts the next one.</summary>
        private List<List<(TabellenZelle Zelle, double X, double Breite)>> Reihen(List<TabellenZelle> zellen, double[] breiten)
        {
            var reihen = new List<List<(TabellenZelle, double, double)>>();
            int n = Math.Max(1, breiten.Length), spalte = n;
            foreach (TabellenZelle c in zellen)
            {
                int spann = (int)Math.Min(Math.Max(1, c.Spalten), n);
                if (spalte + spann > n) { reihen.Add(new List<(TabellenZelle, double, double)>()); spalte = 0; }
                double x = breiten.Take(spalte).Sum(), b = breiten.Skip(spalte).Take(spann).Sum();
                reihen[^1].Add((c, x, b));
                spalte += spann;
            }
            return reihen;
        }

        private static Stueck ReiheStueck(List<(TabellenZelle Zelle, double X, double Breite)> reihe, Stueck kopf)
        {
            double h = reihe.Select(c => c.Zelle.Hoehe(c.Breite, 0)).DefaultIfEmpty(0).Max();
            return new Stueck
            {
                Hoehe = h, Kopf = kopf,
                Zeichnen = (z, x, y, _) => { foreach (var c in reihe) c.Zelle.Zeichnen(z, x + c.X, y, c.Breite, h); },
            };
        }

        private static Stueck Zusammen(List<Stueck> teile) => teile.Count == 0 ? null : new Stueck
        {
            Hoehe = teile.Sum(t => t.Hoehe),
            Zeichnen = (z, x, y, b) => { foreach (Stueck t in teile) { t.Zeichnen(z, x, y, b); y += t.Hoehe; } },
        };

        internal override IEnumerable<Stueck> Stuecke(double breite)
        {
            double[] b = Breiten(breite);
            Stueck kopf = Zusammen(Reihen(KopfZellen, b).Select(r => ReiheStueck(r, null)).ToList());
            if (kopf != null) yield return kopf;
            foreach (var r in Reihen(Zellen, b)) yield return ReiheStueck(r, kopf);
        }

        internal override double Hoehe(double breite, int seite) => Stuecke(breite).Sum(s => s.Hoehe);

        internal override void Zeichnen(Zeichner z, double x, double y, double breite, double hoehe)
        {
            foreach (Stueck s in Stuecke(breite)) { s.Zeichnen(z, x, y, breite); y += s.Hoehe; }
        }
    }

    internal sealed class TextSpanne
    {
        internal string Text;
        internal TextStyle Eigen = TextStyle.Default;
        internal TextStyle Wirksam;
    }

    /// <summary>A text block: spans in reading order, wrapped at spaces, line breaks kept; left or right aligned.</summary>
    internal sealed class TextBlock : Element
    {
        internal readonly List<TextSpanne> Spannen = new List<TextSpanne>();
        internal TextStyle BlockStil = TextStyle.Default;
        /// <summary>
        /// Lines here are only left or right aligned, while QuestPDF text can also be centered or
        /// justified.
        /// </summary>
        internal bool Rechtsbuendig;

        internal override void StilAnwenden(TextStyle geerbt)
        {
            TextStyle basis = BlockStil.Ueber(geerbt);
            foreach (TextSpanne s in Spannen) s.Wirksam = s.Eigen.Ueber(basis);
        }

        private List<Schrift.Zeile> Zeilen(double breite) =>
            Schrift.Umbrechen(Spannen.Select(s => (s.Text ?? string.Empty, s.Wirksam ?? s.Eigen)), breite);

        internal override double Hoehe(double breite, int seite) => Zeilen(breite).Sum(z => z.Hoehe);
        internal override double Breite(double max) => Zeilen(max).Select(z => z.Breite).DefaultIfEmpty(0).Max();

        internal override void Zeichnen(Zeichner z, double x, double y, double breite, double hoehe)
        {
            foreach (Schrift.Zeile zeile in Zeilen(breite))
            {
                double links = Rechtsbuendig ? x + breite - zeile.Breite : x;
                Schrift.ZeichneZeile(z.G, zeile, links, y);
                y += zeile.Hoehe;
            }
        }
    }
}
