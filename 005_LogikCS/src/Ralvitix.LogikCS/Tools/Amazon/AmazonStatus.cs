namespace Ralvitix.LogikCS.Tools.Amazon
{
    /// <summary>Stand einer Amazon-Lieferung (eine CSV-Datei eines Pakets).</summary>
    public enum AmazonLieferStatus
    {
        Geliefert,
        Leer,
        Fehler
    }

    /// <summary>Schwere eines Befunds der Vollständigkeitsprüfung.</summary>
    public enum AmazonBefundArt
    {
        Hinweis,
        Warnung,
        Fehler
    }
}
