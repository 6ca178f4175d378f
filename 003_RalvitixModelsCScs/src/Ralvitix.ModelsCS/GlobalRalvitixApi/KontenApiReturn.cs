/*
 * Models account data: three id-and-name lookups, an account record that refers to them by ids,
 * and an assignment of an account to a firm customer with a validity range. KontenApiReturn adds
 * an optional firm id to the account record. KontenNeuAnlegen inherits the account record and adds
 * nothing.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class Kontenrahmen
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Bezeichnung { get; set; } = string.Empty;
    }

    public class KontoArt
    {
        public long Id { get; set; }
        public string Bezeichnung { get; set; } = string.Empty;
    }

    public class KontoFilter
    {
        public long Id { get; set; }
        public string Bezeichnung { get; set; } = string.Empty;
    }

    public class KontoDatenbank
    {
        public long Id { get; set; }
        public string Bezeichnung { get; set; } = string.Empty;
        public string Kurzbezeichnung { get; set; } = string.Empty;
        /// <summary>
        /// The nullable ids mark optional links; KontenrahmenId is the only non-nullable reference.
        /// </summary>
        public long? UnterkontoId { get; set; }
        public long KontenrahmenId { get; set; }
        public long? KontoArtId { get; set; }
        public long? KontoFilterId { get; set; }
        public long? KontoEigenschaftId { get; set; }
        public int Wert { get; set; }
    }

    public class KontenApiReturn : KontoDatenbank
    {
        public long? FirmenId { get; set; }
    }

    public class KontenNeuAnlegen : KontoDatenbank
    {
    }

    public class KontenEigenschaft
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public long KontoArtId { get; set; }
        /// <summary>
        /// Starts as a new empty KontoArt, so it is never null after construction, and nothing here
        /// keeps it matched to KontoArtId.
        /// </summary>
        public KontoArt KontoArt { get; set; } = new KontoArt();
    }

    public class KontenZuweisung
    {
        public long Id { get; set; }
        public long KontenId { get; set; }
        public long? FirmenId { get; set; }
        public long FirmenKundenId { get; set; }
        public int Wert { get; set; }
        /// <summary>
        /// Both bounds are nullable, so an assignment may have no start date or no end date.
        /// </summary>
        public DateTime? GueltigAb { get; set; }
        public DateTime? GueltigBis { get; set; }
    }
}
