/*
 * Turns per-customer counter records into priced invoice lines, using one price list for bookings,
 * imports and documents and a second one for payroll bookings. Abrechnung groups the counters by
 * customer number, sums the relevant counts by topic id, and asks the private extension methods
 * for up to four lines per customer. Each non-null line gets the customer label, a
 * "customer.subline" number and is appended to the result. Tiered prices come from
 * GetPassendeZeile plus GetUeberhangPreis, and flat prices come from PreisProImport and
 * PreisProBeleg.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.LogikCS.Rechnungen
{
    public static class AbrechnungNachPreisliste
    {
        public static List<Rechnungsposition> Abrechnung(Preisliste buchungenPreisliste, Preisliste lohnPreisliste, List<ZaehlerDatenReturn> zaehler)
        {
            var ret = new List<Rechnungsposition>();
            // Customers are sorted numerically by their number, so "9" comes before "10". Keys
            // that don't parse get double.MaxValue and sort last, keeping their grouping order
            // because OrderBy is stable.
            var zaehlerFirmen = zaehler.GroupBy(x => x.KundenNummer).OrderBy(x => { double d; return double.TryParse(x.Key, out d) ? d : double.MaxValue; }); // Firmen sortieren
            // Main number for the current customer; it advances at the end of each loop pass, even
            // when that customer produced no line.
            int position = 1;

            foreach (var firmaKuerzel in zaehlerFirmen)
            {
                // The label comes from the group's first record, and a null label becomes empty
                // text.
                var firmaName = firmaKuerzel.First().Kurzbezeichnung ?? "";
                int unterposition = 1;
                // Topic 3 records are payroll bookings, which are priced separately against the
                // payroll list further down.
                var firmaZaehler = firmaKuerzel.Where(x => x.ZaehlerThemenId != 3); // keine Lohn-Buchungssätze
                // Topic 9 is also left out of the booking count, because its imports are billed
                // only as imports.
                int anzahlBuchungssaetzeOhneLohn = firmaZaehler.Where(x => x.ZaehlerThemenId != 9).Sum(x => x.AnzahlImporte);
                // Documents are counted over every topic except 3, including topic 9.
                int anzahlBelege = firmaZaehler.Sum(x => x.AnzahlBelege);
                // Example: topic 4 with 2 imports and topic 9 with 1 import give 3 imports, while
                // the booking count above gets only the 2 from topic 4.
                int anzahlImports = firmaZaehler.Where(x => x.ZaehlerThemenId == 4 || x.ZaehlerThemenId == 5 || x.ZaehlerThemenId == 9).Sum(x => x.AnzahlImporte);
                var firmaZaehlerLohn = firmaKuerzel.Where(x => x.ZaehlerThemenId == 3); // Lohn-Buchungssätze
                int anzahlImportsLohn = firmaZaehlerLohn.Sum(x => x.AnzahlImporte);

                // Local function that captures position and unterposition. The post-increment
                // makes the first line of a customer x.1, and the label is put on its own line
                // before the line text.
                void Ergaenze(Rechnungsposition pos)
                {
                    pos.Name = "Mandant: " + firmaName + " (" + firmaKuerzel.Key + ")" + Environment.NewLine + pos.Name;
                    pos.Position = $"{position}.{unterposition++}";
                    ret.Add(pos);
                }

                // The call order fixes the sub-numbering: bookings, imports, documents, payroll. A
                // null result uses no sub-number.
                var rpOhneLohn = buchungenPreisliste.GetBuchungssaetzePosition(anzahlBuchungssaetzeOhneLohn);
                if (rpOhneLohn != null) { Ergaenze(rpOhneLohn); }
                var rpImports = buchungenPreisliste.GetImporteRechnungsposition(anzahlImports);
                if (rpImports != null) { Ergaenze(rpImports); }
                var rpBelege = buchungenPreisliste.GetBelegeRechnungsposition(anzahlBelege);
                if (rpBelege != null) { Ergaenze(rpBelege); }
                var rpLohn = lohnPreisliste.GetLohnRechnungsposition(anzahlImportsLohn);
                if (rpLohn != null) { Ergaenze(rpLohn); }
                position++;
            }
            return ret;
        }


        /// <summary>
        /// Picks the cheapest tier that covers the count. Example with tiers 100, 500 and 1000: 250
        /// gives the 500 row, and 1200 gives the 1000 row. Returns null when there are no rows.
        /// </summary>
        private static PreislistenZeile GetPassendeZeile(this Preisliste liste, int buchungssaetze)
        {
            if (liste.PreislistenZeilen == null || !liste.PreislistenZeilen.Any()) return null;
            var groessteZeileAnzahl = liste.PreislistenZeilen.Max(x => x.Anzahl);
            if (buchungssaetze > groessteZeileAnzahl)
                return liste.PreislistenZeilen.First(x => x.Anzahl == groessteZeileAnzahl);
            int passendeZeileAnzahl = liste.PreislistenZeilen.Where(x => x.Anzahl >= buchungssaetze).Min(x => x.Anzahl);
            return liste.PreislistenZeilen.First(x => x.Anzahl == passendeZeileAnzahl);
        }

        /// <summary>
        /// Surcharge for the part above the largest tier, charged per started step. A step size
        /// below 1 turns it off. With no rows the largest tier is 0, so the whole count is surplus.
        /// </summary>
        private static decimal GetUeberhangPreis(this Preisliste liste, int buchungssaetze)
        {
            if (liste.UeberhangSchrittgroesse < 1) return 0m;
            int groesste = 0;
            if (liste.PreislistenZeilen != null && liste.PreislistenZeilen.Any())
                groesste = liste.PreislistenZeilen.Max(x => x.Anzahl);
            if (buchungssaetze <= groesste) return 0m;

            int ueberhang = buchungssaetze - groesste;
            // Decimal division keeps the fraction so that Ceiling counts a partial step. Example:
            // largest tier 1000, step 100, count 1250: 250/100 = 2.5, which becomes 3 steps.
            int schritte = (int)Math.Ceiling(ueberhang / (decimal)liste.UeberhangSchrittgroesse);
            return liste.UeberhangPreis * schritte;
        }

        /// <summary>
        /// Tier price plus surcharge. Returns null for a zero count or when both parts are 0.
        /// </summary>
        private static Rechnungsposition GetLohnRechnungsposition(this Preisliste liste, int buchungssaetze)
        {
            if (buchungssaetze == 0) return null;
            var zeile = GetPassendeZeile(liste, buchungssaetze);
            decimal grundpreis = zeile?.Preis ?? 0m;
            decimal ueberhang = GetUeberhangPreis(liste, buchungssaetze);
            if (grundpreis == 0m && ueberhang == 0m) return null;
            return new Rechnungsposition
            {
                Name = $"{buchungssaetze} Lohn-Buchungssätze",
                Nettopreis = grundpreis + ueberhang
            };
        }

        /// <summary>
        /// Same pricing as the payroll line, differing only in the line text.
        /// </summary>
        private static Rechnungsposition GetBuchungssaetzePosition(this Preisliste liste, int buchungssaetze)
        {
            if (buchungssaetze == 0) return null;
            var zeile = GetPassendeZeile(liste, buchungssaetze);
            decimal grundpreis = zeile?.Preis ?? 0m;
            decimal ueberhang = GetUeberhangPreis(liste, buchungssaetze);
            if (grundpreis == 0m && ueberhang == 0m) return null;
            return new Rechnungsposition
            {
                Name = $"{buchungssaetze} Buchungssätze",
                Nettopreis = grundpreis + ueberhang
            };
        }

        /// <summary>
        /// Flat price per import. Returns null unless both the count and the price are positive.
        /// </summary>
        private static Rechnungsposition GetImporteRechnungsposition(this Preisliste liste, int importe)
        {
            if (importe <= 0 || liste.PreisProImport <= 0) return null;
            return new Rechnungsposition
            {
                Name = $"{importe} Importe ins Buchhaltungssystem",
                Nettopreis = importe * liste.PreisProImport
            };
        }

        /// <summary>
        /// Flat price per document, with the same null rule as imports.
        /// </summary>
        private static Rechnungsposition GetBelegeRechnungsposition(this Preisliste liste, int belege)
        {
            if (belege <= 0 || liste.PreisProBeleg <= 0) return null;
            return new Rechnungsposition
            {
                Name = $"{belege} angehangene Belege",
                Nettopreis = belege * liste.PreisProBeleg
            };
        }
    }
}
