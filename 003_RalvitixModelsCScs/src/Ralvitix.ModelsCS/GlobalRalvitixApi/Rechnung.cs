/*
 * Models an invoice with issuer, recipient, optional cancellation and credit-note references, and
 * a list of positions. Only the positions carry amounts. Each position rounds its net total and
 * its tax to two decimals, and the invoice adds up these rounded values, so an invoice total is
 * the sum of the roundings, not a rounding of the sum. The nested address objects, contact objects
 * and position list start non-null, and currency and country default to EUR and DE.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>Rechnung (auch als JSON im Rechnungsarchiv der Api gespeichert).</summary>
    public class Rechnung
    {
        public string Rechnungsnummer { get; set; } = string.Empty;
        public string Titel { get; set; } = string.Empty;
        public DateTime DatumAusstellung { get; set; }
        public DateTime? DatumFrist { get; set; }
        public string Waehrung { get; set; } = "EUR";
        public string SteuerBezeichnung { get; set; } = string.Empty;
        public string Zahlungshinweis { get; set; } = string.Empty;
        public string KaeuferReferenz { get; set; } = string.Empty;

        public RechnungAdresse AusstellerAdresse { get; set; } = new RechnungAdresse();
        public RechnungKontakt AusstellerKontakt { get; set; } = new RechnungKontakt();
        public string AusstellerUstId { get; set; } = string.Empty;
        public string AusstellerIBAN { get; set; } = string.Empty;
        public string AusstellerBIC { get; set; } = string.Empty;

        public RechnungAdresse EmpfaengerAdresse { get; set; } = new RechnungAdresse();
        public RechnungKontakt EmpfaengerKontakt { get; set; } = new RechnungKontakt();
        public string EmpfaengerUstId { get; set; } = string.Empty;
        public string EmpfaengerKundennummer { get; set; } = string.Empty;

        public string StornoVonRechnungsnummer { get; set; } = string.Empty;
        public DateTime? StornoVonDatum { get; set; }
        public string GutschriftVonRechnungsnummer { get; set; } = string.Empty;
        public DateTime? GutschriftVonDatum { get; set; }

        public List<Rechnungsposition> Rechnungspositionen { get; set; } = new List<Rechnungsposition>();

        /// <summary>
        /// A null or empty reference means no cancellation. Any non-empty number sets the flag, and
        /// the referenced invoice is not checked.
        /// </summary>
        public bool IstStorno => !string.IsNullOrEmpty(StornoVonRechnungsnummer);
        public bool IstGutschrift => !string.IsNullOrEmpty(GutschriftVonRechnungsnummer);
        /// <summary>
        /// Recomputed on every read by summing position values that are already rounded; an empty
        /// position list gives 0.
        /// </summary>
        public decimal Nettobetrag => Rechnungspositionen.Sum(p => p.GesamtNettobetrag);
        public decimal Steuerbetrag => Rechnungspositionen.Sum(p => p.Steuerbetrag);
        /// <summary>
        /// Example: positions with net 10.00 and 5.00 at factor 0.19 have tax 1.90 and 0.95, so
        /// Bruttobetrag is 15.00 + 2.85 = 17.85.
        /// </summary>
        public decimal Bruttobetrag => Nettobetrag + Steuerbetrag;

        /// <summary>Setzt den Steuersatz (Faktor, z.B. 0.19) auf allen Positionen.</summary>
        public void SetSteuersatz(decimal steuersatz)
        {
            // Overwrites the rate of every position present now. Positions added afterwards keep
            // their own Steuersatz, which defaults to 0.
            foreach (var p in Rechnungspositionen) p.Steuersatz = steuersatz;
        }
    }

    public class Rechnungsposition
    {
        public string Position { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to 1, so a position created with only a price counts once; decimal also allows
        /// fractional quantities.
        /// </summary>
        public decimal Anzahl { get; set; } = 1;
        /// <summary>Netto-Einzelpreis.</summary>
        public decimal Nettopreis { get; set; }
        /// <summary>Faktor, z.B. 0.19.</summary>
        public decimal Steuersatz { get; set; }

        /// <summary>
        /// Rounds half away from zero instead of .NET's default banker's rounding. For example 3 ×
        /// 0.335 = 1.005 gives 1.01, where ToEven would give 1.00.
        /// </summary>
        public decimal GesamtNettobetrag => Math.Round(Anzahl * Nettopreis, 2, MidpointRounding.AwayFromZero);
        /// <summary>
        /// Built on the already rounded net total, so net 1.01 × 0.19 = 0.1919 gives 0.19.
        /// </summary>
        public decimal Steuerbetrag => Math.Round(GesamtNettobetrag * Steuersatz, 2, MidpointRounding.AwayFromZero);
        public decimal Bruttobetrag => GesamtNettobetrag + Steuerbetrag;
    }

    public class RechnungAdresse
    {
        public string Name { get; set; } = string.Empty;
        public string Strasse { get; set; } = string.Empty;
        public string PLZ { get; set; } = string.Empty;
        public string Stadt { get; set; } = string.Empty;
        /// <summary>ISO-3166 Alpha-2.</summary>
        public string Land { get; set; } = "DE";
    }

    public class RechnungKontakt
    {
        public string Name { get; set; } = string.Empty;
        public string Organisationseinheit { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Telefonnummer { get; set; } = string.Empty;
    }

    public class RechnungArchivUebersicht
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Rechnungsnummer { get; set; } = string.Empty;
        public DateTime? AbrechnungsMonat { get; set; }
        public decimal Nettobetrag { get; set; }
        public decimal Bruttobetrag { get; set; }
        public DateTime ErstelltAm { get; set; }
    }
}
