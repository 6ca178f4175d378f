// Stand-in for the ADDISON COM interop (Interop.afibu.dll, namespace afibu: Fibu project, fiscal years, accounts) — NOT the real ADDISON.
// Used late-bound (dynamic) by Stammdaten, Buchungsstapel, DebitorenKreditoren and the *Leser classes in 005, and statically
// by 002 Ralvitix.AddisonToKK through the interfaces of 001 (declared again in Statisch.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using AddisonStub.Daten;

namespace afibu
{
    /// <summary>Fibu project of one Mandant: AttachMandantenNr, then GetLastWJ()/SearchFibuWJ(m, y) (static callers: property GetLastWJ, indexer [m, y]).</summary>
    public class AddFibuProjectImpClass : AddFibuProjectImp
    {
        private List<RwFibuWJClass>? _wirtschaftsjahre;

        /// <summary>The attached Mandant number (0 = none).</summary>
        public int m_MandantenNr { get; private set; }

        /// <summary>Attaches the Mandant. Throws for an unknown Mandant or one without Fibu.</summary>
        public void AttachMandantenNr(int mandantenNr)
        {
            _wirtschaftsjahre = null;
            m_MandantenNr = 0;
            var m = Datenbestand.Laden().Mandanten.FirstOrDefault(x => x.MandantenNr == mandantenNr)
                ?? throw new InvalidOperationException($"ADDISON stand-in (afibu): Mandant {mandantenNr} not found.");
            if (!m.Fibu)
                throw new InvalidOperationException($"ADDISON stand-in (afibu): Mandant {mandantenNr} has no Fibu project.");
            m_MandantenNr = mandantenNr;
            _wirtschaftsjahre = (m.Wirtschaftsjahre ?? new())
                .OrderBy(w => w.Beginn)
                .Select(w => new RwFibuWJClass(w, mandantenNr))
                .ToList();
        }

        /// <summary>Latest fiscal year, or null if the Mandant has none.</summary>
        public RwFibuWJClass? GetLastWJ() => Wjs().LastOrDefault();

        /// <summary>Fiscal year for month/year (the one containing the 1st of that month, else the first that overlaps the month); null if none.</summary>
        public RwFibuWJClass? SearchFibuWJ(int monat, int jahr)
        {
            if (monat < 1 || monat > 12 || jahr < 1 || jahr > 9999) return null;
            var erster = new DateTime(jahr, monat, 1);
            var letzter = erster.AddMonths(1).AddDays(-1);
            var wjs = Wjs();
            return wjs.FirstOrDefault(w => w.m_Beginn.Date <= erster && w.m_Ende.Date >= erster)
                ?? wjs.FirstOrDefault(w => w.m_Beginn.Date <= letzter && w.m_Ende.Date >= erster);
        }

        /// <summary>Same as SearchFibuWJ (COM property-getter form, used by KontenSuSaLeser).</summary>
        public RwFibuWJClass? get_SearchFibuWJ(int monat, int jahr) => SearchFibuWJ(monat, jahr);

        RwFibuWJ? IAddFibuProjectImp.GetLastWJ => GetLastWJ();
        RwFibuWJ? IAddFibuProjectImp.this[int monat, int jahr] => SearchFibuWJ(monat, jahr);

        private List<RwFibuWJClass> Wjs() => _wirtschaftsjahre
            ?? throw new InvalidOperationException("ADDISON stand-in (afibu): call AttachMandantenNr first.");
    }

    /// <summary>One fiscal year (Wirtschaftsjahr).</summary>
    public class RwFibuWJClass : RwFibuWJ
    {
        private readonly WirtschaftsjahrDaten _daten;
        private readonly int _mandantenNr;
        private RwBuchungsstapelWJClass? _stapel;
        private RwFibuKontenListe? _sachkonten;
        private RwFibuKontenListe? _debitorkonten;
        private RwFibuKontenListe? _kreditorkonten;

        internal RwFibuWJClass(WirtschaftsjahrDaten d, int mandantenNr)
        {
            _daten = d;
            _mandantenNr = mandantenNr;
            m_Beginn = d.Beginn.Date;
            m_Ende = d.Ende.Date;
            m_Kontenrahmen = d.Kontenrahmen;
            m_Bezeichnung = string.IsNullOrEmpty(d.Bezeichnung) ? d.Beginn.Year.ToString() : d.Bezeichnung;
        }

        public DateTime m_Beginn { get; }
        public DateTime m_Ende { get; }
        /// <summary>Kontenrahmen number (3 = SKR03, 4 = SKR04).</summary>
        public int m_Kontenrahmen { get; }
        public string m_Bezeichnung { get; }

