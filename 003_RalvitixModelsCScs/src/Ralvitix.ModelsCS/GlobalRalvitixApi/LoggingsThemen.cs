namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Thema eines Log-Eintrags (Logging/GetLoggingThemen); Felder wie Tabelle LoggingsThemen
    /// </summary>
    public class LoggingsThemen
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
    }
}
