namespace Ralvitix.ModelsCS.Docuware
{
    /// <summary>
    /// Ergebnis des Löschens eines Vertrags in DocuWare
    /// </summary>
    public enum VertragLoeschStatus
    {
        Geloescht,
        NichtGefunden,
        Verweigert,
        BetreffAbweichung
    }
}
