using QuestPDF.Fluent;
using QuestPDF.Helpers;

namespace Ralvitix.LogikCS.Tools.Pdf
{
    /// <summary>
    /// Stelle für hilfreiches und gleichmässiges Styling der QuestPdf
    /// </summary>
    public static class QuestPdfStyling
    {
        /// <summary>
        /// Gibt bestimmte zuvor definierte Standards als
        /// vorgefertigten Style zurück
        /// </summary>
        public static void StandardBriefSeite(this PageDescriptor page)
        {
            page.Size(PageSizes.A4);
            page.PageColor(QuestPDF.Infrastructure.Color.FromARGB(0, 0, 0, 0));
            page.MarginTop(45, QuestPDF.Infrastructure.Unit.Millimetre);
            page.MarginLeft(25, QuestPDF.Infrastructure.Unit.Millimetre);
            page.MarginRight(20, QuestPDF.Infrastructure.Unit.Millimetre);
            page.MarginBottom(30, QuestPDF.Infrastructure.Unit.Millimetre);
        }
    }
}
