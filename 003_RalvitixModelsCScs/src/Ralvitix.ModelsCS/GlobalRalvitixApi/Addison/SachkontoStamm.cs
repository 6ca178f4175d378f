/*
 * Holds one account record with the same key and company fields as DebitorKreditor but no address,
 * bank or amount data. Strings default to empty, and LetzteAktualisierung reads DateTime.MinValue
 * until assigned.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    public class SachkontoStamm
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long FirmenKundenId { get; set; }
        public string FirmenNr { get; set; } = string.Empty;
        public string KundenNummer { get; set; } = string.Empty;
        public string KontoNummer { get; set; } = string.Empty;
        public string Bezeichnung { get; set; } = string.Empty;
        public string Kurzbezeichnung { get; set; } = string.Empty;
        public string ZielKonto { get; set; } = string.Empty;
        public DateTime LetzteAktualisierung { get; set; }
    }
}
