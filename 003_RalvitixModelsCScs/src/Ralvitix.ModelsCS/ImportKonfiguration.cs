namespace Ralvitix.ModelsCS
{
    /// <summary>
    /// Konfiguration eines Imports (die älteren Ralvitix.LogikCS.Addison-Klassen lesen daraus die Addison-Anmeldung)
    /// </summary>
    public class ImportKonfiguration
    {
        public GlobalKonfiguration GlobalKonfiguration { get; set; } = new GlobalKonfiguration();
    }

    /// <summary>
    /// Globale Einstellungen eines Imports
    /// </summary>
    public class GlobalKonfiguration
    {
        public string AddisonUser { get; set; } = string.Empty;
        public string AddisonPasswort { get; set; } = string.Empty;
    }
}