        /// <summary>Cursor over the Sachkonten; the SAME instance on every access.</summary>
        public RwFibuKontenListe m_Sachkonten => _sachkonten ??= new RwFibuKontenListe(_daten.Sachkonten, false);

        /// <summary>Cursor over the Debitoren; the SAME instance on every access.</summary>
        public RwFibuKontenListe m_Debitorkonten => _debitorkonten ??= new RwFibuKontenListe(_daten.Debitoren, true);

        /// <summary>Cursor over the Kreditoren; the SAME instance on every access.</summary>
        public RwFibuKontenListe m_Kreditorkonten => _kreditorkonten ??= new RwFibuKontenListe(_daten.Kreditoren, true);

        /// <summary>Booking batches of this fiscal year (the BUCHUNG imports in importe.json, one batch per import).</summary>
        public RwBuchungsstapelWJ getBuchungsstapelWJ => _stapel ??= new RwBuchungsstapelWJClass(_mandantenNr, m_Beginn, m_Ende);

        RwSachkonten IRwFibuWJ.m_Sachkonten => m_Sachkonten;
        RwDebitorkonten IRwFibuWJ.m_Debitorkonten => m_Debitorkonten;
        RwKreditorkonten IRwFibuWJ.m_Kreditorkonten => m_Kreditorkonten;
    }

    /// <summary>Account cursor: GetFirst (re)starts, GetNext advances; both give null past the end. [nr] / get_ExistsFibuKonto(nr) find by number.</summary>
    public class RwFibuKontenListe : RwSachkonten, RwDebitorkonten, RwKreditorkonten
    {
        private readonly List<RwFibuKontoClass> _konten;
        private int _position = -1;

        internal RwFibuKontenListe(List<KontoDaten>? konten, bool personenKonten)
        {
            _konten = (konten ?? new())
                .OrderBy(k => k.KontoNr)
                .Select(k => new RwFibuKontoClass(k, personenKonten))
                .ToList();
        }

        public RwFibuKonto? GetFirst
        {
            get
            {
                _position = 0;
                return Aktuell();
            }
        }

        public RwFibuKonto? GetNext
        {
            get
            {
                if (_position < _konten.Count) _position++;
                return Aktuell();
            }
        }

        /// <summary>The account with this number, or null.</summary>
        public RwFibuKonto? this[string kontoNr] => _konten.FirstOrDefault(k => k.m_KontoNr == (kontoNr ?? "").Trim());

        /// <summary>1 if the account exists, else 0.</summary>
        public int get_ExistsFibuKonto(string kontoNr) => this[kontoNr] == null ? 0 : 1;

        private RwFibuKonto? Aktuell() => _position >= 0 && _position < _konten.Count ? _konten[_position] : null;
    }

    /// <summary>Coclasses of the account collections: <c>new RwSachkonten()</c> gives an empty one.</summary>
    public class RwSachkontenClass : RwFibuKontenListe { public RwSachkontenClass() : base(null, false) { } }
    public class RwDebitorkontenClass : RwFibuKontenListe { public RwDebitorkontenClass() : base(null, true) { } }
    public class RwKreditorkontenClass : RwFibuKontenListe { public RwKreditorkontenClass() : base(null, true) { } }

    /// <summary>One Sach-, Debitor- or Kreditor account of a fiscal year.</summary>
    public class RwFibuKontoClass : RwFibuKonto
    {
        internal RwFibuKontoClass(KontoDaten k, bool personenKonto)
        {
            m_KontoNr = k.KontoNr.ToString(System.Globalization.CultureInfo.InvariantCulture);
            m_Name = k.Name ?? "";
            m_Kurzbezeichnung = k.Kurzbezeichnung ?? "";
            m_Saldo = Datenbestand.Auf15(k.Saldo);
            m_AB = Datenbestand.Auf15(k.AB);
            m_SaldoSoll = Datenbestand.Auf15(k.SaldoSoll);
            m_SaldoHaben = Datenbestand.Auf15(k.SaldoHaben);
            m_Kreditlimit = k.Kreditlimit;
            m_KreditlimitVersichert = k.KreditlimitVersichert;
            m_WarenUmsatz = k.WarenUmsatz;
            m_Gesperrt = k.Gesperrt ? 1 : 0;
            m_Hinweis = k.Hinweis ?? "";
            m_FreiesFeld = k.FreiesFeld ?? "";
            HasOPVerwaltung = k.OPVerwaltung;
            m_SteuerSL = k.SteuerSL;
            m_AZVDaten = k.AZVDaten ?? "";
            m_pPersonenKontoData = personenKonto ? new RwPersonenKontoData(k.PersonenKonto ?? new PersonenKontoDaten()) : null;
        }

