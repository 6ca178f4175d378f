// Stand-in for QuestPDF, not the real library: page sizes and the Material colour palette entries the callers use.
using QuestPDF.Infrastructure;

namespace QuestPDF.Helpers
{
    public class PageSize
    {
        public PageSize(float width, float height) { Width = width; Height = height; }
        public float Width { get; }
        public float Height { get; }
    }

    public static class PageSizes
    {
        public static PageSize A4 => new PageSize(595.28f, 841.89f);
    }

    public static class Colors
    {
        public static readonly Color Black = new Color(0xFF000000);
        public static readonly Color White = new Color(0xFFFFFFFF);

        public static class Grey
        {
            public static readonly Color Medium = new Color(0xFF9E9E9E);
            public static readonly Color Lighten1 = new Color(0xFFBDBDBD);
            public static readonly Color Darken3 = new Color(0xFF424242);
        }
    }
}
