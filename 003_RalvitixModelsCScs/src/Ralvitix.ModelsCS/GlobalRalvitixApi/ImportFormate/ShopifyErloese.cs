using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class ShopifyErloese
    {
        /// <summary>
        /// Die Bestellnummer
        /// </summary>
        [Description("Name der Bestellung (Bestellnummer)")]
        [Display(Name = "Name", Order = 1)]
        [Required]
        public string Name { get; set; } = String.Empty;

        /// <summary>
        /// Telefonnummer
        /// </summary>
        [Description("Telefonnummer des Kunden")]
        [Display(Name = "Phone", Order = 2)]
        public string Telefon { get; set; } = String.Empty;

        /// <summary>
        /// Mail des Kunden
        /// </summary>
        [Description("Mail des Kunden")]
        [Display(Name = "Email", Order = 3)]
        public string Mail { get; set; } = String.Empty;

        /// <summary>
        /// Datum der Zahlung
        /// </summary>

        [Display(Name = "Paid at", Order = 5)]
        [Required]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy HH:mm:ss UTC")]
        [Description("Datum der Zahlung")]
        public DateTime ZahlDatum { get; set; }

        /// <summary>
        /// Bezahlt-Status
        /// </summary>
        [Description("Bezahlstatus")]
        [Display(Name = "Financial Status", Order = 4)]
        [Required]
        public string Bezahlstatus { get; set; } = String.Empty;

        /// <summary>
        /// Status der Bestellung
        /// </summary>
        [Description("Status der Bestellung")]
        [Display(Name = "Fulfillment Status", Order = 6)]
        public string BestellStatus { get; set; } = String.Empty;

        /// <summary>
        /// Datum zum Status der Bestellung
        /// </summary>
        [Display(Name = "Fulfilled at", Order = 7)]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy HH:mm:ss UTC")]
        [Description("Datum zum Status der Bestellung")]
        public DateTime BestellStatusDatum { get; set; }

        /// <summary>
        /// Marketing-Einwilligung des Kunden
        /// </summary>
        [Description("Kunde akzeptiert Marketing")]
        [Display(Name = "Accepts Marketing", Order = 8)]
        public bool Marketing { get; set; }

        /// <summary>
        /// Währung der Bestellung
        /// </summary>
        [Description("Währung der Bestellung")]
        [MaxLength(3)]
        [MinLength(3)]
        [DisplayFormat(DataFormatString = "XXX", NullDisplayText = "EUR")]
        [Required]
        [Display(Name = "Currency", Order = 9)]
        public string Waehrung { get; set; } = String.Empty;

        /// <summary>
        /// Summe ohne Versand und Steuern
        /// </summary>
		[DisplayFormat(DataFormatString = "-XXXX.XX", NullDisplayText = "0")]
		[Description("Summe ohne Versand und Steuern")]
        [Display(Name = "Subtotal", Order = 10)]
        [Required]
        public Decimal GesamtNetto { get; set; }

        /// <summary>
        /// Versandkosten
        /// </summary>
		[DisplayFormat(DataFormatString = "-XXXX.XX", NullDisplayText = "0")]
		[Description("Versandkosten")]
        [Display(Name = "Shipping", Order = 11)]
        [Required]
        public Decimal VersandKosten { get; set; }

        /// <summary>
        /// Summe der Steuern
        /// </summary>
		[DisplayFormat(DataFormatString = "-XXXX.XX", NullDisplayText = "0")]
		[Description("Höhe der Steuern")]
        [Display(Name = "Taxes", Order = 12)]
        [Required]
        public Decimal Steuer { get; set; }

        /// <summary>
        /// Gesamt-Bestell-Summe
        /// </summary>
		[DisplayFormat(DataFormatString = "-XXXX.XX", NullDisplayText = "0")]
		[Description("Gesamt-Summe mit Steuern und Versand")]
        [Display(Name = "Total", Order = 13)]
        [Required]
        public Decimal SummeGesamt { get; set; }

        /// <summary>
        /// Rabatt-Code
        /// </summary>
        [Description("Rabatt-Code")]
        [Display(Name = "Discount Code", Order = 14)]
        public string RabattCode { get; set; } = String.Empty;

        /// <summary>
        /// Summe des Rabatts
        /// </summary>
		[DisplayFormat(DataFormatString = "-XXXX.XX", NullDisplayText = "0")]
		[Description("Summe Rabatt auf die Bestellung")]
        [Display(Name = "Discount Amount", Order = 15)]
        public Decimal Rabatt { get; set; }

        /// <summary>
        /// Datum der Bestellung
        /// </summary>
		[DisplayFormat(DataFormatString = "dd.MM.yyyy HH:mm:ss UTC", NullDisplayText = "0")]
        [Description("Datum der Bestellung")]
        [Display(Name = "Created at", Order = 16)]
        [Required]
        public DateTime BestellDatum { get; set; }

        /// <summary>
        /// Versand-Art des Kunden
        /// </summary>
        [Description("Versand-Art")]
        [Display(Name = "Shipping Method", Order = 16)]
        public string VersandArt { get; set; } = String.Empty;

        /// <summary>
        /// Anzahl der Artikel einer Position
        /// </summary>
        [DisplayFormat(DataFormatString = "XXX", NullDisplayText = "0")]
        [Description("Anzahl Artikel der Bestellung")]
        [Display(Name = "Lineitem quantity", Order = 17)]
        public int AnzahlArtikel { get; set; }

        /// <summary>
        /// Name der Position
        /// </summary>
        [Description("Name der Position")]
        [Display(Name = "Lineitem name",Order = 18)]
        public string PositionName { get; set; } = String.Empty;

        /// <summary>
        /// Preis der Position
        /// </summary>
        [DisplayFormat(DataFormatString = "-XXXX.XX", NullDisplayText = "0")]
        [Description("Preis der Position")]
		[Display(Name = "Lineitem price",Order = 19)]
        public decimal PositonPreis { get; set; }

        /// <summary>
        /// Der Preis vor dem Rabatt der Artikelposition
        /// </summary>
		[DisplayFormat(DataFormatString = "-XXXX.XX", NullDisplayText = "0")]
		[Description("Positions-Vergleichspreis")]
        [Display(Name = "Lineitem compare-at price", Order = 20)]
        public Decimal PositionVergleichspreis { get; set; }

        /// <summary>
        /// Artikel-Nummer
        /// </summary>
        [Description("Artikel-Nummer")]
        [Display(Name = "Lineitem SKU",Order = 21)]
        public string ArtikelNummer { get; set; } = String.Empty;

        /// <summary>
        /// Wahrheitswert ob Position einen Versand benötigt
        /// </summary>
		[Description("Artikel erfordert Versand")]
		[Display(Name = "Lineitem requires shipping",Order = 22)]
		public bool ArtikelVersand { get; set; }

        /// <summary>
        /// Wahrheitswert oder Position steuerpflichtig ist
        /// </summary>
        [Description("Artikel steuerpflichtig")]
        [Display(Name = "Lineitem taxable", Order = 23)]
        public bool ArtikelSteuerpflichtig { get; set; }

        /// <summary>
        /// Wahrheitswert oder Position ausgeführt ist
        /// </summary>
        [Description("Position ausgeführt")]
        [Display(Name = "Lineitem fulfillment status",Order = 24)]
        public bool ArtikeAusgefuehrt { get; set; }

        /// <summary>
        /// Vor und Nachname des Kunden
        /// </summary>
        [Description("Vor- und Nachname des Kunden")]
        [Display(Name = "Billing Name", Order = 25)]
        [Required]
        public string ReKundeVorNachname { get; set; } = String.Empty;

        /// <summary>
        /// Strasse der Rechnung-Adresse
        /// </summary>
        [Description("Strasse der Rechnungsadresse")]
        [Display(Name = "Billing Street", Order = 26)]
        [Required]
        public string ReStrasse { get; set; } = String.Empty;

        /// <summary>
        /// Erste Adresszeile der Rechnungsadresse
        /// </summary>
        [Description("Erste Zeile Rechnungsadresse")]
        [Display(Name = "Billing Address1", Order = 27)]
        public string ReAdresseZeile1 { get; set; } = String.Empty;

        /// <summary>
        /// Zweite Adresszeile der Rechnungsadresse
        /// </summary>
        [Description("Zweite Zeile Rechnungsadresse")]
        [Display(Name = "Billing Address2", Order = 28)]
        public string ReAdresseZeile2 { get; set; } = String.Empty;

        /// <summary>
        /// Name der Firma von der Rechnung
        /// </summary>
        [Description("Firma zum Kunden")]
        [Display(Name = "Billing Company", Order = 29)]
        public string ReFirma { get; set; } = String.Empty;

        /// <summary>
        /// Stadt des Kunden bei der Rechnung
        /// </summary>
        [Description("Stadt des Kunden")]
        [Display(Name = "Billing City", Order = 30)]
        [Required]
        public string ReStadt { get; set; } = String.Empty;

        /// <summary>
        /// Postleitzahl bei der Rechnung-Adresse
        /// </summary>
        [Description("Postleitzahl des Kunden")]
        [Display(Name = "Billing Zip",Order = 31)]
        [MinLength(4)]
        [MaxLength(7)]
        [Required]
        public string RePostleitzahl { get; set; } = String.Empty;

        /// <summary>
        /// Kurzzeichen der Region oder Provinz
        /// </summary>
        [Description("Code für Provinz")]
        [Display(Name = "Billing Province",Order = 32)]
        public string ReProvinzCode { get; set; } = String.Empty;

        /// <summary>
        /// Name der Region oder Provinz für die Rechnungsadresse
        /// </summary>
        [Description("Name für Provinz")]
        [Display(Name = "Billing Province Name", Order = 33)]
        public string ReProvinzName { get; set; } = String.Empty;

        /// <summary>
        /// Land bei der Rechnungsadresse
        /// </summary>
        [Description("Land des Kunden")]
        [Display(Name = "Billing Country",Order = 34)]
        [Required]
        public string ReLand { get; set; } = String.Empty;

        /// <summary>
        /// Telefonnummer bei der Rechnungsadresse
        /// </summary>
        [Description("Telefon des Kunden")]
        [Display(Name = "Billing Phone",Order = 35)]
        [Required]
        public string ReTelefon { get; set; } = String.Empty;

        /// <summary>
        /// Vor- und Nachname der Lieferadresse
        /// </summary>
        [Description("Lieferadresse Vor- Nachname")]
        [Display(Name = "Shipping Name",Order = 36)]
        [Required]
        public string LiVorNachname { get; set; } = String.Empty;

        /// <summary>
        /// Strasse der Lieferadresse
        /// </summary>
		[Description("Strasse der Lieferadresse")]
		[Display(Name = "Shipping Street",Order = 37)]
		[Required]
		public string LiStrasse { get; set; } = String.Empty;

        /// <summary>
        /// Erste Adresszeile der Lieferadresse
        /// </summary>
        [Description("Erste Zeile Lieferadresse")]
        [Display(Name = "Shipping Address1",Order = 38)]
        public string LiAdresseZeile1 { get; set; } = String.Empty;

        /// <summary>
        /// Zweite Adresszeile der Lieferadresse
        /// </summary>
		[Description("Zweite Zeile Lieferadresse")]
		[Display(Name = "Shipping Address2",Order = 39)]
        public string LiAdresseZeile2 { get; set; } = String.Empty;

        /// <summary>
        /// Firma der Lieferadresse
        /// </summary>
		[Description("Firma der Lieferadresse")]
		[Display(Name = "Shipping Company",Order = 40)]
		[Required]
		public string LiFirma { get; set; } = String.Empty;

        /// <summary>
        /// Stadt der Lieferadresse
        /// </summary>
		[Description("Lieferadresse Stadt")]
		[Display(Name = "Shipping City",Order = 41)]
		[Required]
		public string LiStadt { get; set; } = String.Empty;

        /// <summary>
        /// Postleitzahl bei der Lieferadresse
        /// </summary>
		[Description("Postleitzahl Lieferadresse")]
		[Display(Name = "Shipping Zip",Order = 42)]
		[Required]
		public string LiPostleitzahl { get; set; } = String.Empty;

        /// <summary>
        /// Kurzzeichen der Region oder Provinz bei der Lieferadresse
        /// </summary>
        [Description("Code der Provinz")]
        [Display(Name = "Shipping Province", Order = 43)]
        public string LiProvinzCode { get; set; } = String.Empty;

        /// <summary>
        /// Name der Region oder Provinz für die Lieferadresse
        /// </summary>
        [Description("Name der Provinz")]
        [Display(Name = "Shipping Province Name", Order = 44)]
        public string LiProvinzName { get; set; } = String.Empty;
        /// <summary>
        /// Land bei der Lieferadresse
        /// </summary>
		[Description("Versandland Lieferadresse")]
		[Display(Name = "Shipping Country",Order = 45)]
		[Required]
		public string LiVersandland { get; set; } = String.Empty;

        /// <summary>
        /// Telefonnummer bei der Lieferadresse
        /// </summary>
		[Description("Telefon Lieferadresse")]
		[Display(Name = "Shipping Phone",Order = 46)]
		[Required]
		public string LiTelefon { get; set; } = String.Empty;

        /// <summary>
        /// Anmerkung eines Kunden der Bestellung
        /// </summary>
		[Description("Anmerkungen der Bestellung")]
		[Display(Name = "Notes",Order = 47)]
		public string Anmerkung { get; set; } = String.Empty;

        /// <summary>
        /// Attribute der Anmerkung
        /// </summary>
		[Description("Attribut-Werte zur Anmerkung")]
		[Display(Name = "Note Attributes",Order = 48)]
		public string AnmerkungAttribute { get; set; } = String.Empty;

        /// <summary>
        /// Datum der Stornierung einer Bestellung
        /// </summary>
		[Display(Name = "Cancelled at",Order = 49)]
		[DisplayFormat(DataFormatString = "dd.MM.yyyy HH:mm:ss UTC")]
		[Description("Datum Stornierung")]
        public DateTime DatumStorno { get; set; }

        /// <summary>
        /// Zahlung-Methode des Kunden
        /// </summary>
        [Description("Zahlungs-Methode")]
        [Display(Name = "Payment Method", Order = 50)]
        [Required]
        public string ZahlungsArt { get; set; } = String.Empty;

        /// <summary>
        /// Veralteter Transaktions-Code, nicht verwenden
        /// </summary>
        [Description("Transactions-Code (veraltet, nicht verwenden)")]
        [Display(Name = "Payment Reference (veraltet)", Order = 51)]
        public string ZahlungsMethodeAlt { get; set; } = String.Empty;

        /// <summary>
        /// Zahlungsmethoden, getrennt mit "+ XXX +"
        /// </summary>
        [Description("Zahlungsmethoden, getrennt mit \"+ XXX +\"")]
        [Display(Name = "Payment References", Order = 52)]
        [Required]
        public string ZahlungsMethoden { get; set; } = String.Empty;

        /// <summary>
        /// Rückerstattungbetrag
        /// </summary>
        [Description("beliebige Rückerstattung")]
        [Display(Name = "Refunded Amount", Order = 53)]
        [DisplayFormat(DataFormatString = "XXXX.XX", NullDisplayText = "0")]
        public Decimal Rueckerstattung { get; set; }

        /// <summary>
        /// Produktanbieter des Einzelartikels
        /// </summary>
        [Description("Produktanbieter des Einzelartikels")]
        [Display(Name = "Vendor",Order = 54)]
        public string Produktanbieter { get; set; } = String.Empty;

        /// <summary>
        /// ausstehender Betrag
        /// </summary>
        [Description("Der Betrag, der für die Bestellung geschuldet wird")]
        [Display(Name = "Outstanding Balance",Order = 55)]
        [DisplayFormat(DataFormatString = "XXXX.XX", NullDisplayText = "0")]
        public Decimal Aussenstand { get; set; }

        /// <summary>
        /// Verkäufer
        /// </summary>
		[Description("Verkäufer")]
		[Display(Name = "Employee",Order = 56)]
		public string Verkaeufer { get; set; } = String.Empty;

        /// <summary>
        /// Standort des POS, von dem verkauft wurde
        /// </summary>
		[Description("Der Standort der POS, von dem die Bestellung verkauft wurde.")]
		[Display(Name = "Location",Order = 57)]
		[Required]
		public string VerkaeuferLagerland { get; set; } = String.Empty;

        /// <summary>
        /// Geräte-ID des POS
        /// </summary>
		[DisplayFormat(DataFormatString = "", NullDisplayText = "0")]
		[Description("Die Geräte-ID des POS, der zum Verkauf der Bestellung verwendet wurde.")]
		[Display(Name = "Device ID",Order = 58)]
		public string GeraeteId { get; set; } = String.Empty;

        /// <summary>
        /// ID der Bestellung
        /// </summary>
		[Description("Die Bestell-ID")]
		[Display(Name = "Id",Order = 59)]
		[Required]
		public string Id { get; set; } = String.Empty;

        /// <summary>
        /// Tags der Bestellung
        /// </summary>
		[Description("Die zur Bestellung zugehörigen Tags.")]
		[Display(Name = "Tags",Order = 60)]
		public string Tags { get; set; } = String.Empty;

        /// <summary>
        /// Risikostufe
        /// </summary>
		[Display(Name = "Risk Level",Order = 61)]
		[DisplayFormat(DataFormatString = "", NullDisplayText = "0")]
		[Description("Die Risikostufe der Bestellung.")]
		public string RisikoLevel { get; set; } = String.Empty;

        /// <summary>
        /// Herkunft/Source der Bestellung
        /// </summary>
        [Description("Die Quelle der Bestellung – z. b. Web, Bestell Entwurf, POS.")]
        [Display(Name = "Source",Order = 62)]
        public string Quelle { get; set; } = String.Empty;

        /// <summary>
        /// Gesamt-Discount der Position
        /// </summary>
		[DisplayFormat(DataFormatString = "-XXXX.XX", NullDisplayText = "0")]
		[Description("Der Gesamtrabatt, der auf eine Position gegeben wurde.")]
		[Display(Name = "Lineitem discount",Order = 63)]
		[Required]
		public Decimal PositionsDiscount { get; set; }

        /// <summary>
        /// Name der Steuer
        /// </summary>
        [Description("Der Name einer Liniensteuer. Es sind bis zu fünf Liniensteuern verfügbar.")]
        [Display(Name = "Tax # Name", Order = 64)]
        public string TaxName { get; set; } = String.Empty;

        /// <summary>
        /// Wert der Steuer
        /// </summary>
		[Description("Der Geldbetrag der Steuer, die auf die Liniensteuer erhoben wird.")]
		[Display(Name = "Tax # Value",Order = 65)]
		public decimal TaxWert { get; set; }

        /// <summary>
        /// ID der Zahlung
        /// </summary>
        [DisplayFormat(DataFormatString = "", NullDisplayText = "0")]
        [Description("Eine eindeutige ID, die von Shopify an Zahlungsanbieter gesendet wird")]
        [Display(Name = "Payment ID", Order = 67)]
        [Required]
        public string PaymentId { get; set; } = String.Empty;

        /// <summary>
        /// Zahlungsbedingungen
        /// </summary>
		[Description("Die Zahlungsbedingungen der Bestellung. Beispiel: Fällig bei Erhalt.")]
		[Display(Name = "Payment terms",Order = 68)]
		public string PaymentBedingungen { get; set; } = String.Empty;
        /// <summary>
        /// Datum der nächsten fälligen Zahlung
        /// </summary>
		[Display(Name = "Next payment due at",Order = 69)]
		[DisplayFormat(DataFormatString = "dd.MM.yyyy HH:mm:ss UTC")]
		[Description("Das Datum, an dem die nächste Zahlung fällig ist.")]
        public DateTime NaechsteZahlung { get; set; }
        
        /// <summary>
        /// Nummer der USt-Rechnung
        /// </summary>
		[Description("Nummer der von Shopify erzeugten USt-Rechnung (VAT invoice)")]
		[Display(Name = "VAT Invoice Number", Order = 70)]
		public string UstRechnungsNummer { get; set; } = String.Empty;
    }
}
