/*
 * Models one DATEV person account: a numeric account number, name and address parts, contact data,
 * tax id, bank data and an addressee type.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Datev
{
    public class DebitorenKreditoren
    {
        /// <summary>
        /// An int, unlike the string KONTO of AddisonDebitorenKreditoren, so leading zeros are lost
        /// when converting between the two.
        /// </summary>
        public int Konto { get; set; }
        public string Firma { get; set; } = string.Empty;
        public string Anrede { get; set; } = string.Empty;
        public string Vorname { get; set; } = string.Empty;
        public string Nachname { get; set; } = string.Empty;
        public string Strasse { get; set; } = string.Empty;
        public string Postleitzahl { get; set; } = string.Empty;
        public string Ort { get; set; } = string.Empty;
        public string Land { get; set; } = string.Empty;
        public string EMail { get; set; } = string.Empty;
        public string Telefon { get; set; } = string.Empty;
        public string UStId { get; set; } = string.Empty;
        public string IBAN { get; set; } = string.Empty;
        public string BIC { get; set; } = string.Empty;
        /// <summary>
        /// An enum with no initialiser, so it starts at its zero value.
        /// </summary>
        public Enumerations.DatevAdressatentyp Adressatentyp { get; set; }
    }
}
