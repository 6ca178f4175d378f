/*
 * Defines flat export rows and a property attribute that carries a CSV column header.
 * CsvColumnNameAttribute stores a header text that code can read back through reflection, and
 * KlasseFuerCsvExport marks most of its properties with headers containing spaces and umlauts that
 * differ from the property names. Several properties, such as the dates, Zahlart, Lagerplatz,
 * Plattform, Rechnungsnummer and Bestellnummer, carry no attribute, so a reader of headers finds
 * no name for them. Dates and most texts are strings initialized to empty, so an unfilled row
 * reads as empty fields rather than null.
 */
using System;

namespace Ralvitix.ModelsCS.Tools.Billbee
{
    /// <summary>
    /// Groups the attribute and the export row class; it has no members of its own.
    /// </summary>
    public class Ergebnisliste
    {
        /// <summary>
        /// May be put only on properties, at most once per property, and is not inherited by
        /// overriding properties.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
        public class CsvColumnNameAttribute : Attribute
        {
            // This is a positional argument

            public string ColumnName { get; }

            /// <summary>
            /// Stores the header exactly as passed; nothing checks it for null or duplicates across
            /// properties.
            /// </summary>
            public CsvColumnNameAttribute(string columnName)
            {
                ColumnName = columnName;
            }

            /// <summary>
            /// Nested inside the attribute class, so outside code names it
            /// Ergebnisliste.CsvColumnNameAttribute.Zahlungsart; it pairs an int Id with a Name.
            /// </summary>
            public class Zahlungsart
            {
                public int Id
                {
                    get;
                    set;
                }
                public string Name
                {
                    get;
                    set;
                }
            }
        }

        /// <summary>
        /// One flat export row; amounts are float except Ust_Betrag1, which is decimal like the
        /// rounded result of Orderitem.GetFormattedUstBetrag1.
        /// </summary>
        public class KlasseFuerCsvExport
        {
            #region Nötige Daten

            /// <summary>
            /// Column headers keep spaces and dots, for example "Gesamtpreis netto", which could
            /// never be a property name.
            /// </summary>
            [CsvColumnName("Gesamtpreis netto")]
            public float Gesamtpreis_netto
            {
                get;
                set;
            }
            [CsvColumnName("USt. Satz 1")]
            public float Ust_Satz1
            {
                get;
                set;
            }
            [CsvColumnName("Ust. Betrag 1")]
            public decimal Ust_Betrag1
            {
                get;
                set;
            }
            [CsvColumnName("Gesamtpreis brutto")]
            public float Gesamtpreis_brutto
            {
                get;
                set;
            }
            [CsvColumnName("Versandkosten brutto")]
            public float Versandkosten_brutto
            {
                get;
                set;
            }


            /// <summary>
            /// Dates are held as text, so any date formatting happens before assignment; an unset
            /// date reads as empty.
            /// </summary>
            public string Auftragsdatum
            {
                get;
                set;
            } = string.Empty;
            public string Rechnungsdatum
            {
                get;
                set;
            } = string.Empty;
            public string Zahldatum
            {
                get;
                set;
            } = string.Empty;
            /// <summary>
            /// Nullable but initialized to 0f, so an untouched row shows 0 and only an explicit
            /// null assignment makes it null.
            /// </summary>
            public float? Gewicht
            {
                get;
                set;
            } = 0f;
            [CsvColumnName("Rechnungsadresse Ländercode")]
            public string Rechnungsadresse_Laendercode
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Währung")]
            public string Waehrung
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Lieferadresse Ländercode")]
            public string Lieferadresse_Laendercode
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Status Name")]
            public string Status_Name
            {
                get;
                set;
            } = string.Empty;
            /// <summary>
            /// Text here, while Daten.Zahlart is the raw integer id.
            /// </summary>
            public string Zahlart
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("USt.Id / VAT Id des Käufers(in Bestellung)")]
            public string UstIdVatIDdesKaeufers
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Kunde USt.ID")]
            public string Kunde_UstId
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Rechnungsadresse Zusatz")]
            public string Rechnungsadresse_Zusatz
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Rechnungsadresse Name")]
            public string Rechnungsadresse_Name
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Rechnungsadresse PLZ")]
            public string Rechnungsadresse_Plz
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Rechnungsadresse Bundesland")]
            public string Rechnungsadresse_Bundesland
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Rechnungsadresse Stadt")]
            public string Rechnungsadresse_Stadt
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Lieferadresse Bundesland")]
            public string Lieferadresse_Bundesland
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Lieferadresse Firma")]
            public string Lieferadresse_Firma
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Lieferadresse Land")]
            public string Lieferadresse_Land
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Lieferadresse Zusatz")]
            public string Lieferadresse_Zusatz
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Lieferadresse Strasse und Nummer")]
            public string Lieferadresse_Strasse_und_Nummer
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Lieferadresse Stadt")]
            public string Lieferadresse_Stadt
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Lieferadresse PLZ")]
            public string Lieferadresse_Plz
            {
                get;
                set;
            } = string.Empty;
            /// <summary>
            /// The only string property with a non-empty default; rows keep "DE" unless set.
            /// </summary>
            public string Lagerplatz
            {
                get;
                set;
            } = "DE";
            [CsvColumnName("Lieferadresse Name")]
            public string Lieferadresse_Name
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Rechnungsadresse Land")]
            public string Rechnungsadresse_Land
            {
                get;
                set;
            } = string.Empty;
            public string Plattform
            {
                get;
                set;
            } = string.Empty;
            public string Rechnungsnummer
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Rechnungsadresse Firma")]
            public string Rechnungsadresse_Firma
            {
                get;
                set;
            } = string.Empty;
            [CsvColumnName("Rechnungsadresse Strasse und Nummer")]
            public string Rechnungsadresse_Strasse_und_Nummer
            {
                get;
                set;
            } = string.Empty;
            public string Bestellnummer
            {
                get;
                set;
            } = string.Empty;

            #endregion
        }
    }
}
