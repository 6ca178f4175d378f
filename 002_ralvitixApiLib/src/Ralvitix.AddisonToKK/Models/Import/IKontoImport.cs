namespace Ralvitix.AddisonToKK.Models.Import
{
    /// <summary>
    /// Kennzeichnet eine Zeilen-Klasse für den Addison-Konto-Import ([KONTO]).
    /// ConfigGenerator wählt anhand dieses Interfaces den Abschnitt der Steuerdatei.
    /// </summary>
    public interface IKontoImport
    {
    }
}
