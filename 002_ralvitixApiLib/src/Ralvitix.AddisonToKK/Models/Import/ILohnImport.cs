namespace Ralvitix.AddisonToKK.Models.Import
{
    /// <summary>
    /// Kennzeichnet eine Zeilen-Klasse für den Addison-Lohn-Import (Lohnbewegungen, z.B. Lohnzeile).
    /// </summary>
    public interface ILohnImport
    {
    }
}
