/*
 * Builds cancellation invoices from an existing Rechnung with no storage access. Both methods take
 * issuer, recipient, buyer reference, currency and tax label from the original. They set the
 * caller's new number and date, link back through StornoVonRechnungsnummer and StornoVonDatum, and
 * make the due date equal the issue date. The full cancellation mirrors every position of the
 * original with a negated net price. The partial one takes the positions the caller prepared,
 * without changing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Erstellung von Storno-Rechnungen zu einer bestehenden Rechnung.
    ///
    /// Reine funktionale Erstellung: keine Datenbankaufrufe, keine Verbuchung.
    /// Die Storno-Rechnung übernimmt Aussteller- und Empfängerdaten der Originalrechnung,
    /// verweist auf deren Nummer und Datum und ist sofort fällig.
    /// </summary>
    public static class StornoRechnung
    {
        /// <summary>
        /// Derives the positions from the original. For example, a position with Anzahl 3 and
        /// Nettopreis 10.00 becomes Anzahl 3 and Nettopreis -10.00, with the same name,
        /// description, tax rate and position number. If the original's Rechnungspositionen is
        /// null, the LINQ Select throws an ArgumentNullException.
        /// </summary>
        public static Rechnung ErstelleStorno(Rechnung original, string stornoRechnungsnummer, DateTime stornoDatum)
        {
            // Checked first because every following assignment reads from original. Without it, a
            // null would surface as a NullReferenceException in the middle of building the
            // invoice.
            if (original == null) { throw new ArgumentNullException("original"); }

            // The number and date parameters are used as given, with no format or range check
            // here. The title and payment note both embed the original's number so that a reader
            // can match the two documents.
            var storno = new Rechnung()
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

                Rechnungsnummer = stornoRechnungsnummer,
                Titel = "Storno zu Rechnung " + original.Rechnungsnummer + ": " + original.Titel,
                DatumAusstellung = stornoDatum,
                // Unbefristet: Frist gleich Ausstellungsdatum
                DatumFrist = stornoDatum,

                StornoVonRechnungsnummer = original.Rechnungsnummer,
                StornoVonDatum = original.DatumAusstellung,
                Zahlungshinweis = "Storno der Rechnung " + original.Rechnungsnummer + ". Diese Storno-Rechnung hebt die genannte Rechnung vollständig auf; ein bereits gezahlter Betrag wird erstattet bzw. verrechnet.",

                // Positionen werden gespiegelt übernommen: gleiche Anzahl, negierter Nettopreis.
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

            // New position objects are created by Select, so the original's positions are not
            // altered by the negation.
            return storno;
        }

        /// <summary>
        /// Teilstorno: Rückgabe nur eines TEILS der Positionen einer Rechnung.
        /// Die Positionen wählt und bereitet der Aufrufer vor; sie werden unverändert übernommen.
        /// </summary>
        public static Rechnung ErstelleTeilstorno(Rechnung original, List<Rechnungsposition> stornoPositionen, string stornoRechnungsnummer, DateTime stornoDatum)
        {
            // Both arguments are checked before any field is read, so a null produces an
            // ArgumentNullException naming the right parameter.
            if (original == null) { throw new ArgumentNullException("original"); }
            // An empty list passes this check and yields a partial cancellation without positions.
            if (stornoPositionen == null) { throw new ArgumentNullException("stornoPositionen"); }

            // Unlike ErstelleStorno, nothing here negates prices or renumbers positions. The signs
            // and amounts of the result come entirely from the caller's stornoPositionen.
            var storno = new Rechnung()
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

                Rechnungsnummer = stornoRechnungsnummer,
                Titel = "Teilstorno zu Rechnung " + original.Rechnungsnummer + ": " + original.Titel,
                DatumAusstellung = stornoDatum,
                DatumFrist = stornoDatum,

                StornoVonRechnungsnummer = original.Rechnungsnummer,
                StornoVonDatum = original.DatumAusstellung,
                Zahlungshinweis = "Teilstorno der Rechnung " + original.Rechnungsnummer + ". "
                    + "Diese Rechnung hebt die genannte Rechnung anteilig auf; der ausgewiesene Betrag wird erstattet bzw. verrechnet.",

                Rechnungspositionen = stornoPositionen
            };

            // The caller still has to assign this invoice's number and record it; no booking
            // happens here.
            return storno;
        }
    }
}
