/*
 * Plain data classes each hold one row of sales or payment data from WooCommerce, Shopware or
 * Mollie, with property order standing for CSV column order. They have no behavior and share no
 * state. Until assigned, text fields hold empty strings, numbers zero, flags false and
 * non-nullable dates DateTime.MinValue.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>
    /// WooCommerce-Erlöse (API-Abruf → CSV, immer ';'); Eigenschaftsreihenfolge = Spaltenreihenfolge, die der Konverter liest
    /// </summary>
    public class WooCommerceErloese
    {
        /// <summary>
        /// Counting from 0, this class spans columns 0 to 27, from WooCommerceBestellnummer to
        /// IsThirdCountry; inserting or reordering a property shifts every later index.
        /// </summary>
        public string WooCommerceBestellnummer { get; set; } = string.Empty;
        public string KundenNummer { get; set; } = string.Empty;
        public string RechnungsId { get; set; } = string.Empty;
        public string Rechnungsnummer { get; set; } = string.Empty;
        public string Bestellnummer { get; set; } = string.Empty;
        public string TransaktionsId { get; set; } = string.Empty;
        /// <summary>
        /// These dates are non-nullable, so an order without, say, a payment date carries
        /// DateTime.MinValue, which a reader cannot tell apart from a real value.
        /// </summary>
        public DateTime Auftragsdatum { get; set; }
        public DateTime Rechnungsdatum { get; set; }
        public DateTime Zahlungsdatum { get; set; }
        public string Status { get; set; } = string.Empty;
        public string Bezahlungsstatus { get; set; } = string.Empty;
        public string Zahlungsart { get; set; } = string.Empty;
        public decimal GesamtpreisBrutto { get; set; }
        public decimal UstBetrag { get; set; }
        public decimal UmsatzSteuerSatz { get; set; }
        public string Waehrung { get; set; } = string.Empty;
        public string Lieferland { get; set; } = string.Empty;
        public string Lagerland { get; set; } = string.Empty;
        public string UstIdKunde { get; set; } = string.Empty;
        public string BelegUrl { get; set; } = string.Empty;
        public string BelegDateiname { get; set; } = string.Empty;
        /// <summary>
        /// The tax-classification flags are separate booleans defaulting to false, and no
        /// combination among them is enforced here.
        /// </summary>
        public bool IsB2B { get; set; }
        public bool IsReverseCharge { get; set; }
        public bool IsEuIntraCommunitySupply { get; set; }
        public bool IsEuCrossBorderSupply { get; set; }
        public bool IsEu { get; set; }
        public bool IsEuVat { get; set; }
        public bool IsThirdCountry { get; set; }
    }

    /// <summary>
    /// Shopware-Erlöse (ShopwareApi.BefuelleErloese → CSV); Eigenschaftsreihenfolge = Spalten, die der Konverter liest:
    /// [2] Datum, [4] Steuersatz, [6] Status, [7] Brutto, [9] Beleg 1, [13] Zahlart, [15] externe Bestellnummer, [18] Beleg, [25] Empfänger-, [26] Versandland, [27] USt-IdNr.
    /// </summary>
    public class ShopwareErloese
    {
        /// <summary>
        /// Counting from Id as 0, the summary's indices land on Bestelldatum (2), UmsatzSteuerSatz1
        /// (4), StatusName (6), GesamtpreisBrutto (7), Bestellnummer (9), Zahlungsmethode (13),
        /// OrderId (15), DokumentNummer (18), Lieferland (25), Lagerplatz (26) and UStIdNr (27).
        /// </summary>
        public string Id { get; set; } = string.Empty;
        public string OrderVersionId { get; set; } = string.Empty;
        public DateTime Bestelldatum { get; set; }
        public DateTime Auftragsdatum { get; set; }
        public decimal UmsatzSteuerSatz1 { get; set; }
        public decimal GesamtpreisNetto { get; set; }
        public string StatusName { get; set; } = string.Empty;
        public decimal GesamtpreisBrutto { get; set; }
        public decimal UstBetrag1 { get; set; }
        public string Bestellnummer { get; set; } = string.Empty;
        public string DeepLinkCode { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string RechnungsadresseName { get; set; } = string.Empty;
        public string Zahlungsmethode { get; set; } = string.Empty;
        public decimal VersandkostenBrutto { get; set; }
        public string OrderId { get; set; } = string.Empty;
        /// <summary>
        /// Unlike the other dates, Rechnungsdatum is nullable, so a row without an invoice date can
        /// hold null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? Rechnungsdatum { get; set; }
        public string DokumentTypId { get; set; } = string.Empty;
        public string DokumentNummer { get; set; } = string.Empty;
        public string DocumentDeepLinkCode { get; set; } = string.Empty;
        public string DokumentId { get; set; } = string.Empty;
        public string DokumentMediaDateiId { get; set; } = string.Empty;
        public string Beleglink { get; set; } = string.Empty;
        /// <summary>
        /// Leer1 and Leer2 fill positions 23 and 24 so Lieferland stays at 25; removing either
        /// shifts the country and VAT-ID columns.
        /// </summary>
        public string Leer1 { get; set; } = string.Empty;
        public string Leer2 { get; set; } = string.Empty;
        public string Lieferland { get; set; } = string.Empty;
        public string Lagerplatz { get; set; } = string.Empty;
        public string UStIdNr { get; set; } = string.Empty;
    }

    /// <summary>
    /// Mollie-Abrechnungen (MollieApi.BefuelleZahlungen → CSV); Eigenschaftsreihenfolge = Spalten des Konverters:
    /// [0] Datum, [1] Typ, [2] Methode, [3] Referenz, [4] Kunde, [6] Text, [7] Betrag, [9] Abrechnung (Sammlung der Auszahlung), [10] Abrechnungsdatum
    /// </summary>
    public class MollieZahlungen
    {
        /// <summary>
        /// Every field is a string, including date and amount, so values stay as text in whatever
        /// format they were given; nothing here parses them.
        /// </summary>
        public string Datum { get; set; } = string.Empty;
        public string TransaktionsTyp { get; set; } = string.Empty;
        public string Zahlungsmethode { get; set; } = string.Empty;
        public string TransaktionsReferenz { get; set; } = string.Empty;
        public string KundenName { get; set; } = string.Empty;
        /// <summary>
        /// SettlementWaehrung (5) and KundenKonto (8) sit between listed columns, keeping
        /// Beschreibung at 6 and SettlementReferenz at 9.
        /// </summary>
        public string SettlementWaehrung { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public string SettlementBetrag { get; set; } = string.Empty;
        public string KundenKonto { get; set; } = string.Empty;
        public string SettlementReferenz { get; set; } = string.Empty;
        public string SettlementDatum { get; set; } = string.Empty;
    }
}
