using System;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Abrechnung per Mengenstaffel: die Menge wird der kleinsten Staffel zugeordnet, die sie nicht ueberschreitet;
    /// uebersteigt sie auch die groesste Staffel, zaehlt diese.
    ///
    /// Liegt die Menge zwischen zwei Staffeln, zaehlt die groessere. Eine Menge von null erzeugt keine Position.
    /// </summary>
    public sealed class PackageTierRegel : IPreisRegel
    {
        /// <summary>
        /// The caller's list is stored as is, so later changes to it change the prices this rule
        /// returns.
        /// </summary>
        private readonly List<PreislistenZeile> _zeilen;
        private readonly string _mengeneinheit;

        public string Bezeichnung { get; }

        public PackageTierRegel(List<PreislistenZeile> zeilen, string bezeichnung, string mengeneinheit)
        {
            // An empty list is rejected here because Max in GroessteStaffelmenge would throw on it
            // and FindeZeile needs at least one row.
            if (zeilen == null || zeilen.Count == 0)
                throw new ArgumentException("Eine Staffel ohne Zeilen ist keine gültige Preisregel.", nameof(zeilen));
            _zeilen = zeilen;
            _mengeneinheit = mengeneinheit ?? string.Empty;
            Bezeichnung = bezeichnung ?? string.Empty;
        }

        /// <summary>
        /// Die groesste Staffelmenge, ab der der Ueberhang zaehlt.
        /// </summary>
        public int GroessteStaffelmenge
        {
            get { return _zeilen.Max(x => x.Anzahl); }
        }

        /// <summary>
        /// Liefert null fuer eine Menge kleiner oder gleich null (kein Zaehlerwert, keine Position).
        /// </summary>
        public PreisRegelErgebnis Berechne(decimal menge)
        {
            // Zero or negative quantities return null, so no position is created.
            if (menge <= 0m) return null;

            PreislistenZeile zeile = FindeZeile(menge);
            // The package is billed once at the row price, whatever the quantity. With rows 100 →
            // 50 and 500 → 200, a quantity of 250 picks row 500 and totals 200.
            return new PreisRegelErgebnis(
                menge: menge,
                anzahl: 1m,
                einzelpreis: zeile.Preis,
                bezeichnung: Bezeichnung + " (Staffel bis " + zeile.Anzahl.ToString("N0") + ")",
                beschreibung: (menge.ToString("N0") + " " + _mengeneinheit).Trim());
        }

        private PreislistenZeile FindeZeile(decimal menge)
        {
            int groessteMenge = GroessteStaffelmenge;
            // Above the largest tier, its price is charged once: 700 against a largest tier of 500
            // costs the same as 500.
            if (menge > groessteMenge)
            {
                // Ueberhang: zum Preis der groessten Staffel.
                return _zeilen.First(x => x.Anzahl == groessteMenge);
            }

            // Menge zwischen zwei Staffeln: die kleinste Staffel, die die Menge deckt.
            int passendeMenge = _zeilen.Where(x => x.Anzahl >= menge).Min(x => x.Anzahl);
            // A fractional quantity such as 100.5 moves up to the next tier above 100. With
            // duplicate Anzahl values, the earliest row in the list wins.
            return _zeilen.First(x => x.Anzahl == passendeMenge);
        }
    }
}
