namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Eine Preisposition als reiner Wert, ohne Datenbank und ohne Rechnungsposition.
    /// </summary>
    public sealed class Preisposition
    {
        public long Id { get; }

        /// <summary>
        /// Der Schluessel ("staffel", "importe", "belege", "lohn"). Abrechnungsseitig ist dieser Schluessel
        /// der Ziel-Markierung zuzuordnen (<see cref="Zielposition"/>).
        /// </summary>
        public string Schluessel { get; }

        /// <summary>
        /// Die Bezeichnung, so wie sie auf der Rechnung erscheinen soll.
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// The rule type decides which fields of PreispositionPreis are read.
        /// </summary>
        public PreisRegelTyp RegelTyp { get; }

        /// <summary>
        /// Reihenfolge auf der Rechnung.
        /// </summary>
        public int Reihenfolge { get; }

        /// <summary>
        /// Null strings become empty, so consumers never see null. Reihenfolge and Schluessel are
        /// stored without checks for duplicates or range.
        /// </summary>
        public Preisposition(long id, string schluessel, string name, PreisRegelTyp regelTyp, int reihenfolge)
        {
            Id = id;
            Schluessel = schluessel ?? string.Empty;
            Name = name ?? string.Empty;
            RegelTyp = regelTyp;
            Reihenfolge = reihenfolge;
        }
    }
}
