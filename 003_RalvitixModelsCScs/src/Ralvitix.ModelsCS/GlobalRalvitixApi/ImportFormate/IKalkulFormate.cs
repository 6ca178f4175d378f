/*
 * Holds payment and invoice records from several import sources, one class per source format,
 * including a ZUGFeRD invoice line. The classes contain no logic: each has only a parameterless
 * constructor and auto-properties, so whatever reads the source data fills them through the
 * setters. Display order, header text, descriptions and validation rules are attached as
 * attributes, and they take effect only when other code reads them by reflection or runs
 * DataAnnotations validation. Defaults differ between the classes: some start every string as
 * empty and create nested objects eagerly, while others leave strings null until they are
 * assigned.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>
    /// Flat record for one payment row. Every string starts as string.Empty and every amount as 0,
    /// so a new instance has no null property unless a caller assigns null. Dates stay strings, so
    /// no date parsing or culture handling happens here.
    /// </summary>
    public class KlarnaZahlungen
    {
        // Reihenfolge = Spalten des Klarna-Exports, die der Konverter KlarnaZahlungen nach Index liest (0/1 Buchungsdatum, 2 Leistungsdatum, 3 Beleg, 4 Transaktion, 6/7 Betrag, 9 Typ, 16 Waehrung, 27 Kunde, 33 Gebuehr)
        public string Rechnungsdatum { get; set; } = string.Empty;
        /// <summary>
        /// The payment and order dates are also plain text, so comparing or sorting them needs a
        /// parse with an explicit format first.
        /// </summary>
        public string Zahldatum { get; set; } = string.Empty;
        public string Auftragsdatum { get; set; } = string.Empty;
        public string Bestellnummer { get; set; } = string.Empty;
        public string Transaktionscode { get; set; } = string.Empty;
        public string Erfasst { get; set; } = string.Empty;
        /// <summary>
        /// Captured and refunded amounts are separate fields; the refund is not netted against the
        /// captured amount anywhere in this class.
        /// </summary>
        public decimal BetragErfasst { get; set; } = 0.0m;
        public decimal BetragErstattet { get; set; } = 0.0m;
        public string Zahlart { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        /// <summary>
        /// Net and gross are stored independently; nothing ties Bruttobetrag to Nettobetrag plus
        /// UstBetrag1, so any consistency check belongs to the code that fills or reads them.
        /// </summary>
        public decimal Nettobetrag { get; set; } = 0.0m;
        public decimal Bruttobetrag { get; set; } = 0.0m;
        public decimal GesamtpreisNetto { get; set; } = 0.0m;
        public decimal GesamtpreisBrutto { get; set; } = 0.0m;
        /// <summary>
        /// The rate is an int, so it can only be a whole number; the matching tax amount in
        /// UstBetrag1 is a decimal and is not computed from this rate.
        /// </summary>
        public int UstSatz1 { get; set; } = 0;
        public decimal UstBetrag1 { get; set; } = 0.0m;
        public string Waehrung { get; set; } = string.Empty;
        /// <summary>
        /// Nullable but initialized to 0, so null appears only when a caller assigns it; readers
        /// should handle both null and 0.
        /// </summary>
        public int? Menge { get; set; } = 0;
        public string Mengeneinheit { get; set; } = string.Empty;
        /// <summary>
        /// Purchase country and country code are separate strings with no check that they agree.
        /// </summary>
        public string Kaufland { get; set; } = string.Empty;
        public string Laendercode { get; set; } = string.Empty;
        /// <summary>
        /// The delivery address is split into name, street, postcode, city, state and country,
        /// while the billing block below keeps street and house number together in one field.
        /// </summary>
        public string LieferadresseName { get; set; } = string.Empty;
        public string LieferadresseStrasse { get; set; } = string.Empty;
        public string LieferadressePlz { get; set; } = string.Empty;
        public string LieferadresseStadt { get; set; } = string.Empty;
        public string LieferadresseBundesland { get; set; } = string.Empty;
        public string LieferadresseLand { get; set; } = string.Empty;
        public string RechnungsadresseName { get; set; } = string.Empty;
        public string RechnungsadresseStrasseUndNummer { get; set; } = string.Empty;
        public string RechnungsadressePlz { get; set; } = string.Empty;
        public string RechnungsadresseStadt { get; set; } = string.Empty;
        public string RechnungsadresseBundesland { get; set; } = string.Empty;
        public string RechnungsadresseLand { get; set; } = string.Empty;
        /// <summary>
        /// The fee is a separate decimal; nothing here subtracts it from any amount.
        /// </summary>
        public decimal Gebuehr { get; set; } = 0.0m;
        /// <summary>
        /// Payout reference and date default to empty, so an unset payout shows up as an empty
        /// string, not as null.
        /// </summary>
        public string PayoutReferenz { get; set; } = string.Empty;
        public string PayoutDatum { get; set; } = string.Empty;

        /// <summary>
        /// The only constructor; it leaves every property at its initializer value.
        /// </summary>
        public KlarnaZahlungen()
        {
        }
    }

    /// <summary>
    /// One row of a settlement export, with every column kept as raw string text, including
    /// amounts, percentages and timestamps, so number and date parsing is left to the consumer. The
    /// properties have no initializer and stay null until set. Each property carries a German
    /// Description, a Display with a position, and a CsvHeader holding the exact export column
    /// header text.
    /// </summary>
    public class KauflandZahlungen
    {
        public KauflandZahlungen()
        {
        }

        /// <summary>
        /// Display Order values run from 1 here to 53 on the last property, in the same sequence as
        /// the declarations, so sorting by Order reproduces the declaration order.
        /// </summary>
        [System.ComponentModel.Description("Datum der Buchung")]
        [System.ComponentModel.DataAnnotations.Display(Name = "BuchungsDatum", Order = (1))]
        [CsvHeader("booking_date")]
        public string BuchungsDatum { get; set; }

        [System.ComponentModel.Description("Sachverhalts-Text der Buchung")]
        [System.ComponentModel.DataAnnotations.Display(Name = "BuchungsText", Order = (2))]
        [CsvHeader("booking_text")]
        public string BuchungsText { get; set; }

        [System.ComponentModel.Description("Datum der Bestellung")]
        [System.ComponentModel.DataAnnotations.Display(Name = "BestellDatum", Order = (3))]
        [CsvHeader("order_date")]
        public string BestellDatum { get; set; }

        [System.ComponentModel.Description("Bestellnummer")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Bestellnummer", Order = (4))]
        [CsvHeader("order_number")]
        public string Bestellnummer { get; set; }

        /// <summary>
        /// The amount is kept as text; its decimal separator and sign are whatever the export
        /// wrote, so converting it to a number needs an explicitly chosen culture.
        /// </summary>
        [System.ComponentModel.Description("Auszuzahlender Betrag")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Betrag", Order = (5))]
        [CsvHeader("amount")]
        public string Betrag { get; set; }

        /// <summary>
        /// Balance, payout and amount are stored side by side with no relation enforced between
        /// them; a check that they add up has to be done by the reader.
        /// </summary>
        [System.ComponentModel.Description("Saldo nach der Buchung")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Saldo", Order = (6))]
        [CsvHeader("balance")]
        public string Saldo { get; set; }

        [System.ComponentModel.Description("Brutto-Preis")]
        [System.ComponentModel.DataAnnotations.Display(Name = "BruttoPreis", Order = (7))]
        [CsvHeader("price_gross")]
        public string BruttoPreis { get; set; }

        [System.ComponentModel.Description("Brutto-Versandkosten")]
        [System.ComponentModel.DataAnnotations.Display(Name = "VersandkostenBrutto", Order = (8))]
        [CsvHeader("shipping_charges_gross")]
        public string VersandkostenBrutto { get; set; }

        [System.ComponentModel.Description("Brutto-Gesamtsumme")]
        [System.ComponentModel.DataAnnotations.Display(Name = "SummePreisBrutto", Order = (9))]
        [CsvHeader("sum_price_gross")]
        public string SummePreisBrutto { get; set; }

        /// <summary>
        /// The percent sign is part of the header text itself; the value is a rate, not an amount,
        /// and like the rest it stays text.
        /// </summary>
        [System.ComponentModel.Description("Provisionssatz in Prozent")]
        [System.ComponentModel.DataAnnotations.Display(Name = "GebuehrProzent", Order = (10))]
        [CsvHeader("fee_%")]
        public string GebuehrProzent { get; set; }

        /// <summary>
        /// Net fee, fee VAT rate and gross fee are three independent columns; no property here
        /// derives the gross fee from the net fee and the rate.
        /// </summary>
        [System.ComponentModel.Description("Netto-Provision")]
        [System.ComponentModel.DataAnnotations.Display(Name = "GebuehrNetto", Order = (11))]
        [CsvHeader("fee_net")]
        public string GebuehrNetto { get; set; }

        [System.ComponentModel.Description("USt-Anteil der Provision")]
        [System.ComponentModel.DataAnnotations.Display(Name = "GebuehrUstProzent", Order = (12))]
        [CsvHeader("fee_vat_%")]
        public string GebuehrUstProzent { get; set; }

        [System.ComponentModel.Description("Brutto-Provision")]
        [System.ComponentModel.DataAnnotations.Display(Name = "GebuehrBrutto", Order = (13))]
        [CsvHeader("fee_gross")]
        public string GebuehrBrutto { get; set; }

        [System.ComponentModel.Description("Auszahlungsbetrag")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Auszahlung", Order = (14))]
        [CsvHeader("payout")]
        public string Auszahlung { get; set; }

        [System.ComponentModel.Description("EAN des Artikels")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Ean", Order = (15))]
        [CsvHeader("ean")]
        public string Ean { get; set; }

        [System.ComponentModel.Description("Kaufland-Artikel-Id")]
        [System.ComponentModel.DataAnnotations.Display(Name = "ArtikelId", Order = (16))]
        [CsvHeader("id_item")]
        public string ArtikelId { get; set; }

        [System.ComponentModel.Description("Artikel-Titel")]
        [System.ComponentModel.DataAnnotations.Display(Name = "ArtikelTitel", Order = (17))]
        [CsvHeader("title_item")]
        public string ArtikelTitel { get; set; }

        [System.ComponentModel.Description("Angebots-Id")]
        [System.ComponentModel.DataAnnotations.Display(Name = "AngebotId", Order = (18))]
        [CsvHeader("offer_id")]
        public string AngebotId { get; set; }

        [System.ComponentModel.Description("Artikel-Zustand")]
        [System.ComponentModel.DataAnnotations.Display(Name = "ArtikelZustand", Order = (19))]
        [CsvHeader("unit_condition")]
        public string ArtikelZustand { get; set; }

        /// <summary>
        /// Minimum and maximum delivery days are text, so a range check needs parsing first, and
        /// nothing here ensures that the minimum is not above the maximum.
        /// </summary>
        [System.ComponentModel.Description("Lieferzeit minimal in Tagen")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferzeitMin", Order = (20))]
        [CsvHeader("delivery_time_min")]
        public string LieferzeitMin { get; set; }

        [System.ComponentModel.Description("Lieferzeit maximal in Tagen")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferzeitMax", Order = (21))]
        [CsvHeader("delivery_time_max")]
        public string LieferzeitMax { get; set; }

        [System.ComponentModel.Description("Bemerkung")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Notiz", Order = (22))]
        [CsvHeader("note")]
        public string Notiz { get; set; }

        /// <summary>
        /// The timestamp text is stored verbatim; its format is not checked.
        /// </summary>
        [System.ComponentModel.Description("Versand-Zeitstempel")]
        [System.ComponentModel.DataAnnotations.Display(Name = "VersandZeitstempel", Order = (23))]
        [CsvHeader("unit_sent_timestamp")]
        public string VersandZeitstempel { get; set; }

        [System.ComponentModel.Description("Lieferzeit faellig am")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferzeitFaelligAm", Order = (24))]
        [CsvHeader("delivery_time_expires")]
        public string LieferzeitFaelligAm { get; set; }

        /// <summary>
        /// Dotted headers such as buyer.id_buyer are flat column names; the prefix groups the
        /// buyer, shipping and billing fields, but the class keeps them all on one level.
        /// </summary>
        [System.ComponentModel.Description("Kaeufer-Id")]
        [System.ComponentModel.DataAnnotations.Display(Name = "KaeuferId", Order = (25))]
        [CsvHeader("buyer.id_buyer")]
        public string KaeuferId { get; set; }

        [System.ComponentModel.Description("Kaeufer-E-Mail")]
        [System.ComponentModel.DataAnnotations.Display(Name = "KaeuferEmail", Order = (26))]
        [CsvHeader("buyer.email")]
        public string KaeuferEmail { get; set; }

        [System.ComponentModel.Description("Kaeufer-Pseudonym")]
        [System.ComponentModel.DataAnnotations.Display(Name = "KaeuferPseudonym", Order = (27))]
        [CsvHeader("pseudonym")]
        public string KaeuferPseudonym { get; set; }

        /// <summary>
        /// The shipping address fields take Order 28 to 38 and match the billing fields 39 to 49
        /// one for one, in the same sequence, from first name through phone.
        /// </summary>
        [System.ComponentModel.Description("Lieferanschrift Vorname")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferVorname", Order = (28))]
        [CsvHeader("shipping.first_name")]
        public string LieferVorname { get; set; }

        [System.ComponentModel.Description("Lieferanschrift Nachname")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferNachname", Order = (29))]
        [CsvHeader("shipping.last_name")]
        public string LieferNachname { get; set; }

        [System.ComponentModel.Description("Lieferanschrift Anrede")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferAnrede", Order = (30))]
        [CsvHeader("shipping.gender")]
        public string LieferAnrede { get; set; }

        [System.ComponentModel.Description("Lieferanschrift Firma")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferFirma", Order = (31))]
        [CsvHeader("shipping.company_name")]
        public string LieferFirma { get; set; }

        [System.ComponentModel.Description("Lieferanschrift Strasse")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferStrasse", Order = (32))]
        [CsvHeader("shipping.street")]
        public string LieferStrasse { get; set; }

        [System.ComponentModel.Description("Lieferanschrift Hausnummer")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferHausnummer", Order = (33))]
        [CsvHeader("shipping.house_number")]
        public string LieferHausnummer { get; set; }

        [System.ComponentModel.Description("Lieferanschrift Adresszusatz")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferZusatz", Order = (34))]
        [CsvHeader("shipping.additional_field")]
        public string LieferZusatz { get; set; }

        [System.ComponentModel.Description("Lieferanschrift PLZ")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferPlz", Order = (35))]
        [CsvHeader("shipping.postcode")]
        public string LieferPlz { get; set; }

        [System.ComponentModel.Description("Lieferanschrift Ort")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferOrt", Order = (36))]
        [CsvHeader("shipping.city")]
        public string LieferOrt { get; set; }

        [System.ComponentModel.Description("Lieferanschrift Land")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferLand", Order = (37))]
        [CsvHeader("shipping.country")]
        public string LieferLand { get; set; }

        [System.ComponentModel.Description("Lieferanschrift Telefon")]
        [System.ComponentModel.DataAnnotations.Display(Name = "LieferTelefon", Order = (38))]
        [CsvHeader("shipping.phone")]
        public string LieferTelefon { get; set; }

        [System.ComponentModel.Description("Rechnungsanschrift Vorname")]
        [System.ComponentModel.DataAnnotations.Display(Name = "RechnungVorname", Order = (39))]
        [CsvHeader("billing.first_name")]
        public string RechnungVorname { get; set; }

        [System.ComponentModel.Description("Rechnungsanschrift Nachname")]
        [System.ComponentModel.DataAnnotations.Display(Name = "RechnungNachname", Order = (40))]
        [CsvHeader("billing.last_name")]
        public string RechnungNachname { get; set; }

        [System.ComponentModel.Description("Rechnungsanschrift Anrede")]
        [System.ComponentModel.DataAnnotations.Display(Name = "RechnungAnrede", Order = (41))]
        [CsvHeader("billing.gender")]
        public string RechnungAnrede { get; set; }

        [System.ComponentModel.Description("Rechnungsanschrift Firma")]
        [System.ComponentModel.DataAnnotations.Display(Name = "RechnungFirma", Order = (42))]
        [CsvHeader("billing.company_name")]
        public string RechnungFirma { get; set; }

        [System.ComponentModel.Description("Rechnungsanschrift Strasse")]
        [System.ComponentModel.DataAnnotations.Display(Name = "RechnungStrasse", Order = (43))]
        [CsvHeader("billing.street")]
        public string RechnungStrasse { get; set; }

        [System.ComponentModel.Description("Rechnungsanschrift Hausnummer")]
        [System.ComponentModel.DataAnnotations.Display(Name = "RechnungHausnummer", Order = (44))]
        [CsvHeader("billing.house_number")]
        public string RechnungHausnummer { get; set; }

        [System.ComponentModel.Description("Rechnungsanschrift Adresszusatz")]
        [System.ComponentModel.DataAnnotations.Display(Name = "RechnungZusatz", Order = (45))]
        [CsvHeader("billing.additional_field")]
        public string RechnungZusatz { get; set; }

        [System.ComponentModel.Description("Rechnungsanschrift PLZ")]
        [System.ComponentModel.DataAnnotations.Display(Name = "RechnungPlz", Order = (46))]
        [CsvHeader("billing.postcode")]
        public string RechnungPlz { get; set; }

        [System.ComponentModel.Description("Rechnungsanschrift Ort")]
        [System.ComponentModel.DataAnnotations.Display(Name = "RechnungOrt", Order = (47))]
        [CsvHeader("billing.city")]
        public string RechnungOrt { get; set; }

        [System.ComponentModel.Description("Rechnungsanschrift Land")]
        [System.ComponentModel.DataAnnotations.Display(Name = "RechnungLand", Order = (48))]
        [CsvHeader("billing.country")]
        public string RechnungLand { get; set; }

        [System.ComponentModel.Description("Rechnungsanschrift Telefon")]
        [System.ComponentModel.DataAnnotations.Display(Name = "RechnungTelefon", Order = (49))]
        [CsvHeader("billing.phone")]
        public string RechnungTelefon { get; set; }

        /// <summary>
        /// The flag is raw text, so values such as true, false, 1 or 0 are not interpreted here.
        /// </summary>
        [System.ComponentModel.Description("Marktplatz gilt als fiktiver Lieferer")]
        [System.ComponentModel.DataAnnotations.Display(Name = "IstMarktplatzLeistungsErbringer", Order = (50))]
        [CsvHeader("is_marketplace_deemed_supplier")]
        public string IstMarktplatzLeistungsErbringer { get; set; }

        /// <summary>
        /// Net price, price VAT rate and net shipping come last, at Order 51 to 53, after the
        /// address block, although the gross price fields sit near the top.
        /// </summary>
        [System.ComponentModel.Description("Netto-Preis")]
        [System.ComponentModel.DataAnnotations.Display(Name = "PreisNetto", Order = (51))]
        [CsvHeader("price_net")]
        public string PreisNetto { get; set; }

        [System.ComponentModel.Description("USt-Satz auf Preis")]
        [System.ComponentModel.DataAnnotations.Display(Name = "PreisUstProzent", Order = (52))]
        [CsvHeader("price_vat_%")]
        public string PreisUstProzent { get; set; }

        [System.ComponentModel.Description("Netto-Versandkosten")]
        [System.ComponentModel.DataAnnotations.Display(Name = "VersandkostenNetto", Order = (53))]
        [CsvHeader("shipping_charges_net")]
        public string VersandkostenNetto { get; set; }
    }

    /// <summary>
    /// Transaction row with typed values: dates as DateTime and amounts as decimal. The strings
    /// have no initializer and stay null until set, while the decimals start at 0.
    /// </summary>
    public class PaypalZahlung
    {
        /// <summary>
        /// Date and time are two separate DateTime fields, both starting at default(DateTime),
        /// which is DateTime.MinValue. To get one timestamp, combine Datum.Date with
        /// Uhrzeit.TimeOfDay. Zeitzone is only text and is not applied to either value.
        /// </summary>
        public DateTime Datum { get; set; } = default;
        public DateTime Uhrzeit { get; set; } = default;
        public string Zeitzone { get; set; }
        public string Beschreibung { get; set; }
        public string Waehrung { get; set; }
        /// <summary>
        /// Gross, fee and net are stored separately; nothing checks that they add up, and the sign
        /// of Gebuehr is whatever the filling code writes.
        /// </summary>
        public decimal Brutto { get; set; }
        public decimal Gebuehr { get; set; }
        public decimal Netto { get; set; }
        /// <summary>
        /// The balance is taken as delivered and is not computed from the other amounts.
        /// </summary>
        public decimal Guthaben { get; set; }
        public string Transaktionscode { get; set; }
        public string AbsenderMail { get; set; }
        public string Name { get; set; }
        public string Bankname { get; set; }
        public string Bankkonto { get; set; }
        /// <summary>
        /// The shipping fee and the tax are extra decimals next to gross, fee and net; none of them
        /// changes the others.
        /// </summary>
        public decimal VersandVerarbeitungsgebuehr { get; set; }
        public decimal Umsatzsteuer { get; set; }
        public string Rechnungsnummer { get; set; }
        public string ZugehoerigerAktionscode { get; set; }
        public string DokumentenAblageName { get; set; }

        public PaypalZahlung()
        {
        }
    }

    /// <summary>
    /// One instance holds invoice-level fields (number, dates, VAT IDs) next to the fields of a
    /// single position (name, description, net amount, currency, tax rate). Representing several
    /// positions therefore takes several instances that repeat the invoice-level values.
    /// </summary>
    public class ZUGFeRD
    {
        public ZUGFeRD()
        {
        }

        /// <summary>
        /// Under DataAnnotations validation, Required on a string fails for null, empty and
        /// whitespace-only text, because AllowEmptyStrings is left false.
        /// </summary>
        [Description("Rechnungsnummer der ZUGFeRD-Rechnung")]
        [Display(Name = "Rechnungsnummer", Order = (1))]
        [Required()]
        public string Rechnungsnummer { get; set; }

        /// <summary>
        /// Required on a DateTime never fails, because a value type is never null; an unset date
        /// stays DateTime.MinValue and still passes validation.
        /// </summary>
        [Description("Datum der Rechnungsausstellung")]
        [Display(Name = "Rechnungsnummer", Order = (1))]
        [Required()]
        public DateTime Rechnungsdatum { get; set; }

        [Description("Faelligkeitsdatum der Rechnung")]
        [Display(Name = "Faelligkeitsdatum", Order = (1))]
        [Required()]
        public DateTime Faelligkeitsdatum { get; set; }

        /// <summary>
        /// No Required here, so null is valid; the same holds for the recipient VAT ID and the
        /// position description.
        /// </summary>
        [Description("SEPAMandatsreferenz der Rechnung")]
        [Display(Name = "SEPAMandatsreferenz", Order = (1))]
        public string SEPAMandatsreferenz { get; set; }

        [Description("Umsatzsteuer-ID des Rechnungsausstellers")]
        [Display(Name = "UStIdAussteller", Order = (1))]
        [Required()]
        public string UStIdAussteller { get; set; }

        [Description("Umsatzsteuer-ID des Rechnungsempfaengers")]
        [Display(Name = "UStIdEmpfaenger", Order = (1))]
        public string UStIdEmpfaenger { get; set; }

        [Description("Name einer Rechnungsposition")]
        [Display(Name = "Rechnungsposition", Order = (1))]
        [Required()]
        public string Rechnungsposition { get; set; }

        [Description("Beschreibung einer Rechnungsposition")]
        [Display(Name = "RechnungspositionBeschreibung", Order = (1))]
        public string RechnungspositionBeschreibung { get; set; }

        /// <summary>
        /// As with the dates, Required cannot catch an unset decimal: a value of 0 passes
        /// validation.
        /// </summary>
        [Description("Nettobetrag einer Rechnungsposition")]
        [Display(Name = "Nettobetrag", Order = (1))]
        [Required()]
        public decimal Nettobetrag { get; set; }

        /// <summary>
        /// The currency code is required per position, so null, an empty string or blank text fails
        /// validation.
        /// </summary>
        [Description("Waehrungskuerzel einer Rechnungsposition")]
        [Display(Name = "Waehrung", Order = (1))]
        [Required()]
        public string Waehrung { get; set; }

        /// <summary>
        /// Decimal without a range limit; whether a rate is written as a percentage or as a
        /// fraction depends on the filling code.
        /// </summary>
        [Description("Steuersatz einer Rechnungsposition")]
        [Display(Name = "Steuersatz", Order = (1))]
        [Required()]
        public decimal Steuersatz { get; set; }
    }

    /// <summary>
    /// Payout summary whose camelCase property names match their Display names. Display Order
    /// covers 1 to 14 without gaps, but payoutDate has Order 2 although it is declared after
    /// totalTransactions, so sorting by Order differs from declaration order at that property.
    /// </summary>
    public class LightspeedKasse
    {
        /// <summary>
        /// The required strings id, status and currency fail validation when null, empty or blank;
        /// the two partner references are optional and may stay null.
        /// </summary>
        [System.ComponentModel.Description("ID")]
        [System.ComponentModel.DataAnnotations.Display(Name = "id", Order = (1))]
        [System.ComponentModel.DataAnnotations.Required()]
        public string id { get; set; }

        [System.ComponentModel.Description("Partner Referenz")]
        [System.ComponentModel.DataAnnotations.Display(Name = "partnerReference", Order = (3))]
        public string partnerReference { get; set; }

        [System.ComponentModel.Description("Partner-Händler-Referenz")]
        [System.ComponentModel.DataAnnotations.Display(Name = "partnerMerchantReference", Order = (4))]
        public string partnerMerchantReference { get; set; }

        [System.ComponentModel.Description("Status")]
        [System.ComponentModel.DataAnnotations.Display(Name = "status", Order = (5))]
        [System.ComponentModel.DataAnnotations.Required()]
        public string status { get; set; }

        [System.ComponentModel.Description("Währung")]
        [System.ComponentModel.DataAnnotations.Display(Name = "currency", Order = (6))]
        [System.ComponentModel.DataAnnotations.Required()]
        public string currency { get; set; }

        /// <summary>
        /// Range(0, int.MaxValue) rejects a negative count under validation, while 0 passes;
        /// Required adds nothing for an int.
        /// </summary>
        [System.ComponentModel.Description("Anzahl der Transaktionen")]
        [System.ComponentModel.DataAnnotations.Display(Name = "totalTransactions", Order = (7))]
        [System.ComponentModel.DataAnnotations.Required()]
        [System.ComponentModel.DataAnnotations.Range(0, int.MaxValue)]
        public int totalTransactions { get; set; }

        /// <summary>
        /// Starts at DateTime.MinValue, and Required cannot flag that, so an unset payout date
        /// passes validation and can only be recognised by comparing it with DateTime.MinValue.
        /// DisplayFormat affects formatting only where it is read, not parsing.
        /// </summary>
        [System.ComponentModel.Description("Erstelldatum")]
        [System.ComponentModel.DataAnnotations.Display(Name = "payoutDate", Order = (2))]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "yyyy-MM-dd HH:mm:ss")]
        [System.ComponentModel.DataAnnotations.Required()]
        public DateTime payoutDate { get; set; } = DateTime.MinValue;

        [System.ComponentModel.Description("Transaction Start Datum")]
        [System.ComponentModel.DataAnnotations.Display(Name = "transactionStartDate", Order = (8))]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "yyyy-MM-dd HH:mm:ss")]
        [System.ComponentModel.DataAnnotations.Required()]
        public DateTime transactionStartDate { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Unlike the start date this has no Required, but for a DateTime that makes no difference
        /// to validation.
        /// </summary>
        [System.ComponentModel.Description("Transaction Ende Datum")]
        [System.ComponentModel.DataAnnotations.Display(Name = "transactionEndDate", Order = (9))]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "yyyy-MM-dd HH:mm:ss")]
        public DateTime transactionEndDate { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Gross, fees, net and debit are independent decimals that start at 0; nothing here checks
        /// that net equals gross minus fees, and Required passes even when a value was never set.
        /// </summary>
        [System.ComponentModel.Description("Betrag Brutto")]
        [System.ComponentModel.DataAnnotations.Display(Name = "amountGross", Order = (10))]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "XXXX.XX", NullDisplayText = "0.00")]
        [System.ComponentModel.DataAnnotations.Required()]
        public decimal amountGross { get; set; }

        [System.ComponentModel.Description("Betrag Gebühren")]
        [System.ComponentModel.DataAnnotations.Display(Name = "amountFees", Order = (11))]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "XXXX.XX", NullDisplayText = "0.00")]
        [System.ComponentModel.DataAnnotations.Required()]
        public decimal amountFees { get; set; }

        [System.ComponentModel.Description("Betrag Netto")]
        [System.ComponentModel.DataAnnotations.Display(Name = "amountNet", Order = (12))]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "XXXX.XX", NullDisplayText = "0.00")]
        [System.ComponentModel.DataAnnotations.Required()]
        public decimal amountNet { get; set; }

        [System.ComponentModel.Description("Betrag Soll")]
        [System.ComponentModel.DataAnnotations.Display(Name = "amountDebit", Order = (13))]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "XXXX.XX", NullDisplayText = "0.00")]
        [System.ComponentModel.DataAnnotations.Required()]
        public decimal amountDebit { get; set; }

        /// <summary>
        /// The surcharge is text that defaults to empty, not a decimal like the other amounts, so
        /// it needs parsing before any arithmetic.
        /// </summary>
        [System.ComponentModel.Description("Zuschlag")]
        [System.ComponentModel.DataAnnotations.Display(Name = "surcharge", Order = (14))]
        public string surcharge { get; set; } = string.Empty;

        public LightspeedKasse()
        {
        }
    }

    /// <summary>
    /// Wraps three nested objects. Zahlung and AuftragsZuordnung are created eagerly, so a new
    /// instance never has them null, while RalvitixParameter stays null until assigned.
    /// </summary>
    public class PlentyMarketsZahlung
    {
        /// <summary>
        /// Required fails on this property while it is null, which is its state after construction,
        /// so it must be set before validation can pass.
        /// </summary>
        [System.ComponentModel.Description("RalvitixParameter")]
        [System.ComponentModel.DataAnnotations.Display(Name = "ralvitix", Order = (1))]
        [System.ComponentModel.DataAnnotations.Required()]
        public PlentyMarketsRalvitix RalvitixParameter { get; set; }

        /// <summary>
        /// The property shares its name with its type; because it is created eagerly, Required
        /// fails only if a caller later assigns null.
        /// </summary>
        [System.ComponentModel.Description("Zahlung")]
        [System.ComponentModel.DataAnnotations.Display(Name = "payment", Order = (2))]
        [System.ComponentModel.DataAnnotations.Required()]
        public Zahlung Zahlung { get; set; } = new Zahlung();

        /// <summary>
        /// Also created eagerly, so validation of this property fails only after an explicit null
        /// assignment.
        /// </summary>
        [System.ComponentModel.Description("AuftragsZuordnung")]
        [System.ComponentModel.DataAnnotations.Display(Name = "relation", Order = (3))]
        [System.ComponentModel.DataAnnotations.Required()]
        public Zuordnung AuftragsZuordnung { get; set; } = new Zuordnung();

        /// <summary>
        /// The only constructor; it leaves the eager initializers above in place.
        /// </summary>
        public PlentyMarketsZahlung()
        {
        }
    }

}
