/*
 * Collects small master-table shapes: address kinds, operating systems, industries, booking keys,
 * file kinds, license modules, help texts, text blocks, and support tickets with their themes.
 * They have no behaviour and are filled field by field, and every string field starts as an empty
 * string.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class AdressArt
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Kuerzel { get; set; } = string.Empty;
        /// <summary>
        /// A second abbreviation next to Kuerzel; both start empty and are set independently.
        /// </summary>
        public string KuerzelRechnung { get; set; } = string.Empty;
    }

    public class Betriebssystem
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class Branche
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public bool IstSofortmeldungspflichtig { get; set; }
        public string Notizen { get; set; } = string.Empty;
    }

    public class Buchungsschluessel
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public int Wert { get; set; }
    }

    public class DateiArtenApiReturn
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Endung { get; set; } = string.Empty;
        public bool IstBeleg { get; set; }
        /// <summary>
        /// Unlike the other Status flags this one is bool?, so a row can report no status at all.
        /// Callers must handle null separately from false.
        /// </summary>
        public bool? Status { get; set; }
    }

    public class LizenzModul
    {
        public long Id { get; set; }
        public long StandardSoftwareId { get; set; }
        public bool IstUniversalSoftware { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public string TextKurz { get; set; } = string.Empty;
        /// <summary>
        /// A decimal amount, whereas Buchungsschluessel.Wert is an int.
        /// </summary>
        public decimal Wert { get; set; }
        public bool IstFuerKundenFreigegeben { get; set; }
        public bool Status { get; set; }
    }

    public class HilfeText
    {
        public long Id { get; set; }
        public long LaenderId { get; set; }
        public string Thema { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
    }

    public class Textbaustein
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        /// <summary>
        /// Nullable, so a text block can have FirmenId set without any FirmenAnwenderId.
        /// </summary>
        public long? FirmenAnwenderId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
    }

    public class SupportTicketsThema
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
    }

    public class SupportTicket
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue when the ticket date is not set.
        /// </summary>
        public DateTime Datum { get; set; }
        public long SupportTicketsThemaId { get; set; }
        public string Text { get; set; } = string.Empty;
        public string Mail { get; set; } = string.Empty;
        public string Telefon { get; set; } = string.Empty;
        public bool Erledigt { get; set; }
    }
}
