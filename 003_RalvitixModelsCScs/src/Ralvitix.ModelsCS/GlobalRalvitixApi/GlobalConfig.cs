namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Konfig-Parameter der Api (Name/Wert)
    /// </summary>
    public class GlobalConfig
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Wert { get; set; } = string.Empty;
    }
}
