namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>Fachlicher Status einer Firma-Monat-Zeile (<see cref="MonatFirmaStatusRegel"/>).</summary>
    public enum AbrechnungMonatStatus
    {
        KeineAktivitaet,
        NichtAbgerechnet,
        BereitsAbgerechnetAltsystem,
        Entwurf,
        RechnungErstellt,
        RechnungMitOffenenZaehlern,
        Storniert,
        PruefungErforderlich,
        Fehler,
    }

    /// <summary>Wie eine Rechnungsmail versendet wird (<see cref="MailVersandSchutz"/>).</summary>
    public enum MailVersandArt
    {
        Blockiert,
        Umgeleitet,
        Echtversand,
    }
}
