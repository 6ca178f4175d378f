namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Woher eine einzelne Rechnungsposition kommt — rein diagnostisch, beeinflusst die
    /// Abrechnung nicht.
    /// </summary>
    public sealed class PositionsHerkunft
    {
        public string KundenNummer { get; }
        public string Kurzbezeichnung { get; }
        public string Bezeichnung { get; }

        public PositionsHerkunft(string kundenNummer, string kurzbezeichnung, string bezeichnung)
        {
            // A missing customer number shows as "?" rather than empty, so it stays visible in
            // diagnostics.
            KundenNummer    = kundenNummer    ?? "?";
            Kurzbezeichnung = kurzbezeichnung ?? string.Empty;
            Bezeichnung     = bezeichnung     ?? string.Empty;
        }
    }
}
