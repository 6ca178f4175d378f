/*
 * Data carriers for comparing two billing runs, old against new. They hold the totals, per-tenant
 * differences with projected positions, exceptions found in only one run or changed in quantity,
 * and tenants blocked in only one run. The only values computed here are the deltas;
 * IdentischesErgebnis is taken as passed rather than derived from the other members. Null lists
 * become empty lists, but Gesamt is stored as passed.
 */
using System.Collections.Generic;

namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    public sealed class AbweichungsErgebnis
    {
        public GesamtAbweichung Gesamt { get; }
        public List<MandantAbweichung> JeMandant { get; }
        public List<AbrechnungsAusnahme> AusnahmenNurAlt { get; }
        public List<AbrechnungsAusnahme> AusnahmenNurNeu { get; }

        /// <summary>Dieselbe Situation (Mandant, Grund, Zählerthema), aber die Menge liegt in beiden Läufen anders.</summary>
        public List<AusnahmeAenderung> AusnahmenGeaendert { get; }

        public List<string> BlockierteNurAlt { get; }
        public List<string> BlockierteNurNeu { get; }

        /// <summary>
        /// Alt und Neu liefern dasselbe Ergebnis.
        /// </summary>
        public bool IdentischesErgebnis { get; }

        public AbweichungsErgebnis(
            GesamtAbweichung gesamt,
            List<MandantAbweichung> jeMandant,
            List<AbrechnungsAusnahme> ausnahmenNurAlt,
            List<AbrechnungsAusnahme> ausnahmenNurNeu,
            List<AusnahmeAenderung> ausnahmenGeaendert,
            List<string> blockierteNurAlt,
            List<string> blockierteNurNeu,
            bool identischesErgebnis)
        {
            Gesamt               = gesamt;
            JeMandant            = jeMandant            ?? new List<MandantAbweichung>();
            AusnahmenNurAlt      = ausnahmenNurAlt      ?? new List<AbrechnungsAusnahme>();
            AusnahmenNurNeu      = ausnahmenNurNeu      ?? new List<AbrechnungsAusnahme>();
            AusnahmenGeaendert   = ausnahmenGeaendert   ?? new List<AusnahmeAenderung>();
            BlockierteNurAlt     = blockierteNurAlt     ?? new List<string>();
            BlockierteNurNeu     = blockierteNurNeu     ?? new List<string>();
            IdentischesErgebnis  = identischesErgebnis;
        }
    }

    public sealed class GesamtAbweichung
    {
        /// <summary>Gesamtsumme über alle Mandanten.</summary>
        public decimal NettoAlt { get; }
        public decimal NettoNeu { get; }

        public decimal Delta { get; }
        /// <summary>
        /// Any difference counts, cents included: old 100.00 and new 100.01 give Delta 0.01 and
        /// Abweichend true.
        /// </summary>
        public bool Abweichend => Delta != 0m;

        public GesamtAbweichung(decimal nettoAlt, decimal nettoNeu)
        {
            NettoAlt = nettoAlt;
            NettoNeu = nettoNeu;
            // Delta is new minus old, so a cheaper new run is negative: old 120, new 100 gives
            // -20.
            Delta = nettoNeu - nettoAlt;
        }
    }

    public sealed class MandantAbweichung
    {
        public string KundenNummer { get; }
        public string Kurzbezeichnung { get; }
        public decimal NettoAlt { get; }
        public decimal NettoNeu { get; }
        public decimal Delta { get; }
        public MandantEinordnung Einordnung { get; }

        public List<PositionsProjektion> PositionenAlt { get; }
        public List<PositionsProjektion> PositionenNeu { get; }

        public MandantAbweichung(
            string kundenNummer,
            string kurzbezeichnung,
            decimal nettoAlt,
            decimal nettoNeu,
            MandantEinordnung einordnung,
            List<PositionsProjektion> positionenAlt,
            List<PositionsProjektion> positionenNeu)
        {
            // Missing tenant numbers and names become empty strings, so display and matching need
            // no null checks.
            KundenNummer    = kundenNummer    ?? string.Empty;
            Kurzbezeichnung = kurzbezeichnung ?? string.Empty;
            NettoAlt        = nettoAlt;
            NettoNeu        = nettoNeu;
            // Same sign convention as the total: a positive value means the new run bills this
            // tenant more.
            Delta           = nettoNeu - nettoAlt;
            Einordnung      = einordnung;
            PositionenAlt   = positionenAlt ?? new List<PositionsProjektion>();
            PositionenNeu   = positionenNeu ?? new List<PositionsProjektion>();
        }
    }

    /// <summary>
    /// Kein PDF, kein XML — nur was berechnet würde.
    /// </summary>
    public sealed class PositionsProjektion
    {
        public string Bezeichnung { get; }
        public decimal Anzahl { get; }
        public decimal Nettopreis { get; }
        public decimal GesamtNettobetrag { get; }

        public PositionsProjektion(string bezeichnung, decimal anzahl, decimal nettopreis, decimal gesamtNettobetrag)
        {
            Bezeichnung       = bezeichnung ?? string.Empty;
            Anzahl            = anzahl;
            Nettopreis        = nettopreis;
            GesamtNettobetrag = gesamtNettobetrag;
        }
    }

    public sealed class AusnahmeAenderung
    {
        public AbrechnungsAusnahme Alt { get; }
        public AbrechnungsAusnahme Neu { get; }

        /// <summary>
        /// These members read from Alt only, so an instance built with a null Alt throws on access.
        /// </summary>
        public AusnahmeGrund Grund => Alt.Grund;
        public string KundenNummer => Alt.KundenNummer;
        public long? ZaehlerThemenId => Alt.ZaehlerThemenId;
        public Zielposition? Zielposition => Alt.Zielposition;

        public AusnahmeAenderung(AbrechnungsAusnahme alt, AbrechnungsAusnahme neu) { Alt = alt; Neu = neu; }
    }
}
