/*
 * Derives the status of a company-month row from counters, invoice status, document type and
 * company flags, then maps that status to a display text. Ableiten returns the enum value and Text
 * turns it into the label for output.
 */
namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Ermittelt den fachlichen Status einer Firma-Monat-Zeile.
    ///
    /// Die Rangfolge: Rechnungsstatus vor Firmenfehlern und Sperren,
    /// danach offene bzw. bereits abgerechnete Zähler.
    ///
    /// Reine Entscheidung: keine Datenbank, keine Oberfläche, gut prüfbar.
    /// </summary>
    public static class MonatFirmaStatusRegel
    {
        /// <summary>
        /// The checks run top to bottom and the first match wins. For example, rechnungStatus 2
        /// with offeneZaehler 3 gives RechnungMitOffenenZaehlern even when firmaFehler is true.
        /// </summary>
        public static AbrechnungMonatStatus Ableiten(
            int offeneZaehler, int bereitsAbgerechnet,
            int? rechnungStatus, int? belegart,
            bool firmaFehler, bool firmaBlockiert)
        {
            // Cancellation outranks everything, including any open counters.
            if (rechnungStatus == 3 || belegart == BelegartRegel.Storno) return AbrechnungMonatStatus.Storniert;
            if (rechnungStatus == 2 && offeneZaehler > 0) return AbrechnungMonatStatus.RechnungMitOffenenZaehlern;
            if (rechnungStatus == 2) return AbrechnungMonatStatus.RechnungErstellt;
            // Null or any status other than 0 to 3 falls through to the company flags and
            // counters.
            if (rechnungStatus == 0 || rechnungStatus == 1) return AbrechnungMonatStatus.Entwurf;
            if (firmaFehler) return AbrechnungMonatStatus.Fehler;
            if (firmaBlockiert) return AbrechnungMonatStatus.PruefungErforderlich;
            if (offeneZaehler > 0) return AbrechnungMonatStatus.NichtAbgerechnet;
            // This is reached only when offeneZaehler is zero or below, so a negative counter
            // leads to KeineAktivitaet.
            if (offeneZaehler == 0 && bereitsAbgerechnet > 0) return AbrechnungMonatStatus.BereitsAbgerechnetAltsystem;

            return AbrechnungMonatStatus.KeineAktivitaet;
        }

        public static string Text(AbrechnungMonatStatus status)
        {
            switch (status)
            {
                case AbrechnungMonatStatus.KeineAktivitaet: return "Keine Aktivität";
                case AbrechnungMonatStatus.NichtAbgerechnet: return "Nicht abgerechnet";
                case AbrechnungMonatStatus.BereitsAbgerechnetAltsystem: return "Bereits abgerechnet (Altsystem)";
                case AbrechnungMonatStatus.Entwurf: return "Entwurf";
                case AbrechnungMonatStatus.RechnungErstellt: return "Rechnung erstellt";
                case AbrechnungMonatStatus.RechnungMitOffenenZaehlern: return "Rechnung erstellt · Nachlauf offen";
                case AbrechnungMonatStatus.Storniert: return "Storniert";
                case AbrechnungMonatStatus.PruefungErforderlich: return "Prüfung erforderlich";
                case AbrechnungMonatStatus.Fehler: return "Fehler";
                // Enum values without a label return their name instead of throwing.
                default: return status.ToString();
            }
        }
    }
}
