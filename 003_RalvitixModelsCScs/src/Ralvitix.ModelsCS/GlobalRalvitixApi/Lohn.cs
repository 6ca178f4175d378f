/*
 * Declares data-only shapes for wage types, wage lists, personnel-form parameters and first
 * employee data, split over two namespaces so the Mitarbeiter classes sit in their own
 * sub-namespace. None of them has behaviour. Every string property starts as an empty string, so a
 * freshly created object holds no null text.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class Lohnart
    {
        public long Id { get; set; }
        public int Nummer { get; set; }
        public string Bezeichnung { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public string Konto { get; set; } = string.Empty;
        /// <summary>
        /// Decimal, so the amount keeps exact base-ten digits instead of binary floating-point
        /// rounding.
        /// </summary>
        public decimal AbrufBetrag { get; set; }
    }

    public class LohnListeApiReturn
    {
        public long Id { get; set; }
        public long FirmenKundenId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Bemerkung { get; set; } = string.Empty;
    }
}

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Mitarbeiter
{
    public class PersonalbogenParameter
    {
        public long Id { get; set; }
        public long StandardSoftwareId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string EigenschaftenName { get; set; } = string.Empty;
        public bool InitParameterArbeitnehmer { get; set; }
        public bool PflichtArbeitnehmer { get; set; }
        public bool PflichtArbeitgeber { get; set; }
        public string Notizen { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class MitarbeiterErsteDaten
    {
        public long FirmenId { get; set; }
        public string FirmenKundenNummer { get; set; } = string.Empty;
        public string Vorname { get; set; } = string.Empty;
        public string Nachname { get; set; } = string.Empty;
        public string Mail { get; set; } = string.Empty;
    }
}
