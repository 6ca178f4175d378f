/*
 * Holds one row of an order-revenue import as a flat set of auto-properties with no logic of its
 * own. Each property's Display attribute gives the column caption and an Order for arranging
 * columns. Description gives a readable hint, often with an example, and DisplayFormat records the
 * expected text shape. The Required, MinLength and MaxLength attributes take effect only when a
 * caller runs DataAnnotations validation, for example Validator.TryValidateObject with
 * validateAllProperties set; assigning a property never checks anything. Dates stay as strings, so
 * any parsing into DateTime happens outside this class.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>
    /// A plain mutable record: the parameterless constructor and public setters let a serializer or
    /// mapper fill it one property at a time.
    /// </summary>
    public class BillbeeErloese
    {

        /// <summary>
        /// Leaves every string null and every decimal and the long at 0. Each Required string
        /// property therefore fails validation until it is set.
        /// </summary>
        public BillbeeErloese() { }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Auftragsdatum, Beispiel 05.10.2023")]
        [Display(Name = "Auftragsdatum", Order = 1)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        [Required]
        public string Auftragsdatum
        {
            // Kept as text in dd.MM.yyyy form, e.g. 05.10.2023. RequiredAttribute by default
            // rejects null, empty and whitespace-only strings, but it does not check the date
            // shape, so 2023-10-05 would still pass.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Rechnungsdatum, Beispiel 05.10.2023")]
        [Display(Name = "Rechnungsdatum", Order = 2)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        [Required]
        public string Rechnungsdatum
        {
            // Has the same text date shape as Auftragsdatum and is required in the same way.
            // Nothing here compares the two dates.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Zahldatum, Beispiel 05.10.2023")]
        [Display(Name = "Zahldatum", Order = 3)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
        public string Zahldatum
        {
            // Has no Required attribute, so null or an empty string passes validation.
            get;
            set;
        }

        /// <summary>
        /// Decimal -XXXX,XX 
        /// </summary>
        [Description("Gewicht")]
        [Display(Name = "Gewicht", Order = 4)]
        [DisplayFormat(DataFormatString = "-XXXX,XX")]
        public decimal Gewicht
        {
            // Decimal is a value type, so an absent weight reads as 0m. The DisplayFormat text is
            // a shape hint and is not applied to the value by this class.
            get;
            set;
        }

        /// <summary>
        /// String XX
        /// </summary>
        [Description("Ländercode Rechnungsadresse, z.B. DE")]
        [Display(Name = "Rechnungsadresse Ländercode", Order = 5)]
        [DisplayFormat(DataFormatString = "XX")]
        [Required]
        [MinLength(2)]
        [MaxLength(2)]
        public string RechnungsadresseLaenderCodeIso
        {
            // MinLength(2) and MaxLength(2) together allow exactly two characters, so DE passes
            // and DEU fails. Both attributes treat null as valid, which leaves Required as the
            // check that rejects a missing code. Letter case is not checked.
            get;
            set;
        }

        /// <summary>
        /// String XXX
        /// </summary>
        [Description("Währung, z.B. EUR")]
        [Display(Name = "Währung", Order = 6)]
        [DisplayFormat(DataFormatString = "XXX")]
        [Required]
        [MinLength(3)]
        [MaxLength(3)]
        public string Waehrung
        {
            // Follows the same pattern with three characters: EUR passes, while EU and EURO fail.
            get;
            set;
        }

        /// <summary>
        /// String XX
        /// </summary>
        [Description("Lieferadresse Ländercode, z.B. IT")]
        [Display(Name = "Lieferadresse Ländercode", Order = 7)]
        [DisplayFormat(DataFormatString = "XX")]
        [Required]
        [MinLength(2)]
        [MaxLength(2)]
        public string LieferadresseLaendercodeIso
        {
            // Must be exactly two characters, like the billing code. The two country codes are
            // independent, so a DE billing address with an IT delivery address is accepted.
            get;
            set;
        }

        /// <summary>
        /// Decimal -XXXX,XX 
        /// </summary>
        [Description("Gesamtpreis netto")]
        [Display(Name = "Gesamtpreis netto", Order = 8)]
        [DisplayFormat(DataFormatString = "-XXXX,XX")]
        [Required]
        public decimal GesamtpreisNetto
        {
            // Required cannot fail on a non-nullable decimal because the value is never null. A
            // missing amount therefore shows up as 0m rather than as a validation error. Negative
            // values are allowed, in line with the leading minus in the format hint.
            get;
            set;
        }

        /// <summary>
        /// Decimal XX,XX 
        /// </summary>
        [Description("Umsatzsteuer-Satz 1")]
        [Display(Name = "USt. Satz 1",Order = 10)]
        [DisplayFormat(DataFormatString = "XX,XX")]
        [Required]
        public decimal UmsatzSteuerSatz1
        {
            // Holds a rate such as 19,00. Nothing ties it to UstBetrag1 or to the net and gross
            // totals, so keeping them consistent is up to whatever fills the row.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Status Name, Beispiel Abgeschlossen, Versendet")]
        [Display(Name = "Status Name", Order = 11)]
        public string StatusName
        {
            // Free text with no validation attribute.
            get;
            set;
        }

        /// <summary>
        /// String  
        /// </summary>
        [Description("Zahlart, Beispiel eBay, Vorkasse")]
        [Display(Name = "Zahlart", Order = 12)]
        [Required]
        
        public string Zahlart
        {
            // Required string, so an empty payment method fails validation. Its values, e.g.
            // Vorkasse, are not restricted to any list.
            get;
            set;
        }

        /// <summary>
        /// Decimal -XXXX,XX 
        /// </summary>
        [Description("Umsatzsteuer-Betrag 1")]
        [Display(Name = "Ust. Betrag 1", Order = 13)]
        [DisplayFormat(DataFormatString = "-XXXX,XX")]
        [Required]
        public decimal UstBetrag1
        {
            // Like the other decimals, it defaults to 0m, can be negative, and always satisfies
            // Required.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("USt. Id / VAT Id des Käufers")]
        [Display(Name = "USt. Id / VAT Id des Käufers (in Bestellung)", Order = 14)]
        public string UStIdKaeufer
        {
            // Both VAT id properties are optional and unchecked. Going by the Display names, this
            // one comes from the order and UStIdKunde from the customer.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Kunde USt. ID")]
        [Display(Name = "Kunde USt. ID", Order = 15)]
        public string UStIdKunde
        {
            get;
            set;
        }

        /// <summary>
        /// Decimal -XXXX,XX 
        /// </summary>
        [Description("Gesamtpreis brutto")]
        [Display(Name = "Gesamtpreis brutto", Order = 16)]
        [DisplayFormat(DataFormatString = "-XXXX,XX")]
        [Required]
        public decimal GesamtpreisBrutto
        {
            // No check links the gross total to the net total, the tax amount or the shipping
            // cost.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Rechnungsadresse Zusatz")]
        [Display(Name = "Rechnungsadresse Zusatz", Order = 17)]
        public string RechnungsadresseZusatz
        {
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Rechnungsadresse Name")]
        [Display(Name = "Rechnungsadresse Name", Order = 18)]
        [Required]
        public string RechnungsadresseName
        {
            // Required, unlike RechnungsadresseFirma, so a billing address needs a person name
            // even when a company is given.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Rechnungsadresse PLZ")]
        [Display(Name = "Rechnungsadresse PLZ", Order = 19)]
        [DisplayFormat(DataFormatString = "")]
        [Required]
        public string RechnungsadressePlz
        {
            // The empty DataFormatString adds no shape hint. Keeping the postal code as a string
            // preserves leading zeros such as 01067.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Rechnungsadresse Bundesland")]
        [Display(Name = "Rechnungsadresse Bundesland", Order = 20)]
        public string RechnungsadresseBundesland
        {
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Rechnungsadresse Stadt")]
        [Display(Name = "Rechnungsadresse Stadt", Order = 21)]
        [Required]
        public string RechnungsadresseStadt
        {
            // Required billing city; Bundesland beside it is optional.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Lieferadresse Bundesland")]
        [Display(Name = "Lieferadresse Bundesland", Order = 22)]
        public string LieferadresseBundesland
        {
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Lieferadresse Firma")]
        [Display(Name = "Lieferadresse Firma", Order = 23)]
        public string LieferadresseFirma
        {
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Lieferadresse Land")]
        [Display(Name = "Lieferadresse Land", Order = 24)]
        [Required]
        public string LieferadresseLand
        {
            // Full country text, separate from LieferadresseLaendercodeIso. The two are not
            // cross-checked.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Lieferadresse Zusatz")]
        [Display(Name = "Lieferadresse Zusatz", Order = 25)]
        public string LieferadresseZusatz
        {
            get;
            set;
        }
        
        /// <summary>
        /// String 
        /// </summary>
        [Description("Lieferadresse Strasse und Nummer")]
        [Display(Name = "Lieferadresse Strasse und Nummer", Order = 26)]
        [Required]
        public string LieferadresseStrasseUndNummer
        {
            // Required for delivery, whereas the billing street property carries no Required
            // attribute.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Lieferadresse Stadt")]
        [Display(Name = "Lieferadresse Stadt", Order = 27)]
        [Required]
        public string LieferadresseStadt
        {
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Lieferadresse PLZ")]
        [Display(Name = "Lieferadresse PLZ", Order = 28)]
        [Required]
        public string LieferadressePlz
        {
            // Kept as a string, like the billing postal code, so leading zeros survive.
            get;
            set;
        }

        /// <summary>
        /// String XX
        /// </summary>
        [Description("Lagerplatz, Beispiel DE")]
        [Display(Name = "Lagerplatz", Order = 29)]
        [DisplayFormat(DataFormatString = "XX")]
        [Required]
        [MinLength(2)]
        [MaxLength(2)]
        public string Lagerplatz
        {
            // Exactly two characters, e.g. DE, enforced only by MinLength and MaxLength during
            // validation.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Lieferadresse Name")]
        [Display(Name = "Lieferadresse Name", Order = 30)]
        [Required]
        public string LieferadresseName
        {
            // Required delivery name; LieferadresseFirma remains optional.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Rechnungsadresse Land")]
        [Display(Name = "Rechnungsadresse Land", Order = 31)]
        [Required]
        public string RechnungsadresseLand
        {
            // Required full country text for billing, not cross-checked against
            // RechnungsadresseLaenderCodeIso.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Plattform")]
        [Display(Name = "Plattform", Order = 32)]
        public string Plattform
        {
            // Optional and unchecked.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Rechnungsnummer")]
        [Display(Name = "Rechnungsnummer", Order = 33)]
        [Required]
        public string Rechnungsnummer
        {
            // Required, but nothing here enforces uniqueness across rows.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Rechnungsadresse Firma")]
        [Display(Name = "Rechnungsadresse Firma", Order = 34)]
        public string RechnungsadresseFirma
        {
            get;
            set;
        }

        /// <summary>
        /// Decimal -XXXX,XX 
        /// </summary>
        [Description("Versandkosten brutto")]
        [Display(Name = "Versandkosten brutto", Order = 35)]
        [DisplayFormat(DataFormatString = "-XXXX,XX", NullDisplayText = "0")]
        [Required]
        public decimal VersandkostenBrutto
        {
            // NullDisplayText only affects how a null value is rendered. As a decimal, this
            // property holds 0m when it is unset.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Rechnungsadresse Strasse und Nummer")]
        [Display(Name = "Rechnungsadresse Strasse und Nummer", Order = 36)]
        public string RechnungsadresseStrasseUndNummer
        {
            // Not required, so a row may lack a billing street.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Bestellnummer")]
        [Display(Name = "Bestellnummer", Order = 37)]
        [Required]
        public string Bestellnummer
        {
            // Required order number, with no uniqueness check across rows.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Zahlungs-Id (Transaktions-Id des Zahlungsanbieters, z.B. Mollie/PayPal)")]
        [Display(Name = "Zahlungs-Id", Order = 38)]
        public string ZahlungsId
        {
            // Optional provider transaction id, kept as free text.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// </summary>
        [Description("Payment-Referenz (bei eBay: identisch mit eBay Order-LineItem-Id)")]
        [Display(Name = "Payment-Referenz", Order = 39)]
        public string PaymentReference
        {
            // Optional free text. Per its Description, it matches the line-item id for eBay
            // orders.
            get;
            set;
        }

        /// <summary>
        /// Long 
        /// </summary>
        [Description("Billbee Shop-Id (Seller.BillbeeShopId)")]
        [Display(Name = "Billbee Shop-Id", Order = 40)]
        public long BillbeeShopId
        {
            // Defaults to 0 when unset. There is no Required or range check, so 0 is accepted.
            get;
            set;
        }
    }
}
