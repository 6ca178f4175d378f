namespace Ralvitix.LogikCS.DokuWare
{
    /// <summary>
    /// Name/Wert-Paar (z.B. Konfig-Parameter)
    /// </summary>
    internal record NameWertPaar<TName, TWert>(TName Name, TWert Wert);
}
