/*
 * Holds the DATEV header line as typed fields. Format identifiers and most options are enums,
 * while dates and free text are strings. Header appears both in Container and, as DatevHeader, in
 * ContainerBase. BelegIndex describes one document of the index and receives a fresh Guid when
 * created.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Datev
{
    /// <summary>
    /// Kopfzeile einer DATEV-Datei (EXTF/DTVF), Felder in der Reihenfolge des Formats
    /// </summary>
    public class Header
    {
        public DatevFormat Kennzeichen { get; set; }
        public int Versionsnummer { get; set; }
        public DatevFormatkategorie Formatkategorie { get; set; }
        public DatevFormatName Formatname { get; set; }
        public DatevFormatversion Formatversion { get; set; }
        /// <summary>
        /// Dates are strings here, so their format is set by whoever fills them, not by this class.
        /// </summary>
        public string ErzeugtAm { get; set; } = string.Empty;
        public string Importiert { get; set; } = string.Empty;
        public string Herkunft { get; set; } = string.Empty;
        public string ExportiertVon { get; set; } = string.Empty;
        public string ImportiertVon { get; set; } = string.Empty;
        /// <summary>
        /// Beraternummer is an int but Mandantennummer is a string, so only the latter keeps
        /// leading zeros.
        /// </summary>
        public int Beraternummer { get; set; }
        public string Mandantennummer { get; set; } = string.Empty;
        public string WirtschaftsjahrBeginn { get; set; } = string.Empty;
        /// <summary>
        /// An int that is 0 until set, and nothing in this class checks it against the account
        /// strings of the booking rows.
        /// </summary>
        public int Sachkontenlaenge { get; set; }
        public string DatumVon { get; set; } = string.Empty;
        public string DatumBis { get; set; } = string.Empty;
        public string Bezeichnung { get; set; } = string.Empty;
        public string DiktatKuerzel { get; set; } = string.Empty;
        public DatevBuchungstypHeader Buchungstyp { get; set; }
        public DatevRechnungsLegungszweck Rechnungslegungszweck { get; set; }
        public DatevFestschreibung Festschreibung { get; set; }
        public DatevWaehrung Waehrung { get; set; }
        /// <summary>
        /// The reserved placeholders keep the fields after them in their positions, and they
        /// default to empty strings.
        /// </summary>
        public string Reserviert5 { get; set; } = string.Empty;
        public string Derivatskennzeichen { get; set; } = string.Empty;
        public string Reserviert6 { get; set; } = string.Empty;
        public string Reserviert7 { get; set; } = string.Empty;
        public DatevSachkontenrahmen Sachkontenrahmen { get; set; }
        public string IdDerBranchenloesung { get; set; } = string.Empty;
        public string Reserviert8 { get; set; } = string.Empty;
        public string Reserviert9 { get; set; } = string.Empty;
        public string AnwendungsInformation { get; set; } = string.Empty;
    }

    /// <summary>
    /// Beleg aus dem DATEV-Belegindex (document.xml)
    /// </summary>
    public class BelegIndex
    {
        /// <summary>
        /// NewGuid runs at construction, so each BelegIndex gets its own id. A caller or
        /// deserializer that sets Guid replaces it.
        /// </summary>
        public System.Guid Guid { get; set; } = System.Guid.NewGuid();
        public string BelegName { get; set; } = string.Empty;
        public string QuellDateiname { get; set; } = string.Empty;
    }
}