        public string m_KontoNr { get; }
        public string m_Name { get; }
        public string m_Kurzbezeichnung { get; }
        /// <summary>15 entries; [14] = current balance.</summary>
        public decimal[] m_Saldo { get; }
        /// <summary>15 entries; [0] = opening balance (EB).</summary>
        public decimal[] m_AB { get; }
        public decimal[] m_SaldoSoll { get; }
        public decimal[] m_SaldoHaben { get; }
        public decimal m_Kreditlimit { get; }
        public decimal m_KreditlimitVersichert { get; }
        public decimal m_WarenUmsatz { get; }
        /// <summary>0 = not blocked, 1 = blocked.</summary>
        public int m_Gesperrt { get; }
        public string m_Hinweis { get; }
        public string m_FreiesFeld { get; }
        public bool HasOPVerwaltung { get; }
        public int m_SteuerSL { get; }
        public string m_AZVDaten { get; }
        /// <summary>Person data (address, bank ...) for Debitoren/Kreditoren; null for Sachkonten.</summary>
        public RwPersonenKontoData? m_pPersonenKontoData { get; }
    }

    /// <summary>Person data of a Debitor/Kreditor account.</summary>
    public class RwPersonenKontoData
    {
        internal RwPersonenKontoData(PersonenKontoDaten p)
        {
            m_Ansprechpartner = p.Ansprechpartner ?? "";
            m_Strasse = p.Strasse ?? "";
            m_PLZ = p.PLZ ?? "";
            m_Ort = p.Ort ?? "";
            m_Land = p.Land ?? "";
            m_Telefon = p.Telefon ?? "";
            m_Autotelefon = p.Autotelefon ?? "";
            m_Fax = p.Fax ?? "";
            m_Email = p.Email ?? "";
            m_Webadresse = p.Webadresse ?? "";
            m_USTID = p.USTID ?? "";
            m_Steuernummer = p.Steuernummer ?? "";
            m_IBAN = p.IBAN ?? "";
            m_SWIFT = p.SWIFT ?? "";
            m_Bankname = p.Bankname ?? "";
            m_Kurzbezeichnung = p.Kurzbezeichnung ?? "";
            m_Zahlungsart = p.Zahlungsart ?? "";
            m_Zahlungskondition = p.Zahlungskondition ?? "";
            m_Steuerschluessel = p.Steuerschluessel ?? "";
            m_SEPAMandatReferenz_Basislastschrift = p.SEPAMandatReferenz_Basislastschrift ?? "";
            m_SEPAMandatReferenz_Firmenlastschrift = p.SEPAMandatReferenz_Firmenlastschrift ?? "";
            m_FreiesFeld1 = p.FreiesFeld1 ?? "";
            m_FreiesFeld2 = p.FreiesFeld2 ?? "";
            m_FreiesFeld3 = p.FreiesFeld3 ?? "";
            m_FreiesFeld4 = p.FreiesFeld4 ?? "";
            m_FreiesFeld5 = p.FreiesFeld5 ?? "";
            m_Kundennummer = p.Kundennummer ?? "";
            m_Sortierschluessel = p.Sortierschluessel ?? "";
        }

        public string m_Ansprechpartner { get; }
        public string m_Strasse { get; }
        public string m_PLZ { get; }
        public string m_Ort { get; }
        public string m_Land { get; }
        public string m_Telefon { get; }
        public string m_Autotelefon { get; }
        public string m_Fax { get; }
        public string m_Email { get; }
        public string m_Webadresse { get; }
        public string m_USTID { get; }
        public string m_Steuernummer { get; }
        public string m_IBAN { get; }
        public string m_SWIFT { get; }
        public string m_Bankname { get; }
        public string m_Kurzbezeichnung { get; }
        public string m_Zahlungsart { get; }
        public string m_Zahlungskondition { get; }
        public string m_Steuerschluessel { get; }
        public string m_SEPAMandatReferenz_Basislastschrift { get; }
        public string m_SEPAMandatReferenz_Firmenlastschrift { get; }
        public string m_FreiesFeld1 { get; }
        public string m_FreiesFeld2 { get; }
        public string m_FreiesFeld3 { get; }
        public string m_FreiesFeld4 { get; }
        public string m_FreiesFeld5 { get; }
        public string m_Kundennummer { get; }
        public string m_Sortierschluessel { get; }
    }
}
