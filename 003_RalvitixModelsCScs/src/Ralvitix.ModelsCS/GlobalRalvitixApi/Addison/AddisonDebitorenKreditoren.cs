/*
 * Describes one person account for the ADDISON KONTO record as flat string fields. Each field
 * carries its import column name and a position number in a Display attribute. Every field
 * defaults to an empty string, so an unfilled field is never null. The Datev Container collects
 * these in its AddisonDebitorenKreditoren list.
 */
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    /// <summary>
    /// Personenkonto (Debitor/Kreditor) für den ADDISON-Import, Felder wie im Import-Format (KONTO-Satz)
    /// </summary>
    public class AddisonDebitorenKreditoren
    {
        /// <summary>
        /// The Order values, not the declaration order, give each field's position, and they leave
        /// gaps. For example, BEZEICHNUNG has Order 2 although it is declared after KURZBEZ (5) and
        /// KONTOBEZ (7). Moving a property in the source therefore changes nothing, but changing an
        /// Order number does.
        /// </summary>
        [Display(Name = "SATZART", Order = 0)]
        public string Satzart { get; set; } = string.Empty;
        [Display(Name = "KONTO", Order = 1)]
        public string KONTO { get; set; } = string.Empty;
        [Display(Name = "KURZBEZ", Order = 5)]
        public string KURZBEZ { get; set; } = string.Empty;
        [Display(Name = "KONTOBEZ", Order = 7)]
        public string KONTOBEZ { get; set; } = string.Empty;
        [Display(Name = "BEZEICHNUNG", Order = 2)]
        public string BEZEICHNUNG { get; set; } = string.Empty;
        [Display(Name = "BEZEICHNUNG2", Order = 3)]
        public string BEZEICHNUNG2 { get; set; } = string.Empty;
        [Display(Name = "BEZEICHNUNG3", Order = 4)]
        public string BEZEICHNUNG3 { get; set; } = string.Empty;
        /// <summary>
        /// ANREDE is declared early but has Order 59, so by number it comes after ZAHLUNGSART (24)
        /// and ZAHLSL (57).
        /// </summary>
        [Display(Name = "ANREDE", Order = 59)]
        public string ANREDE { get; set; } = string.Empty;
        [Display(Name = "STRASSE", Order = 9)]
        public string STRASSE { get; set; } = string.Empty;
        [Display(Name = "PLZ", Order = 11)]
        public string PLZ { get; set; } = string.Empty;
        [Display(Name = "ORT", Order = 12)]
        public string ORT { get; set; } = string.Empty;
        /// <summary>
        /// By number, LAND (10) falls between STRASSE (9) and PLZ (11), even though it is declared
        /// after ORT (12).
        /// </summary>
        [Display(Name = "LAND", Order = 10)]
        public string LAND { get; set; } = string.Empty;
        [Display(Name = "EMAIL", Order = 19)]
        public string EMAIL { get; set; } = string.Empty;
        [Display(Name = "TELEFON1", Order = 17)]
        public string TELEFON1 { get; set; } = string.Empty;
        [Display(Name = "TELEFAX", Order = 22)]
        public string TELEFAX { get; set; } = string.Empty;
        [Display(Name = "USTID", Order = 23)]
        public string USTID { get; set; } = string.Empty;
        [Display(Name = "KOSTENART", Order = 6)]
        public string KOSTENART { get; set; } = string.Empty;
        [Display(Name = "ZAHLUNGSART", Order = 24)]
        public string ZAHLUNGSART { get; set; } = string.Empty;
        [Display(Name = "ZAHLSL", Order = 57)]
        public string ZAHLSL { get; set; } = string.Empty;
        /// <summary>
        /// IBAN1 (86) and SWIFT1 (89) carry the highest Order values of the class.
        /// </summary>
        [Display(Name = "IBAN1", Order = 86)]
        public string IBAN1 { get; set; } = string.Empty;
        [Display(Name = "SWIFT1", Order = 89)]
        public string SWIFT1 { get; set; } = string.Empty;
        /// <summary>
        /// This property has no Display attribute, so it has neither a column name nor an Order,
        /// and any code that reads those attributes finds nothing here.
        /// </summary>
        public string BUCHUNGSDATUMTAG { get; set; } = string.Empty;
    }
}
