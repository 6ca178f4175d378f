namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Eine gemeldete Besonderheit eines Abrechnungslaufs je Mandant: blockierend (der Mandant wird nicht berechnet)
    /// oder nur zur Kenntnis.
    /// </summary>
    public sealed class AbrechnungsAusnahme
    {
        public AusnahmeGrund Grund { get; }
        public string KundenNummer { get; }
        public string Kurzbezeichnung { get; }
        public decimal Menge { get; }
        public bool Blockierend { get; }
        public string Text { get; }
        public long? ZaehlerThemenId { get; }
        public Zielposition? Zielposition { get; }

        public AbrechnungsAusnahme(AusnahmeGrund grund, string kundenNummer, string kurzbezeichnung, decimal menge,
            bool blockierend, string text, long? zaehlerThemenId = null, Zielposition? zielposition = null)
        {
            Grund = grund;
            KundenNummer = kundenNummer ?? string.Empty;
            Kurzbezeichnung = kurzbezeichnung ?? string.Empty;
            Menge = menge;
            Blockierend = blockierend;
            Text = text ?? string.Empty;
            ZaehlerThemenId = zaehlerThemenId;
            Zielposition = zielposition;
        }
    }

    /// <summary>
    /// Gruende einer <see cref="AbrechnungsAusnahme"/>. Die erste Gruppe nutzt die <see cref="AbrechnungsEngine"/>,
    /// die zweite die <see cref="FlexiblePreisEngine"/> fuer dieselben Faelle.
    /// </summary>
    public enum AusnahmeGrund
    {
        ZaehlerthemaUnkonfiguriert,
        NichtRelevantGemeldet,
        ZaehlerthemaUnvollstaendigKonfiguriert,
        MengeFehlteimMapping,
        MandantBlockiertUnberechnet,
        PreisregelFehlt,
        UeberhangOhneRegel,

        ThemaNichtKonfiguriert,
        NichtAbrechnungsrelevant,
        PositionNichtKonfiguriert,
        ZaehlwertUnberuecksichtigt,
        MandantGesperrt,
        RegelFehlt,
        UeberhangNichtModelliert,
    }
}
