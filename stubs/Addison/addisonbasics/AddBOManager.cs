// Stand-in for the ADDISON COM interop (Interop.addisonbasics.dll, namespace addisonbasics: AddBOManager, AddMandant, ...) — NOT the real ADDISON.
// Bound at compile time (static) by 002 Ralvitix.AddisonToKK (AddisonBaseConnect and its subclasses).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AddisonStub.Daten;

namespace addisonbasics
{
    /// <summary>Business-object manager as the static callers see it (properties where the dynamic ABasic stand-in has methods).</summary>
    public interface IAddBOManager
    {
        void ConnectEx(string login, string passwort);
        int IsOpen { get; }
        void Close();
        string OrganisationId { get; }
        AddMandanten GetMandanten { get; }
        AddMandant? get_GetMandant(int mandantenNr);
        AddMandant? this[int mandantenNr] { get; }
    }

    /// <summary>
    /// Business-object manager: connection + access to the Mandanten. A class (not a COM interface),
    /// so <c>new addisonbasics.AddBOManager()</c> works.
    /// </summary>
    public class AddBOManager : IAddBOManager
    {
        private int _isOpen;

        /// <summary>Opens the "connection". No login/password or licence check in the stand-in.</summary>
        public void ConnectEx(string login, string passwort)
        {
            _isOpen = 1;
        }

        /// <summary>1 = connected, 0 = not connected.</summary>
        public int IsOpen => _isOpen;

        public void Close()
        {
            _isOpen = 0;
        }

        /// <summary>OrganisationId from addison.json ("" if not set).</summary>
        public string OrganisationId
        {
            get
            {
                PruefeOffen();
                return Datenbestand.Laden().OrganisationId ?? "";
            }
        }

        /// <summary>All Mandanten (read fresh from addison.json); Count property + foreach.</summary>
        public AddMandanten GetMandanten
        {
            get
            {
                PruefeOffen();
                return new AddMandanten(Datenbestand.Laden().Mandanten.Select(m => new AddMandant(m)).ToList());
            }
        }

        /// <summary>The Mandant with this number, or null if the number is unknown.</summary>
        public AddMandant? get_GetMandant(int mandantenNr)
        {
            PruefeOffen();
            var m = Datenbestand.Laden().Mandanten.FirstOrDefault(x => x.MandantenNr == mandantenNr);
            return m == null ? null : new AddMandant(m);
        }

        /// <summary>Default member: same as <see cref="get_GetMandant"/>.</summary>
        public AddMandant? this[int mandantenNr] => get_GetMandant(mandantenNr);

        private void PruefeOffen()
        {
            if (_isOpen != 1)
                throw new InvalidOperationException("ADDISON stand-in (addisonbasics): not connected (call ConnectEx first).");
        }
    }

    /// <summary>Coclass name used by the older callers (<c>AddBOManager x = new AddBOManagerClass()</c>).</summary>
    public class AddBOManagerClass : AddBOManager
    {
    }

    /// <summary>Collection of Mandanten; Count is a property here (as the static callers use it).</summary>
    public class AddMandanten : IEnumerable<AddMandant>
    {
        private readonly List<AddMandant> _mandanten;

        internal AddMandanten(List<AddMandant> mandanten) => _mandanten = mandanten;

        public int Count => _mandanten.Count;

        public IEnumerator<AddMandant> GetEnumerator() => _mandanten.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IAddMandant
    {
        int m_MandantenNr { get; }
        string m_Kurzname { get; }
        string m_KurzBezeichnung { get; }
        string m_Name { get; }
        string m_Name2 { get; }
        string m_Steuernummer { get; }
        int m_IsAktiv { get; }
        string m_Unternehmensgegenstand { get; }
        AddFirmenMandant m_pFirmenMandant { get; }
        AddAnsprPartnerFachbereich m_pAnsprPartnerFachbereich { get; }
        AddProject? GetFibuProject { get; }
        AddProject? GetLohnProject { get; }
        string get_FreiesFeld(string name);
        void set_FreiesFeld(string name, string wert);
        string this[string name] { get; set; }
    }

    /// <summary>One ADDISON Mandant (client). The m_* fields are read when the object is made; free fields are read/written at once.</summary>
    public class AddMandant : IAddMandant
    {
        private readonly bool _fibu;
        private readonly bool _lohn;

        internal AddMandant(MandantDaten d)
        {
            m_MandantenNr = d.MandantenNr;
            m_Kurzname = d.Kurzname ?? "";
            m_KurzBezeichnung = d.KurzBezeichnung ?? "";
            m_Name = d.Name ?? "";
            m_Name2 = d.Name2 ?? "";
            m_Steuernummer = d.Steuernummer ?? "";
            m_IsAktiv = d.Aktiv ? 1 : 0;
            m_Unternehmensgegenstand = d.Unternehmensgegenstand ?? "";
            m_pFirmenMandant = new AddFirmenMandant(d.Email ?? "", d.Staat ?? "");
            m_pAnsprPartnerFachbereich = new AddAnsprPartnerFachbereich(d.Ansprechpartner ?? new AnsprechpartnerDaten());
            _fibu = d.Fibu;
            _lohn = d.Lohn;
        }

        public int m_MandantenNr { get; }
        public string m_Kurzname { get; }
        public string m_KurzBezeichnung { get; }
        public string m_Name { get; }
        public string m_Name2 { get; }
        public string m_Steuernummer { get; }
        /// <summary>1 = active, 0 = inactive.</summary>
        public int m_IsAktiv { get; }
        public string m_Unternehmensgegenstand { get; }
        public AddFirmenMandant m_pFirmenMandant { get; }
        public AddAnsprPartnerFachbereich m_pAnsprPartnerFachbereich { get; }

        /// <summary>Non-null when the Mandant has a Fibu (a property, as the static callers use it).</summary>
        public AddProject? GetFibuProject => _fibu ? new AddProject(m_MandantenNr, "FIBU") : null;

        /// <summary>Non-null when the Mandant has a Lohn (a property, as the static callers use it).</summary>
        public AddProject? GetLohnProject => _lohn ? new AddProject(m_MandantenNr, "LOHN") : null;

        /// <summary>Value of the free field <paramref name="name"/> from addison.json ("" if not set).</summary>
        public string get_FreiesFeld(string name)
        {
            var m = Datenbestand.Laden().Mandanten.FirstOrDefault(x => x.MandantenNr == m_MandantenNr);
            return m?.FreieFelder != null && m.FreieFelder.TryGetValue(name, out var wert) ? wert ?? "" : "";
        }

        /// <summary>Writes the free field <paramref name="name"/> into addison.json.</summary>
        public void set_FreiesFeld(string name, string wert)
        {
            Datenbestand.Aendern(daten =>
            {
                var m = daten.Mandanten.FirstOrDefault(x => x.MandantenNr == m_MandantenNr)
                    ?? throw new InvalidOperationException($"ADDISON stand-in (addisonbasics): Mandant {m_MandantenNr} not found.");
                m.FreieFelder ??= new Dictionary<string, string>();
                m.FreieFelder[name] = wert ?? "";
            });
        }

        /// <summary>Default member: the free field <paramref name="name"/>.</summary>
        public string this[string name]
        {
            get => get_FreiesFeld(name);
            set => set_FreiesFeld(name, value);
        }
    }

    public class AddProject
    {
        internal AddProject(int mandantenNr, string projekt)
        {
            m_MandantenNr = mandantenNr;
            m_Projekt = projekt;
        }

        public int m_MandantenNr { get; }
        public string m_Projekt { get; }
    }
}
