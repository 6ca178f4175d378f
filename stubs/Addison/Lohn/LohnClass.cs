// Stand-in for the ADDISON COM interop (Interop.AddisonLohn.dll, AddisonLohn.LohnClass: staff list) — NOT the real ADDISON.
// Used late-bound (dynamic) by Ralvitix.LogikCS.KlientSoftware.Addison.Personal (ZenvaNex/.../Addison.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AddisonStub.Daten;

namespace AddisonLohn
{
    /// <summary>Lohn project of one Mandant: AttachMandantenNr, then Personal.</summary>
    public class LohnClass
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
                .Select(p => new Personal(p.FirmenNr ?? firma, p.Nummer, p.Name ?? "", p.Vorname ?? ""))
                .ToList());
        }

        /// <summary>Staff of the attached Mandant (Count property + foreach).</summary>
        public PersonalListe Personal => _personal;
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
        internal Personal(int firmenNr, long nummer, string name, string vorname)
        {
            FirmenNr = firmenNr;
            Nummer = nummer;
            Name = name;
            Vorname = vorname;
        }

        public int FirmenNr { get; }
        public long Nummer { get; }
        /// <summary>Surname.</summary>
        public string Name { get; }
        public string Vorname { get; }
    }
}
