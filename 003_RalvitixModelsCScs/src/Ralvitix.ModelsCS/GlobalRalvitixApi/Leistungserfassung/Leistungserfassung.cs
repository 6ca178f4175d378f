/*
 * Models service records for a firm: objects and service kinds belong to a firm, accounts link to
 * an object, and each Leistung refers to one object and one kind by id. LeistungsErfassung extends
 * a Leistung with the names of its object and kind, so a list can show them without another
 * lookup.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Leistungserfassung
{
    public class Objekt
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Nummer { get; set; } = string.Empty;
        public string Notizen { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class Konto
    {
        public long Id { get; set; }
        /// <summary>
        /// Links the account to an Objekt by id rather than to a firm directly.
        /// </summary>
        public long LeistungserfassungObjekteId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string KontoNummer { get; set; } = string.Empty;
        public string BIG { get; set; } = string.Empty;
        public string ISIN { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class LeistungsArt
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class Leistung
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long ObjektId { get; set; }
        public long LeistungsArtId { get; set; }
        /// <summary>
        /// Not nullable, so an unset date is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Datum { get; set; }
        public decimal Wert { get; set; }
        public string Notiz { get; set; } = string.Empty;
    }

    public class LeistungsErfassung : Leistung
    {
        public string ObjektName { get; set; } = string.Empty;
        public string LeistungsArtName { get; set; } = string.Empty;
    }
}
