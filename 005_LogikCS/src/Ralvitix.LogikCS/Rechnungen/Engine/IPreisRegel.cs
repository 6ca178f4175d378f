namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Eine Preisregel rechnet fuer eine Menge ein Ergebnis (Staffel, Ueberhangblock, Stueckpreis, Pauschale).
    /// Liefert null, wenn fuer die Menge keine Position entsteht.
    /// </summary>
    public interface IPreisRegel
    {
        string Bezeichnung { get; }

        PreisRegelErgebnis Berechne(decimal menge);
    }
}
