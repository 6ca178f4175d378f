/*
 * Models the JSON of PayPal transaction reports so that Newtonsoft.Json can read it into typed
 * objects. A root object holds the account, the date range and the paging figures, plus a list of
 * transaction details. Each detail branches into nullable sections for the transaction, payer,
 * shipping and cart, and every money figure is a small currency-code/value pair. Properties marked
 * JsonProperty carry a German name mapped to a snake_case key, while the others are named after
 * the key itself. A separate lookup class builds a fixed table pairing transaction event codes
 * with German descriptions.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>
    /// Has no members of its own and only groups the nested types, so outside code refers to them
    /// as PaypalApi.Paypal, PaypalApi.Transaction_Info and so on.
    /// </summary>
    public class PaypalApi
    {
        /// <summary>
        /// Root object for one page of a response. The paging figures live here, so reading a later
        /// page means deserializing a new instance.
        /// </summary>
        public  class Paypal
        {
            /// <summary>
            /// Stays null when the key is missing, because the property is nullable and has no
            /// initializer.
            /// </summary>
            [JsonProperty("account_number")]
            public string? Kontonummer { get; set; }
            /// <summary>
            /// These three have no attribute, so their C# names double as the JSON keys. Each stays
            /// 0 if its key is absent, so a missing total_pages cannot be told apart from a real 0.
            /// </summary>
            public int page { get; set; }
            public int total_items { get; set; }
            public int total_pages { get; set; }

            /// <summary>
            /// DateTime is a value type, so a missing start_date leaves DateTime.MinValue instead
            /// of null; the same holds for DatumEnde.
            /// </summary>
            [JsonProperty("start_date")]
            public DateTime DatumStart { get; set; }

            [JsonProperty("end_date")]
            public DateTime DatumEnde { get; set; }

            /// <summary>
            /// Starts as an empty list, so when the key is absent callers can still loop over it
            /// without a null check.
            /// </summary>
            [JsonProperty("transaction_details")]
            public List<Transaction_Details> TransaktionsDetails { get; set; } = new List<Transaction_Details>();
        }

        /// <summary>
        /// Same account, date and detail mapping as Paypal, but without paging figures and with an
        /// added nested list of its own type.
        /// </summary>
        public class TransactionListe
        {
            [JsonProperty("account_number")]
            public string? Kontonummer { get; set; }

            [JsonProperty("start_date")]
            public DateTime DatumStart { get; set; }

            [JsonProperty("end_date")]
            public DateTime DatumEnde { get; set; }

            /// <summary>
            /// Without an attribute, the JSON key is the property name itself. It refers to its own
            /// type, so lists can nest to any depth, and it is null when absent.
            /// </summary>
            public List<TransactionListe>? PaypalTransaktionen { get; set; }

            [JsonProperty("transaction_details")]
            public List<Transaction_Details> TransaktionsDetails { get; set; } = new List<Transaction_Details>();
        }

        /// <summary>
        /// One transaction entry. Every section is nullable and any of them can be missing, so read
        /// chains such as TransaktionsInfo.transaction_amount need a null check at each step.
        /// </summary>
        public class Transaction_Details
        {
            [JsonProperty("transaction_info")]
            public Transaction_Info? TransaktionsInfo { get; set; }

            [JsonProperty("payer_info")]
            public Payer_Info? PayerInfo { get; set; }
            /// <summary>
            /// Named after its JSON key, unlike the German-named sections around it, which rely on
            /// their attributes.
            /// </summary>
            public Shipping_Info? shipping_info { get; set; }

            [JsonProperty("cart_info")]
            public Cart_Info? WarenkorbInfo { get; set; }
            public Store_Info? store_info { get; set; }
            public Auction_Info? auction_info { get; set; }
            public Incentive_Info? incentive_info { get; set; }
        }

        /// <summary>
        /// Core data of a transaction: identifiers, codes and statuses kept as raw strings, two
        /// timestamps, and nested money objects for the amount, fee, tax and balances.
        /// </summary>
        public class Transaction_Info
        {
            public string? paypal_account_id { get; set; }
            public string? transaction_id { get; set; }
            public string? paypal_reference_id { get; set; }
            public string? paypal_reference_id_type { get; set; }
            /// <summary>
            /// A value that matches an Id in ZahlungsartPaypal, such as T0006, can be shown as that
            /// entry's Name, here "PayPal Checkout".
            /// </summary>
            public string? transaction_event_code { get; set; }
            /// <summary>
            /// Non-nullable like the root dates, so either timestamp reads DateTime.MinValue when
            /// its key is missing.
            /// </summary>
            public DateTime transaction_initiation_date { get; set; }
            public DateTime transaction_updated_date { get; set; }
            public string? bank_reference_id { get; set; }
            /// <summary>
            /// The money objects below are nullable, so a missing fee or tax block gives null, not
            /// a zero amount.
            /// </summary>
            public Transaction_Amount? transaction_amount { get; set; }
            public Fee_Amount? fee_amount { get; set; }
            public Sales_Tax_Amount? sales_tax_amount { get; set; }
            public string? transaction_status { get; set; }
            public Ending_Balance? ending_balance { get; set; }
            public Available_Balance? available_balance { get; set; }
            public string? invoice_id { get; set; }
            public string? protection_eligibility { get; set; }
            public string? instrument_type { get; set; }
            public string? instrument_sub_type { get; set; }
        }

        /// <summary>
        /// All the money classes share one shape: currency_code paired with a decimal value. Only
        /// the German name of the value property differs, so code reading several of them needs
        /// each class's own name.
        /// </summary>
        public class Sales_Tax_Amount
        {
            [JsonProperty("currency_code")]
            public string? Waehrung { get; set; }

            /// <summary>
            /// Decimal keeps currency figures exact, where float or double could round values like
            /// 0.10. A missing value leaves 0.
            /// </summary>
            [JsonProperty("value")]
            public decimal Steuerbetrag { get; set; }
        }

        /// <summary>
        /// Same currency/value shape; the figure is exposed as Entgelt.
        /// </summary>
        public class Fee_Amount
        {
            [JsonProperty("currency_code")]
            public string? Waehrung { get; set; }

            [JsonProperty("value")]
            public decimal Entgelt { get; set; }
        }

        /// <summary>
        /// Same shape; the figure is exposed as Transaktionsbetrag.
        /// </summary>
        public class Transaction_Amount
        {
            [JsonProperty("currency_code")]
            public string? Waehrung { get; set; }

            [JsonProperty("value")]
            public decimal Transaktionsbetrag { get; set; }
        }

        /// <summary>
        /// Same shape; the figure is Betrag. Item_Unit_Price uses the same property name.
        /// </summary>
        public class Ending_Balance
        {
            [JsonProperty("currency_code")]
            public string? Waehrung { get; set; }

            [JsonProperty("value")]
            public decimal Betrag { get; set; }
        }

        /// <summary>
        /// Same shape; the figure is exposed as Guthaben.
        /// </summary>
        public class Available_Balance
        {
            [JsonProperty("currency_code")]
            public string? Waehrung { get; set; }

            [JsonProperty("value")]
            public decimal Guthaben { get; set; }
        }

        /// <summary>
        /// Buyer details. All names match their keys directly, and every member is nullable.
        /// </summary>
        public class Payer_Info
        {
            public string? account_id { get; set; }
            public string? address_status { get; set; }
            public string? payer_status { get; set; }
            /// <summary>
            /// The name sits one level deeper, so a given name is read as payer_name.given_name
            /// after checking payer_name for null.
            /// </summary>
            public Payer_Name? payer_name { get; set; }
            public string? country_code { get; set; }
            public string? email_address { get; set; }
        }

        public class Payer_Name
        {
            public string? given_name { get; set; }
            public string? surname { get; set; }
            public string? alternate_full_name { get; set; }
        }

        /// <summary>
        /// Recipient name plus a nested address, both optional.
        /// </summary>
        public class Shipping_Info
        {
            public string? name { get; set; }
            public Address? address { get; set; }
        }

        /// <summary>
        /// Plain address lines. Every field is a nullable string with no validation or format
        /// applied.
        /// </summary>
        public class Address
        {
            public string? line1 { get; set; }
            public string? line2 { get; set; }
            public string? city { get; set; }
            public string? country_code { get; set; }
            public string? postal_code { get; set; }
        }

        /// <summary>
        /// Uses an array rather than a list, and it is null when absent, unlike
        /// TransaktionsDetails, which starts empty.
        /// </summary>
        public class Cart_Info
        {
            [JsonProperty("item_details")]
            public Item_Details[]? ArtikelDetails { get; set; }
        }

        /// <summary>
        /// One cart line. Keys are matched by name for code, name and quantity, and by attribute
        /// for the price, total, tax and invoice fields.
        /// </summary>
        public class Item_Details
        {
            public string? item_code { get; set; }
            public string? item_name { get; set; }
            /// <summary>
            /// Quantity is kept as text. For arithmetic it must be parsed first: "2" becomes 2, and
            /// 2 × Artikelpreis.Betrag 9.50 gives 19.00.
            /// </summary>
            public string? item_quantity { get; set; }
            [JsonProperty("item_unit_price")]
            public Item_Unit_Price? Artikelpreis { get; set; }
            [JsonProperty("total_item_amount")]
            public Total_Item_Amount? GesamtArtikelpreis { get; set; }
            /// <summary>
            /// Each array element wraps one Tax_Amount, so a tax figure takes two steps to reach,
            /// for example Steuerbetraege[0].Steuerbetrag.Umsatzsteuer.
            /// </summary>
            [JsonProperty("tax_amounts")]
            public Tax_Amounts[]? Steuerbetraege { get; set; }
            [JsonProperty("invoice_number")]
            public string? Rechnungsnummer { get; set; }
        }

        public class Tax_Amounts
        {
            [JsonProperty("tax_amount")]
            public Tax_Amount? Steuerbetrag { get; set; }
        }

        /// <summary>
        /// Inner currency/value pair of a tax entry; the figure is exposed as Umsatzsteuer.
        /// </summary>
        public class Tax_Amount
        {
            [JsonProperty("currency_code")]
            public string? Waehrung { get; set; }
            [JsonProperty("value")]
            public decimal Umsatzsteuer { get; set; }
        }

        /// <summary>
        /// Per-unit price of a cart line, as opposed to the line total in Total_Item_Amount.
        /// </summary>
        public class Item_Unit_Price
        {
            [JsonProperty("currency_code")]
            public string? Waehrung { get; set; }
            [JsonProperty("value")]
            public decimal Betrag { get; set; }
        }

        /// <summary>
        /// Line total for a cart item; its figure is exposed as Brutto.
        /// </summary>
        public class Total_Item_Amount
        {
            [JsonProperty("currency_code")]
            public string? Waehrung { get; set; }
            [JsonProperty("value")]
            public decimal Brutto { get; set; }
        }

        /// <summary>
        /// Has no members. Under Newtonsoft's default settings, unknown keys are ignored, so a
        /// store_info object yields an empty instance that records only that the key was present.
        /// </summary>
        public class Store_Info
        {
        }
        /// <summary>
        /// Same as Store_Info: presence only, with any contents dropped.
        /// </summary>
        public class Auction_Info
        {
        }
        /// <summary>
        /// Same as Store_Info: presence only, with any contents dropped.
        /// </summary>
        public class Incentive_Info
        {
        }

        /// <summary>
        /// Serves both as the row type of the code table and as the place that builds it.
        /// </summary>
        public class ZahlungsartPaypal
        {
            /// <summary>
            /// Both fields default to empty strings, so neither is null unless a caller assigns
            /// null.
            /// </summary>
            public string Id { get; set; } = String.Empty;
            public string Name { get; set; } = String.Empty;
            /// <summary>
            /// An instance method that reads no instance state, so any instance works, for example
            /// new ZahlungsartPaypal().Zahlungsmethoden(). It builds a fresh list on every call, so
            /// one caller's changes never reach another's.
            /// </summary>
            public List<ZahlungsartPaypal> Zahlungsmethoden() {
                // Entries are sorted by Id, and some Ids are skipped (T0020, T0402 and T1206 have
                // no entry). Because the Ids are unique but the names are not (T1116 and T1201 are
                // both "Rückbuchung"), lookups must go by Id. An unknown code gives no match, so
                // for example FirstOrDefault returns null.
                return new List<ZahlungsartPaypal>
                {
                    new ZahlungsartPaypal { Id = "T0000", Name = "Allgemeine Zahlung" },
                    new ZahlungsartPaypal { Id = "T0001", Name = "Sammelzahlung" },
                    new ZahlungsartPaypal { Id = "T0002", Name = "Abonnementzahlung" },
                    new ZahlungsartPaypal { Id = "T0003", Name = "Vorausgenehmigte Zahlung" },
                    new ZahlungsartPaypal { Id = "T0004", Name = "eBay-Auktionszahlung" },
                    new ZahlungsartPaypal { Id = "T0005", Name = "Direkte Zahlungs-API" },
                    new ZahlungsartPaypal { Id =  "T0006", Name = "PayPal Checkout" },
                    new ZahlungsartPaypal { Id =  "T0007", Name = "Website-Zahlung" },
                    new ZahlungsartPaypal { Id =  "T0008", Name = "Portogebühr an den Anbieter" },
                    new ZahlungsartPaypal { Id =  "T0009", Name = "Geschenkgutscheinzahlung" },
                    new ZahlungsartPaypal { Id =  "T0010", Name = "Zahlung für Dritte Auktion" },
                    new ZahlungsartPaypal { Id =  "T0011", Name = "Mobile Zahlung" },
                    new ZahlungsartPaypal { Id =  "T0012", Name = "Virtuelles Terminalzahlung" },
                    new ZahlungsartPaypal { Id =  "T0013", Name = "Spendenzahlung" },
                    new ZahlungsartPaypal { Id =  "T0014", Name = "Rabattzahlungen" },
                    new ZahlungsartPaypal { Id =  "T0015", Name = "Zahlung an Dritte" },
                    new ZahlungsartPaypal { Id =  "T0016", Name = "Rückforderung von Dritten" },
                    new ZahlungsartPaypal { Id =  "T0017", Name = "Übertragung von Geschäft zu Geschäft" },
                    new ZahlungsartPaypal { Id =  "T0018", Name = "PayPal hier Zahlung" },
                    new ZahlungsartPaypal { Id =  "T0019", Name = "Allgemeine instrumentenfinanzierte Zahlung" },
                    new ZahlungsartPaypal { Id =  "T0021", Name = "Kryptowährungszahlung" },
                    new ZahlungsartPaypal { Id =  "T0100", Name = "Allgemeine nicht zahlungsbezogene Gebühr" },
                    new ZahlungsartPaypal { Id =  "T0101", Name = "Website-Zahlungen" },
                    new ZahlungsartPaypal { Id =  "T0102", Name = "Gebühr für Abhebungen von ausländischen Banken" },
                    new ZahlungsartPaypal { Id =  "T0103", Name = "Gebühr für die Auszahlung von WorldLink-Schecks" },
                    new ZahlungsartPaypal { Id =  "T0104", Name = "Gebühr für Massenzahlung" },
                    new ZahlungsartPaypal { Id =  "T0105", Name = "Scheckabhebung" },
                    new ZahlungsartPaypal { Id =  "T0106", Name = "Gebühr für die Bearbeitung von Rückbuchungen" },
                    new ZahlungsartPaypal { Id =  "T0107", Name = "Zahlungsgebuehr" },
                    new ZahlungsartPaypal { Id =  "T0108", Name = "Geldautomatenabhebung" },
                    new ZahlungsartPaypal { Id =  "T0109", Name = "Automatische Abhebung vom Konto" },
                    new ZahlungsartPaypal { Id =  "T0110", Name = "Internationale Kreditkartenabhebung" },
                    new ZahlungsartPaypal { Id =  "T0111", Name = "Garantiegebühr für den Kauf einer Garantie" },
                    new ZahlungsartPaypal { Id =  "T0112", Name = "Gebühr für die Verfallsdaten von Geschenkgutscheinen" },
                    new ZahlungsartPaypal { Id =  "T0113", Name = "Partnergebühr" },
                    new ZahlungsartPaypal { Id =  "T0114", Name = "Gebühr für Streitfälle" },
                    new ZahlungsartPaypal { Id =  "T0200", Name = "Allgemeine Währungsumrechnung" },
                    new ZahlungsartPaypal { Id =  "T0201", Name = "Benutzerinitiierte Währungsumrechnung" },
                    new ZahlungsartPaypal { Id =  "T0202", Name = "Währungsumrechnung" },
                    new ZahlungsartPaypal { Id =  "T0300", Name = "Allgemeine Finanzierung des PayPal-Kontos" },
                    new ZahlungsartPaypal { Id =  "T0301", Name = "Finanzierung des PayPal-Guthabenmanagers" },
                    new ZahlungsartPaypal { Id =  "T0302", Name = "ACH-Finanzierung zur Wiederherstellung des Kontoguthabens" },
                    new ZahlungsartPaypal { Id =  "T0303", Name = "Elektronische Überweisung" },
                    new ZahlungsartPaypal { Id =  "T0400", Name = "Allgemeine Abhebung vom PayPal-Konto" },
                    new ZahlungsartPaypal { Id =  "T0401", Name = "AutoSweep" },
                    new ZahlungsartPaypal { Id =  "T0403", Name = "Von Nutzer eingeleitete Abbuchung" },
                    new ZahlungsartPaypal { Id =  "T0500", Name = "Allgemeine Zahlung mit PayPal-Debitkarte" },
                    new ZahlungsartPaypal { Id =  "T0501", Name = "Virtuelle PayPal-Debitkarte- & Zahlung" },
                    new ZahlungsartPaypal { Id =  "T0600", Name = "Allgemeine Kreditkartenabhebung" },
                    new ZahlungsartPaypal { Id =  "T0700", Name = "Allgemeine Kreditkarteneinzahlung" },
                    new ZahlungsartPaypal { Id =  "T0800", Name = "Allgemeiner Bonus einer Art" },
                    new ZahlungsartPaypal { Id =  "T0900", Name = "Allgemeiner Anreiz oder Einlösung von Gutscheinen" },
                    new ZahlungsartPaypal { Id =  "T1000", Name = "Rechnungszahlungstransaktion" },
                    new ZahlungsartPaypal { Id =  "T1100", Name = "Allgemeine Rückbuchung einer Art" },
                    new ZahlungsartPaypal { Id =  "T1101", Name = "Rückbuchung einer ACH-Abhebung" },
                    new ZahlungsartPaypal { Id =  "T1102", Name = "Rückbuchung einer Zahlung mit Debitkarte" },
                    new ZahlungsartPaypal { Id =  "T1103", Name = "Rückbuchung der Verwendung von Punkten" },
                    new ZahlungsartPaypal { Id =  "T1104", Name = "Rückbuchung einer ACH-Einzahlung" },
                    new ZahlungsartPaypal { Id =  "T1105", Name = "Rückbuchung einer allgemeinen Kontosperre" },
                    new ZahlungsartPaypal { Id =  "T1106", Name = "Zahlungsrückbuchung" },
                    new ZahlungsartPaypal { Id =  "T1107", Name = "Rückzahlung" },
                    new ZahlungsartPaypal { Id =  "T1108", Name = "Rückbuchung von Gebühren" },
                    new ZahlungsartPaypal { Id =  "T1109", Name = "Gebührenrückerstattung" },
                    new ZahlungsartPaypal { Id =  "T1110", Name = "Sperre zur Untersuchung des Streits" },
                    new ZahlungsartPaypal { Id =  "T1111", Name = "Aufhebung der Sperre zur Streitbeilegung" },
                    new ZahlungsartPaypal { Id =  "T1112", Name = "MAM-Rückbuchung" },
                    new ZahlungsartPaypal { Id =  "T1113", Name = "Nicht-referenzielle Gutschriftzahlungen" },
                    new ZahlungsartPaypal { Id =  "T1114", Name = "Rückbuchung einer Sammelzahlung" },
                    new ZahlungsartPaypal { Id =  "T1115", Name = "Rückerstattung einer Sammelzahlung" },
                    new ZahlungsartPaypal { Id =  "T1116", Name = "Rückbuchung" },
                    new ZahlungsartPaypal { Id =  "T1117", Name = "Rückbuchung von Rabatten oder Rückzahlungen" },
                    new ZahlungsartPaypal { Id =  "T1118", Name = "Rückbuchungen für generische Instrumente / Open Wallet (Verkäuferseite)" },
                    new ZahlungsartPaypal { Id =  "T1119", Name = "Rückbuchungen für generische Instrumente / Open Wallet (Käuferseite)" },
                    new ZahlungsartPaypal { Id =  "T1200", Name = "Allgemeine Kontoanpassung" },
                    new ZahlungsartPaypal { Id =  "T1201", Name = "Rückbuchung" },
                    new ZahlungsartPaypal { Id =  "T1202", Name = "Rückbuchung der Rückbuchung" },
                    new ZahlungsartPaypal { Id =  "T1203", Name = "Anpassung der Abschreibung" },
                    new ZahlungsartPaypal { Id =  "T1204", Name = "Anpassung des Anreizes" },
                    new ZahlungsartPaypal { Id =  "T1205", Name = "Rückerstattung der Rückbuchung" },
                    new ZahlungsartPaypal { Id =  "T1207", Name = "Zurückweisung der Rückbuchung durch Gegenüberstellung" },
                    new ZahlungsartPaypal { Id =  "T1208", Name = "Rückbuchungsabsage" },
                    new ZahlungsartPaypal { Id =  "T1300", Name = "Allgemeine Autorisierung" },
                    new ZahlungsartPaypal { Id =  "T1301", Name = "Erneute Autorisierung" },
                    new ZahlungsartPaypal { Id =  "T1302", Name = "Aufhebung der Autorisierung" },
                    new ZahlungsartPaypal { Id =  "T1400", Name = "Allgemeine Dividende" },
                    new ZahlungsartPaypal { Id =  "T1500", Name = "Allgemeine temporäre Sperre einer Art" },
                    new ZahlungsartPaypal { Id =  "T1501", Name = "Kontosperre für offene Autorisierung" },
                    new ZahlungsartPaypal { Id =  "T1502", Name = "Kontosperre für ACH-Einzahlung" },
                    new ZahlungsartPaypal { Id =  "T1503", Name = "Temporäre Sperre des verfügbaren Guthabens" },
                    new ZahlungsartPaypal { Id =  "T1600", Name = "Einzahlung von Käuferkrediten bei PayPal" },
                    new ZahlungsartPaypal { Id =  "T1601", Name = "BML-Gutschrift" },
                    new ZahlungsartPaypal { Id =  "T1602", Name = "Zahlung aus Käuferkrediten" },
                    new ZahlungsartPaypal { Id =  "T1603", Name = "Abhebung der Zahlung für Käuferkredite" },
                    new ZahlungsartPaypal { Id =  "T1700", Name = "Allgemeine Abhebung zu einer nicht-banking Institution." },
                    new ZahlungsartPaypal { Id =  "T1701", Name = "WorldLink-Abhebung" },
                    new ZahlungsartPaypal { Id =  "T1800", Name = "Allgemeine Rückzahlung der Käuferkreditzahlung" },
                    new ZahlungsartPaypal { Id =  "T1801", Name = "BML-Abhebung" },
                    new ZahlungsartPaypal { Id =  "T1900", Name = "Allgemeine Anpassung ohne geschäftliche Ereignisse" },
                    new ZahlungsartPaypal { Id =  "T2000", Name = "Allgemeine interne Kontoübertragung" },
                    new ZahlungsartPaypal { Id =  "T2001", Name = "Abgleich der Abwicklungen" },
                    new ZahlungsartPaypal { Id =  "T2002", Name = "Übertragung von Geldern aus dem Arbeitgeber" },
                    new ZahlungsartPaypal { Id =  "T2003", Name = "Übertragung zu externen Buchhaltungen." },
                    new ZahlungsartPaypal { Id =  "T2004", Name = "Finanzierung von Forderungen" },
                    new ZahlungsartPaypal { Id =  "T2101", Name = "Allgemeine Sperre" },
                    new ZahlungsartPaypal { Id =  "T2102", Name = "Allgemeine Freigabe der Sperre" },
                    new ZahlungsartPaypal { Id =  "T2103", Name = "Reserve-Sperre" },
                    new ZahlungsartPaypal { Id =  "T2104", Name = "Freigabe der Reserve" },
                    new ZahlungsartPaypal { Id =  "T2105", Name = "Zahlungsüberprüfungssperre" },
                    new ZahlungsartPaypal { Id =  "T2106", Name = "Freigabe der Zahlungsüberprüfung" },
                    new ZahlungsartPaypal { Id =  "T2107", Name = "Zahlungssperre" },
                    new ZahlungsartPaypal { Id =  "T2108", Name = "Freigabe der Zahlungssperre" },
                    new ZahlungsartPaypal { Id =  "T2109", Name = "Kauf von Geschenkgutscheinen" },
                    new ZahlungsartPaypal { Id =  "T2110", Name = "Einlösung von Geschenkgutscheinen" },
                    new ZahlungsartPaypal { Id =  "T2111", Name = "Fonds noch nicht verfügbar" },
                    new ZahlungsartPaypal { Id =  "T2112", Name = "Fonds verfügbar" },
                    new ZahlungsartPaypal { Id =  "T2113", Name = "Gesperrte Zahlungen" },
                    new ZahlungsartPaypal { Id =  "T2201", Name = "Übertragung zu und von einem kreditkartengebundenen eingeschränkten Guthaben" },
                    new ZahlungsartPaypal { Id =  "T3000", Name = "Transaktion des generischen Instruments / Open Wallet" },
                    new ZahlungsartPaypal { Id =  "T5000", Name = "Verschobene Ausschüttung" },
                    new ZahlungsartPaypal { Id =  "T5001", Name = "Verzögerte Ausschüttung" },
                    new ZahlungsartPaypal { Id =  "T9700", Name = "Forderungen für den Versand" },
                    new ZahlungsartPaypal { Id =  "T9701", Name = "Schuldige Gelder" },
                    new ZahlungsartPaypal { Id =  "T9702", Name = "Forderungen" },
                    new ZahlungsartPaypal { Id =  "T9800", Name = "Nur Anzeige-Transaktion" },
                    new ZahlungsartPaypal { Id =  "T9900", Name = "Sonstiges" }
                };
            }
        }
    }
}
