// Stand-in for the ADDISON COM interop (ABasic.Interop.dll, namespace Addison.Connect.ABasic) — NOT the real ADDISON.
// Used late-bound (dynamic) by Ralvitix.LogikCS.KlientSoftware.Addison.Connect and its subclasses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AddisonStub.Daten;

namespace Addison.Connect.ABasic
{
    /// <summary>Connect.cs looks this interface up by name ("IAddBOManager").</summary>
    public interface IAddBOManager
    {
        void ConnectEx(string login, string passwort);
        int IsOpen { get; }
        void Close();
        AddMandanten GetMandanten { get; }
        AddMandantIndex GetMandant { get; }
    }

    /// <summary>Business-object manager: connection + access to the Mandanten.</summary>
    public class AddBOManagerClass : IAddBOManager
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

        /// <summary>All Mandanten (read fresh from addison.json). Use <c>.Count()</c> (a method) and foreach.</summary>
        public AddMandanten GetMandanten
        {
            get
            {
                PruefeOffen();
                return new AddMandanten(Datenbestand.Laden().Mandanten.Select(m => new AddMandant(m)).ToList());
            }
        }

        /// <summary>Indexer object: <c>GetMandant[nr]</c> gives the Mandant or null if the number is unknown.</summary>
        public AddMandantIndex GetMandant
        {
            get
            {
                PruefeOffen();
                return new AddMandantIndex();
            }
        }

        private void PruefeOffen()
        {
            if (_isOpen != 1)
                throw new InvalidOperationException("ADDISON stand-in: not connected (call ConnectEx first).");
        }
    }

    /// <summary>Collection of Mandanten; Count() is a method as in the dynamic callers.</summary>
    public class AddMandanten : IEnumerable<AddMandant>
    {
        private readonly List<AddMandant> _mandanten;

        internal AddMandanten(List<AddMandant> mandanten) => _mandanten = mandanten;

        public int Count() => _mandanten.Count;

        public IEnumerator<AddMandant> GetEnumerator() => _mandanten.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Result of the GetMandant property.</summary>
    public class AddMandantIndex
    {
        internal AddMandantIndex() { }

        public AddMandant? this[int mandantenNr]
        {
            get
            {
                var m = Datenbestand.Laden().Mandanten.FirstOrDefault(x => x.MandantenNr == mandantenNr);
                return m == null ? null : new AddMandant(m);
            }
        }
    }

    /// <summary>One ADDISON Mandant (client).</summary>
    public class AddMandant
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
            var ap = d.Ansprechpartner ?? new AnsprechpartnerDaten();
            m_pAnsprPartnerFachbereich = new AddAnsprPartnerFachbereich(ap);
            _fibu = d.Fibu;
            _lohn = d.Lohn;
        }

        public int m_MandantenNr { get; }
        public string m_Kurzname { get; }
        public string m_KurzBezeichnung { get; }
        public string m_Name { get; }
        public string m_Name2 { get; }
        public string m_Steuernummer { get; }
        /// <summary>1 = active, 0 = inactive (callers compare ToString() with "1").</summary>
        public int m_IsAktiv { get; }
        public string m_Unternehmensgegenstand { get; }
        public AddFirmenMandant m_pFirmenMandant { get; }
        public AddAnsprPartnerFachbereich m_pAnsprPartnerFachbereich { get; }

        /// <summary>Non-null when the Mandant has a Fibu.</summary>
        public AddProject? GetFibuProject() => _fibu ? new AddProject(m_MandantenNr, "FIBU") : null;

        /// <summary>Non-null when the Mandant has a Lohn.</summary>
        public AddProject? GetLohnProject() => _lohn ? new AddProject(m_MandantenNr, "LOHN") : null;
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
