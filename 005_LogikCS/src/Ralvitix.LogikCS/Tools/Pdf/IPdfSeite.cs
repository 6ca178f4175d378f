using QuestPDF.Infrastructure;

namespace Ralvitix.LogikCS.Tools.Pdf
{
    /// <summary>Eine Seite (oder Seitenfolge), die ihren Inhalt in den Inhaltsbereich einer Briefseite setzt.</summary>
    public interface IPdfSeite
    {
        void Compose(IContainer container);
    }
}
