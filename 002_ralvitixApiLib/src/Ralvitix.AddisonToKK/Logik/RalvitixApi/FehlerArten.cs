namespace Ralvitix.AddisonToKK.Logik.RalvitixApi
{
    public enum FehlerArten
    {
        INFO = 1,
        WARNUNG = 2,
        FEHLER = 3,
        BLOCKER = 4,
        MAPPINGKONTO = 5,
        MAPPINGPERSONAL = 6,
        DEBUG = 7,
        UPDATE = 8,
        BACKOFFICE = 9,

        // Namen, die die Aufrufer in 002 verwenden (gleiche Werte)
        Info = INFO,
        Warning = WARNUNG,
        Error = FEHLER,
    }
}
