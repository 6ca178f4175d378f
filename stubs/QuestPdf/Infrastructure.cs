// Stand-in for QuestPDF, not the real library: licence setting, document contracts, units, colours, text styles.
using System;

namespace QuestPDF
{
    public static class Settings
    {
        /// <summary>As in QuestPDF: generating a document without a licence type set throws.</summary>
        public static Infrastructure.LicenseType? License { get; set; }
    }
}

namespace QuestPDF.Infrastructure
{
    public enum LicenseType { Community, Professional, Enterprise }

    public interface IDocument
    {
        void Compose(IDocumentContainer container);
        DocumentMetadata GetMetadata();
        DocumentSettings GetSettings();
    }

    public interface IDocumentContainer { }

    /// <summary>A slot in the layout that takes one child element.</summary>
    public interface IContainer { }

    public interface ITableCellContainer : IContainer { }

    public class DocumentMetadata
    {
        public string Title { get; set; }
        public string Author { get; set; }
    }

    public class DocumentSettings
    {
        /// <summary>Writes PDF/A metadata (PDFsharp's SetPdfA: XMP + sRGB output intent).</summary>
        public bool PdfA { get; set; }
    }

    public enum Unit { Point, Centimetre, Millimetre, Inch }

    public readonly struct Color
    {
        public Color(uint argb) { Hex = argb; }

        /// <summary>0xAARRGGBB.</summary>
        public uint Hex { get; }
        public byte Alpha => (byte)(Hex >> 24);
        public byte Red => (byte)(Hex >> 16);
        public byte Green => (byte)(Hex >> 8);
        public byte Blue => (byte)Hex;

        public static Color FromARGB(byte alpha, byte red, byte green, byte blue) => new Color((uint)(alpha << 24 | red << 16 | green << 8 | blue));
        public static Color FromRGB(byte red, byte green, byte blue) => FromARGB(255, red, green, blue);
    }

    /// <summary>Immutable text style; unset values are inherited (DefaultTextStyle) or take the defaults 12 pt, normal, black.</summary>
    public class TextStyle
    {
        internal float? Groesse { get; private init; }
        internal bool? Fett { get; private init; }
        internal bool? Unterstrichen { get; private init; }
        internal Color? Farbe { get; private init; }

        public static TextStyle Default { get; } = new TextStyle();

        internal TextStyle Mit(float? groesse = null, bool? fett = null, bool? unterstrichen = null, Color? farbe = null) => new TextStyle
        {
            Groesse = groesse ?? Groesse, Fett = fett ?? Fett, Unterstrichen = unterstrichen ?? Unterstrichen, Farbe = farbe ?? Farbe,
        };

        /// <summary>This style's set values over <paramref name="basis"/>.</summary>
        internal TextStyle Ueber(TextStyle basis) => basis == null ? this : basis.Mit(Groesse, Fett, Unterstrichen, Farbe);
    }

    internal static class Einheiten
    {
        internal static float InPunkt(float wert, Unit einheit) => einheit switch
        {
            Unit.Millimetre => wert * 72f / 25.4f,
            Unit.Centimetre => wert * 72f / 2.54f,
            Unit.Inch => wert * 72f,
            _ => wert,
        };
    }
}
