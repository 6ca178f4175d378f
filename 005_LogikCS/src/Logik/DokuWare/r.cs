namespace Ralvitix.LogikCS.DokuWare
{
    /// <summary>
    /// Name/Wert-Paar (z.B. Konfig-Parameter)
    /// </summary>
    internal record r<TName, TWert>(TName Name, TWert Wert);
}
