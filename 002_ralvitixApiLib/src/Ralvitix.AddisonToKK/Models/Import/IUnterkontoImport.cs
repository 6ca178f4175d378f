namespace Ralvitix.AddisonToKK.Models.Import
{
    /// <summary>
    /// Kennzeichnet eine Zeilen-Klasse für den Addison-Unterkonto-Import ([UNTERKONTO]).
    /// ConfigGenerator wählt anhand dieses Interfaces den Abschnitt der Steuerdatei.
    /// </summary>
    public interface IUnterkontoImport
    {
    }
}
