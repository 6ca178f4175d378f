using Ralvitix.ModelsCS.GlobalRalvitixApi;
using System;
using System.Linq;

namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Bildet zu einer Rechnung die zugehörige Gutschrift.
    /// </summary>
    public static class GutschriftRechnung
    {
        /// <summary>
        /// Bildet die Gutschrift zur gegebenen Rechnung.
        /// Adressen, Kundennummer, Kaeuferreferenz und Waehrung gehen unveraendert
        /// von der Rechnung in die Gutschrift. <paramref name="gutschriftRechnungsnummer"/>
        /// und <paramref name="gutschriftDatum"/> setzt der Aufrufer.
        /// </summary>
        public static Rechnung ErstelleGutschrift(Rechnung original, string gutschriftRechnungsnummer, DateTime gutschriftDatum)
        {
            if (original == null) { throw new ArgumentNullException(nameof(original)); }

            // Rechnungspositionen must not be null, otherwise Select throws. Prices are negated
            // while quantity, tax rate and position number stay. Each line total flips its sign
            // and the numbering matches the invoice. The due date equals the credit note date.
            var gutschrift = new Rechnung()
            {
                AusstellerAdresse = original.AusstellerAdresse,
                AusstellerKontakt = original.AusstellerKontakt,
                AusstellerUstId = original.AusstellerUstId,
                AusstellerIBAN = original.AusstellerIBAN,
                AusstellerBIC = original.AusstellerBIC,
                EmpfaengerAdresse = original.EmpfaengerAdresse,
                EmpfaengerKontakt = original.EmpfaengerKontakt,
                EmpfaengerUstId = original.EmpfaengerUstId,
                EmpfaengerKundennummer = original.EmpfaengerKundennummer,
                KaeuferReferenz = original.KaeuferReferenz,
                Waehrung = original.Waehrung,
                SteuerBezeichnung = original.SteuerBezeichnung,
                // Rechnungsnummer/Datum sind fuer die Gutschrift neu — vom Aufrufer vorgegeben.
                Rechnungsnummer = gutschriftRechnungsnummer,
                Titel = "Gutschrift zu Rechnung " + original.Rechnungsnummer + ": " + original.Titel,
                DatumAusstellung = gutschriftDatum,
                DatumFrist = gutschriftDatum,
                // Bezug auf die urspruengliche Rechnung
                GutschriftVonRechnungsnummer = original.Rechnungsnummer,
                GutschriftVonDatum = original.DatumAusstellung,
                Zahlungshinweis = "Gutschrift zur Rechnung " + original.Rechnungsnummer + ". "
                                + "Der ausgewiesene Betrag wird Ihnen gutgeschrieben bzw. mit offenen Forderungen verrechnet. "
                                + "Die zugrunde liegende Rechnung bleibt bestehen.",
                // Die Positionen werden mit umgekehrtem Vorzeichen in die Gutschrift uebernommen.
                Rechnungspositionen = original.Rechnungspositionen.Select(p => new Rechnungsposition()
                {
                    Name = p.Name,
                    Beschreibung = p.Beschreibung,
                    Nettopreis = -p.Nettopreis,
                    Anzahl = p.Anzahl,
                    Steuersatz = p.Steuersatz,
                    Position = p.Position
                }).ToList()
            };

            return gutschrift;
        }
    }
}
