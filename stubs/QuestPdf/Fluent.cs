// Stand-in for QuestPDF, not the real library: the fluent API (document, page, containers, column, row, table, text).
using System;
using System.Collections.Generic;
using System.IO;
using QuestPDF.Drawing;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace QuestPDF.Fluent
{
    public class Document : IDocument
    {
        private readonly Action<IDocumentContainer> _inhalt;
        private Document(Action<IDocumentContainer> inhalt) { _inhalt = inhalt; }
        public static Document Create(Action<IDocumentContainer> handler) => new Document(handler ?? throw new ArgumentNullException(nameof(handler)));
        public void Compose(IDocumentContainer container) => _inhalt(container);
        /// <summary>
        /// Metadata and settings are always the empty defaults here, so the title, the author and
        /// PDF/A stay unset; QuestPDF's Document lets WithMetadata and WithSettings supply them.
        /// </summary>
        public DocumentMetadata GetMetadata() => new DocumentMetadata();
        public DocumentSettings GetSettings() => new DocumentSettings();
    }

    public static class GenerateExtensions
    {
        /// <summary>Composes the document and writes it as PDF to <paramref name="filePath"/>.</summary>
        public static void GeneratePdf(this IDocument document, string filePath)
        {
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write)) Seiten.Erzeugen(document, fs);
        }
    }

    public static class PageExtensions
    {
        public static void Page(this IDocumentContainer document, Action<PageDescriptor> handler)
        {
            var seite = new PageDescriptor();
            handler(seite);
            ((DokumentContainer)document).Seiten.Add(seite);
        }
    }

    public class PageDescriptor
    {
        internal PageSize Format = PageSizes.A4;
        internal Color Farbe = new Color(0xFFFFFFFF);
        internal float Oben, Links, Rechts, Unten;
        internal readonly Behaelter Kopf = new Behaelter(), Inhalt = new Behaelter();

        internal PageDescriptor() { }

        public void Size(PageSize pageSize) => Format = pageSize;
        public void PageColor(Color color) => Farbe = color;
        public void MarginTop(float value, Unit unit = Unit.Point) => Oben = Einheiten.InPunkt(value, unit);
        public void MarginLeft(float value, Unit unit = Unit.Point) => Links = Einheiten.InPunkt(value, unit);
        public void MarginRight(float value, Unit unit = Unit.Point) => Rechts = Einheiten.InPunkt(value, unit);
        public void MarginBottom(float value, Unit unit = Unit.Point) => Unten = Einheiten.InPunkt(value, unit);
        /// <summary>Drawn at the top of every page (a ShowOnce header only on the first).</summary>
        public IContainer Header() => Kopf;
        /// <summary>Flows below the header, over as many pages as it needs.</summary>
        public IContainer Content() => Inhalt;
    }

    public static class ElementExtensions
    {
        /// <summary>
        /// A second child set on the same container silently replaces the first here, whereas
        /// QuestPDF throws when a single-child container is given more than one child.
        /// </summary>
        private static T Setze<T>(IContainer c, T e) where T : Element
        {
            ((Behaelter)c).Kind = e;
            return e;
        }

        /// <summary>Continues on the element the previous call returned when it is of the same kind (as QuestPDF does for padding, border, alignment).</summary>
        private static T Weiter<T>(IContainer c) where T : Behaelter, new() => c as T ?? Setze(c, new T());

        public static void Column(this IContainer element, Action<ColumnDescriptor> handler)
        {
            var d = new ColumnDescriptor();
            handler(d);
            Setze(element, d.Spalte);
        }

        public static void Row(this IContainer element, Action<RowDescriptor> handler)
        {
            var d = new RowDescriptor();
            handler(d);
            Setze(element, d.Zeile);
        }

        public static void Table(this IContainer element, Action<TableDescriptor> handler)
        {
            var d = new TableDescriptor();
            handler(d);
            Setze(element, d.Tabelle);
        }

        public static TextBlockDescriptor Text(this IContainer element, string text)
        {
            var block = Setze(element, new TextBlock());
            var spanne = new TextSpanne { Text = text };
            block.Spannen.Add(spanne);
            return new TextBlockDescriptor(block, spanne);
        }

        public static void Text(this IContainer element, Action<TextDescriptor> content) => content(new TextDescriptor(Setze(element, new TextBlock())));

        public static IContainer ShowOnce(this IContainer element) => Setze(element, new Einmal());
        public static IContainer ShowEntire(this IContainer element) => Setze(element, new Ganz());
        public static IContainer PreventPageBreak(this IContainer element) => Setze(element, new Ganz());
        public static IContainer DefaultTextStyle(this IContainer element, TextStyle textStyle) => Setze(element, new Stil { Eigen = textStyle ?? TextStyle.Default });
        public static IContainer Element(this IContainer parent, Func<IContainer, IContainer> handler) => handler(parent);

        public static IContainer PaddingTop(this IContainer element, float value, Unit unit = Unit.Point) { var r = Weiter<Rand>(element); r.Oben += Einheiten.InPunkt(value, unit); return r; }
        public static IContainer PaddingBottom(this IContainer element, float value, Unit unit = Unit.Point) { var r = Weiter<Rand>(element); r.Unten += Einheiten.InPunkt(value, unit); return r; }
        public static IContainer PaddingLeft(this IContainer element, float value, Unit unit = Unit.Point) { var r = Weiter<Rand>(element); r.Links += Einheiten.InPunkt(value, unit); return r; }
        public static IContainer PaddingVertical(this IContainer element, float value, Unit unit = Unit.Point) => element.PaddingTop(value, unit).PaddingBottom(value, unit);

        public static IContainer Height(this IContainer element, float value, Unit unit = Unit.Point) { var g = Weiter<Groesse>(element); g.Fest = Einheiten.InPunkt(value, unit); return g; }
        public static IContainer MinHeight(this IContainer element, float value, Unit unit = Unit.Point) { var g = Weiter<Groesse>(element); g.Mindest = Einheiten.InPunkt(value, unit); return g; }

        public static IContainer AlignBottom(this IContainer element) { var a = Weiter<Ausrichtung>(element); a.Unten = true; return a; }
        public static IContainer AlignLeft(this IContainer element) { var a = Weiter<Ausrichtung>(element); a.Rechts = false; return a; }
        public static IContainer AlignRight(this IContainer element) { var a = Weiter<Ausrichtung>(element); a.Rechts = true; return a; }

        public static IContainer Border(this IContainer element, float value) { var r = Weiter<Rahmen>(element); r.Staerke = value; return r; }
        public static IContainer BorderColor(this IContainer element, Color color) { var r = Weiter<Rahmen>(element); r.Farbe = color; return r; }
    }

    public class ColumnDescriptor
    {
        internal readonly Spalte Spalte = new Spalte();
        public void Spacing(float value, Unit unit = Unit.Point) => Spalte.Zwischenraum = Einheiten.InPunkt(value, unit);
        public IContainer Item()
        {
            var b = new Behaelter();
            Spalte.Eintraege.Add(b);
            return b;
        }
    }

    public class RowDescriptor
    {
        internal readonly Zeile Zeile = new Zeile();
        public void Spacing(float value, Unit unit = Unit.Point) => Zeile.Zwischenraum = Einheiten.InPunkt(value, unit);
        public IContainer ConstantItem(float size, Unit unit = Unit.Point)
        {
            var b = new Behaelter();
            Zeile.Eintraege.Add((Einheiten.InPunkt(size, unit), b));
            return b;
        }
    }

    public class TableDescriptor
    {
        internal readonly Tabelle Tabelle = new Tabelle();
        public void ColumnsDefinition(Action<TableColumnsDefinitionDescriptor> handler) => handler(new TableColumnsDefinitionDescriptor(Tabelle));
        public void Header(Action<TableCellDescriptor> handler) => handler(new TableCellDescriptor(Tabelle.KopfZellen));
        public ITableCellContainer Cell()
        {
            var c = new TabellenZelle();
            Tabelle.Zellen.Add(c);
            return c;
        }
    }

    public class TableColumnsDefinitionDescriptor
    {
        private readonly Tabelle _t;
        internal TableColumnsDefinitionDescriptor(Tabelle t) { _t = t; }
        public void ConstantColumn(float width, Unit unit = Unit.Point) => _t.SpaltenDef.Add((Einheiten.InPunkt(width, unit), false));
        public void RelativeColumn(float width = 1) => _t.SpaltenDef.Add((width, true));
    }

    public class TableCellDescriptor
    {
        private readonly List<TabellenZelle> _zellen;
        internal TableCellDescriptor(List<TabellenZelle> zellen) { _zellen = zellen; }
        public ITableCellContainer Cell()
        {
            var c = new TabellenZelle();
            _zellen.Add(c);
            return c;
        }
    }

    public static class TableCellExtensions
    {
        public static ITableCellContainer ColumnSpan(this ITableCellContainer tableCellContainer, uint value)
        {
            ((TabellenZelle)tableCellContainer).Spalten = value;
            return tableCellContainer;
        }
    }

    public class TextSpanDescriptor
    {
        internal readonly TextSpanne Spanne;
        internal TextSpanDescriptor(TextSpanne spanne) { Spanne = spanne; }
    }

    public class TextBlockDescriptor : TextSpanDescriptor
    {
        private readonly TextBlock _block;
        internal TextBlockDescriptor(TextBlock block, TextSpanne spanne) : base(spanne) { _block = block; }
        public TextBlockDescriptor AlignRight() { _block.Rechtsbuendig = true; return this; }
        public TextBlockDescriptor AlignLeft() { _block.Rechtsbuendig = false; return this; }
    }

    public class TextDescriptor
    {
        private readonly TextBlock _block;
        internal TextDescriptor(TextBlock block) { _block = block; }
        public TextSpanDescriptor Span(string text)
        {
            var s = new TextSpanne { Text = text };
            _block.Spannen.Add(s);
            return new TextSpanDescriptor(s);
        }
    }

    public static class TextSpanDescriptorExtensions
    {
        private static T Mit<T>(T d, Func<TextStyle, TextStyle> f) where T : TextSpanDescriptor { d.Spanne.Eigen = f(d.Spanne.Eigen); return d; }
        public static T FontSize<T>(this T descriptor, float value) where T : TextSpanDescriptor => Mit(descriptor, s => s.Mit(groesse: value));
        public static T FontColor<T>(this T descriptor, Color color) where T : TextSpanDescriptor => Mit(descriptor, s => s.Mit(farbe: color));
        public static T Bold<T>(this T descriptor) where T : TextSpanDescriptor => Mit(descriptor, s => s.Mit(fett: true));
        public static T SemiBold<T>(this T descriptor) where T : TextSpanDescriptor => Mit(descriptor, s => s.Mit(fett: true));
        public static T Underline<T>(this T descriptor, bool value = true) where T : TextSpanDescriptor => Mit(descriptor, s => s.Mit(unterstrichen: value));
        public static T Style<T>(this T descriptor, TextStyle style) where T : TextSpanDescriptor => Mit(descriptor, s => (style ?? TextStyle.Default).Ueber(s));
    }

    public static class TextStyleExtensions
    {
        public static TextStyle FontSize(this TextStyle style, float value) => style.Mit(groesse: value);
        public static TextStyle Bold(this TextStyle style) => style.Mit(fett: true);
        public static TextStyle SemiBold(this TextStyle style) => style.Mit(fett: true);
    }
}
