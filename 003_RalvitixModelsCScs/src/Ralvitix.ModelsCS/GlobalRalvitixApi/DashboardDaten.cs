/*
 * Plain data classes with no logic: DashboardDaten bundles three lists, while MonatsSummary,
 * MandantenRanking and AbrechnungsMonat carry integer counts, either per Jahr and Monat or per
 * FirmenKundenId.
 */
using System;
using System.Collections.Generic;
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Each list is created empty at construction, so reading Count or iterating a new instance
    /// needs no null check.
    /// </summary>
    public class DashboardDaten
    {
        // 1. Zähler
        public List<ZaehlerDatenReturn> Zaehler { get; set; } = new List<ZaehlerDatenReturn>();

        // 2. Neue Mandanten
        public List<FirmenKundenApiReturn> Mandanten { get; set; } = new List<FirmenKundenApiReturn>();

        // 3. Themen
        public List<ZaehlerThema> Themen { get; set; } = new List<ZaehlerThema>();
    }
    public class MonatsSummary
    {
        public int Jahr { get; set; }
        public int Monat { get; set; }
        public int Buchungen { get; set; }
        public int Belege { get; set; }
    }
    public class MandantenRanking
    {
        public long FirmenKundenId { get; set; }
        public string KundenNummer { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public int BuchungenGesamt { get; set; }
        public int BelegeGesamt { get; set; }
        /// <summary>
        /// This is nullable, so null can mean no recorded value, unlike the counts, which default
        /// to 0.
        /// </summary>
        public DateTime? LetzteAktivitaet { get; set; }
    }
    public class AbrechnungsMonat
    {
        public int Jahr { get; set; }
        public int Monat { get; set; }
        public int Abgerechnet { get; set; }
        public int NichtAbgerechnet { get; set; }
    }
}
