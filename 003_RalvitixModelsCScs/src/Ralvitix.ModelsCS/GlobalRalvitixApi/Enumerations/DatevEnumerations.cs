namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations
{
    /// <summary>
    /// Herkunft einer DATEV-Datei
    /// </summary>
    public enum DateiUrsprung
    {
        Belegprogramm = 1
    }

    /// <summary>
    /// Sachkontenrahmen im DATEV-Header (Feld 27, "03"/"04")
    /// </summary>
    public enum DatevSachkontenrahmen
    {
        SKR03 = 3,
        SKR04 = 4
    }
}
