namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>Die festen Rechnungspositionen je Mandant (in dieser Reihenfolge).</summary>
    public enum Zielposition
    {
        Keine,
        Staffel,
        Importe,
        Belege,
        Lohn,
    }

    /// <summary>Welcher Wert eines Zaehlerdatums verrechnet wird.</summary>
    public enum Mengenfeld
    {
        Keine,
        AnzahlImporte,
        AnzahlBelege,
    }

    public enum PreisRegelTyp
    {
        Staffel,
        Stueckpreis,
        Pauschale,
    }

    /// <summary>Einordnung eines Mandanten im Vergleich zweier Abrechnungslaeufe (erschlossen: gleich, abweichend, nur in einem Lauf).</summary>
    public enum MandantEinordnung
    {
        Unveraendert,
        Abweichend,
        NurAlt,
        NurNeu,
    }
}
