// Stand-in for the ADDISON COM interop (Interop.AddisonLohn.dll, AddisonLohn.Lohn/LohnClass: staff list) — NOT the real ADDISON.
// Used late-bound (dynamic) by Ralvitix.LogikCS.KlientSoftware.Addison.Personal (ZenvaNex/.../Addison.cs) through LohnClass,
// and statically by 002 Ralvitix.AddisonToKK (Personal, Lohn) through Lohn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AddisonStub.Daten;

namespace AddisonLohn
{
    /// <summary>Lohn project of one Mandant: AttachMandantenNr, then Personal (DoPersonalImport: Lohn.cs).</summary>
    public partial class Lohn
    {
        private PersonalListe _personal = new(new List<Personal>());

        /// <summary>The attached Mandant number (0 = none).</summary>
        public int m_MandantenNr { get; private set; }

        /// <summary>Attaches the Mandant. Throws for an unknown Mandant or one without Lohn (Personal is then empty).</summary>
        public void AttachMandantenNr(int mandantenNr)
        {
            m_MandantenNr = 0;
            _personal = new PersonalListe(new List<Personal>());
            var m = Datenbestand.Laden().Mandanten.FirstOrDefault(x => x.MandantenNr == mandantenNr)
                ?? throw new InvalidOperationException($"ADDISON stand-in (AddisonLohn): Mandant {mandantenNr} not found.");
            if (!m.Lohn)
                throw new InvalidOperationException($"ADDISON stand-in (AddisonLohn): Mandant {mandantenNr} has no Lohn project.");
            m_MandantenNr = mandantenNr;
            var firma = m.LohnFirmenNr ?? m.MandantenNr;
            _personal = new PersonalListe((m.Personal ?? new())
                .OrderBy(p => p.Nummer)
                .Select(p => new Personal(mandantenNr, p.FirmenNr ?? firma, (int)p.Nummer, p.Name ?? "", p.Vorname ?? ""))
                .ToList());
        }

        /// <summary>Staff of the attached Mandant (Count property + foreach).</summary>
        public PersonalListe Personal => _personal;
    }

    /// <summary>Coclass name: the same object as <see cref="Lohn"/> (late-bound callers create "AddisonLohn.LohnClass").</summary>
    public class LohnClass : Lohn
    {
    }

    /// <summary>Staff collection; Count is a property here (as the caller uses it).</summary>
    public class PersonalListe : IEnumerable<Personal>
    {
        private readonly List<Personal> _liste;

        internal PersonalListe(List<Personal> liste) => _liste = liste;

        public int Count => _liste.Count;

        public IEnumerator<Personal> GetEnumerator() => _liste.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>One employee.</summary>
    public class Personal
    {
        private readonly int _mandantenNr;

        internal Personal(int mandantenNr, int firmenNr, int nummer, string name, string vorname)
        {
            _mandantenNr = mandantenNr;
            FirmenNr = firmenNr;
            Nummer = nummer;
            Name = name;
            Vorname = vorname;
        }

        public int FirmenNr { get; }
        public int Nummer { get; }
        /// <summary>Id of the employee; the stand-in has no own ids and gives the personnel number.</summary>
        public int Id => Nummer;
        /// <summary>Surname.</summary>
        public string Name { get; }
        public string Vorname { get; }

        /// <summary>
        /// Version of the employee for the month of <paramref name="monat"/> (read fresh from addison.json), or null.
        /// A month has a version when the employee has Lohnbewegungen in it; an employee without any Lohnbewegungen
        /// has one in every month. <paramref name="version"/> is not evaluated (0 = latest).
        /// </summary>
        public PersonalVersion? this[DateTime monat, int version]
        {
            get
            {
                var m = Datenbestand.Laden().Mandanten.FirstOrDefault(x => x.MandantenNr == _mandantenNr);
                var p = m?.Personal?.FirstOrDefault(x => x.Nummer == Nummer);
                if (p == null) return null;
                var alle = p.Lohnbewegungen ?? new List<LohnbewegungDaten>();
                var imMonat = alle.Where(b => b.Monat.Year == monat.Year && b.Monat.Month == monat.Month).ToList();
                if (alle.Count > 0 && imMonat.Count == 0) return null;
                return new PersonalVersion(new DateTime(monat.Year, monat.Month, 1), p, imMonat);
            }
        }
    }
}
